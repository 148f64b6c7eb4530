/*
 * Combines a checkerboard calibration and an N-point calibration into one hand-eye calibration,
 * with the UseCheckerboard flag deciding the calibrated state and the pixel transform. Both parts
 * are created once, exposed through their interfaces and cast back to their concrete classes
 * wherever they are used. Serialization writes the flag and the calibration type as attributes and
 * nests each part's own element, and Dispose passes on to both parts.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Calibration.HandEye
{
    public class CalibData : VPToolResultBase, ICalibData
    {
        public const string SegUseCheckerboard = "UseCheckerboard";

        public ICheckerboardData Checkerboard { get; } = new CheckerboardData();
        public INPointData NPoint { get; } = new NPointData();

        /// <summary>
        /// A new object starts with this set to true, but DoDeserialize falls back to false when
        /// the attribute is missing, so a loaded file without it runs N-point only.
        /// </summary>
        public bool UseCheckerboard { get; set; } = true;

        public bool Calibrated
        {
            get
            {
                var c = Checkerboard as CheckerboardData;
                var n = NPoint as NPointData;
                // With the checkerboard in use both parts must be calibrated; without it only the
                // N-point part, the one TransformToPixel then uses, is checked.
                return (UseCheckerboard && c.Calibrated && n.Calibrated) || (!UseCheckerboard && n.Calibrated);
            }
        }

        public Core.Geometry.VPTransform TransformToPixel
        {
            get
            {
                var cb = Checkerboard as CheckerboardData;
                var n = NPoint as NPointData;
                if (!UseCheckerboard)
                {
                    return n.TransformToParent.Clone();
                }

                // With the checkerboard in use, the result is a clone of the N-point transform
                // with a clone of the checkerboard transform appended, so Append is never called
                // on the stored N-point transform.
                var t_cb = cb.TransformToParent.Clone();
                var t_n = n.TransformToParent.Clone();
                t_n.Append(t_cb);
                return t_n;
            }
        }

        /// <summary>
        /// The image size always comes from the image stored with the N-point result, in either
        /// mode.
        /// </summary>
        public int ImageWidth => (NPoint as NPointData).Image.Width;
        public int ImageHeight => (NPoint as NPointData).Image.Height;

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegUseCheckerboard, UseCheckerboard);
            element.SetAttributeValue(CalibrationFileHelper.SegCalibrationType, CalibrationType.HandEye);
            element.Add((Checkerboard as CheckerboardData).Serialize());
            element.Add((NPoint as NPointData).Serialize());
        }

        protected override void DoDeserialize(XElement element)
        {
            UseCheckerboard = element.GetAttributeValue(SegUseCheckerboard, false);
            (Checkerboard as CheckerboardData).Deserialize(element.Element("CheckerboardData"));
            (NPoint as NPointData).Deserialize(element.Element("NPointData"));
        }

        public void SetNeedCheckerboard(bool needCheckerboard)
        {
            UseCheckerboard = needCheckerboard;
        }

        public void Dispose()
        {
            (Checkerboard as CheckerboardData)?.Dispose();
            (NPoint as NPointData)?.Dispose();
        }
    }
}
