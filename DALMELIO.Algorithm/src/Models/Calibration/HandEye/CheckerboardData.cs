/*
 * Wraps one checkerboard calibration. Calibrate runs the tool on an 8-bit gray image and keeps the
 * result, which then supplies the transform, the points, the RMS and the source image. Run adds
 * the inverted transform to a copy of an image as the CB space under Root, keyed by ID. Serialize
 * and Deserialize round-trip the ID, Calibrated, the parameters and, when one exists, the result,
 * and CreateRecord builds a display record from that same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;

namespace DALMELIO.Algorithm.Models.Calibration.HandEye
{
    public class CheckerboardData : IDisposable, ICheckerboardData
    {
        public const string SegCheckerboardData = "CheckerboardData";
        public const string SegParameter = "Parameter";
        public const string SegResult = "Result";
        public const string SegCalibrated = "Calibrated";
        public const string SegID = "ID";
        public const string CheckerboardSpaceName = "CB";

        public CheckerBoardParameter Parameter { get; set; } = new CheckerBoardParameter();
        public CheckerBoardResult Result { get; set; } = new CheckerBoardResult();

        public bool Calibrated { get; set; }
        public double RMS => Result.RMS;

        /// <summary>
        /// Each instance gets a new GUID, and Deserialize replaces it, with null when the file has
        /// no ID attribute.
        /// </summary>
        public string ID { get; private set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Both lists are rebuilt from Result on every access and read it directly, so a result
        /// must exist before they are used.
        /// </summary>
        public List<(double x, double y)> SourcePoints => Result.ImgPoints.Select(x => (x.X, x.Y)).ToList();
        public List<(double x, double y)> TargetPoints => Result.BoardPoints.Select(x => (x.X, x.Y)).ToList();

        private CheckerBoardTool _tool = new CheckerBoardTool();

        public IVPImage Image => Result?.SrcImg;

        public VPTransform TransformToParent => Result.Transform_Img2Calibed;

        public bool Calibrate(IVPImage image, out string errorMessage)
        {
            // The old result is dropped before the tool runs, so after a failure Result is null
            // and Image returns null.
            Result = null;

            // Only a VPImage8Gray gets through the as cast; an image of any other type is passed
            // to the tool as null.
            var result = _tool.Calibrate(image as VPImage8Gray, Parameter);
            if (result.Success)
            {
                this.Result = result;
                // Every successful result has its map type set to perspective before it is stored
                // for use.
                Result.MapType = CheckerBoardMapType.Perspective;
                errorMessage = string.Empty;
                Calibrated = true;
                return true;
            }
            else
            {
                // Calibrated is cleared on failure, matching the null Result.
                Calibrated = false;
                errorMessage = TranslateHelper.Translate(result.ErrorCode);
                return false;
            }
        }

        public IVPImage Run(IVPImage image)
        {
            // The result transform is inverted on a clone, and the inverse becomes the CB space
            // under Root. The space is added to a clone of the image, not to the image that was
            // passed in.
            VPTransform t = Result.Transform_Img2Calibed.Clone();
            t.Invert();
            IVPImage output = image.Clone();
            output.AppendSpace("Root", ID, CheckerboardSpaceName, t);
            return output;
        }

        public XElement Serialize()
        {
            var element = new XElement(SegCheckerboardData);
            element.SetAttributeValue(SegID, ID);
            element.SetAttributeValue(SegCalibrated, Calibrated);
            // Parameter is always written, but the Result element only while a result exists,
            // which is how Deserialize tells the two cases apart.
            element.Add(new XElement(SegParameter, Parameter.Serialize()));
            if (Result != null)
            {
                element.Add(new XElement(SegResult, Result.Serialize()));
            }

            return element;
        }

        public void Deserialize(XElement xml)
        {
            ID = xml.GetAttributeValue<string>(SegID, null);
            Calibrated = xml.GetAttributeValue(SegCalibrated, false);

            // Parameter and result data sit one level down, in VPParameter and VPResult children
            // of the Parameter and Result elements.
            Parameter.Deserialize(xml.Element(SegParameter).Element("VPParameter"));
            var resultEle = xml.Element(SegResult);
            if (resultEle != null)
            {
                // Loads into the existing Result object, creating one if a failed Calibrate
                // nulled it.
                if (Result == null)
                {
                    Result = new CheckerBoardResult();
                }
                Result.Deserialize(resultEle.Element("VPResult"));
            }
        }

        public IVPRecord CreateRecord()
        {
            var image = Result?.SrcImg;
            VPRecord record = new VPRecord();
            record.Name = CheckerboardSpaceName;
            if (Result != null)
            {
                record.SetImage(image);

                List<VPGeometry> graphics = new List<VPGeometry>();
                var t = Result.Transform_Img2Calibed.Clone();
                // The coordinate frame is drawn in Root space through the result transform, and
                // then every detected image point is added.
                graphics.Add(new VPCoordinate() { SpaceName = "Root" }.Transform(t));
                foreach (var item in Result.ImgPoints)
                {
                    // This sets the color on the result's own point objects, not on copies of
                    // them.
                    item.Color = "#ffff00ff";
                    graphics.Add(item);
                }
                if (graphics.Count > 0)
                {
                    record.AddResultGraphic(graphics);
                }
            }

            return record;
        }

        public void Dispose()
        {
            // The tool is released and the field is set to null; Calibrate dereferences the tool,
            // so it cannot run after Dispose.
            _tool?.Dispose();
            _tool = null;
        }
    }
}
