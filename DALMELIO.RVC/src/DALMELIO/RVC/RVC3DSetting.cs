/*
 * Holds the persisted capture settings: capture mode, exposure count, three exposures and three
 * gains. The constructor and OnReset apply the same defaults. DoDeserialize reads each value from
 * an XML attribute, using those defaults as fallback, and DoSerialize writes the values back as
 * attributes on the base node.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using static RVC_CSharp.X2.CaptureOptions;

namespace DALMELIO.RVC
{
    public class RVC3DSetting : Camera3DSettingBase
    {
        /// <summary>
        /// Capture mode used by the constructor and OnReset, and as the fallback when the attribute
        /// is absent.
        /// </summary>
        private const RVC_CSharp.CaptureMode DefaultCaptureMode = (RVC_CSharp.CaptureMode)2;

        public RVC3DSetting()
        {
            CaptureMode = DefaultCaptureMode;

            ExposureNumber = RVC3DExposureNumber.First;
            Exposure3D_1st = 100;
            Exposure3D_2nd = 100;
            Exposure3D_3rd = 100;
            Gain3D_1st = 10;
            Gain3D_2nd = 10;
            Gain3D_3rd = 10;
        }

        public RVC_CSharp.CaptureMode CaptureMode { get; set; }

        public RVC_CSharp.ProjectorColor LaserColor { get; set; }

        public RVC3DExposureNumber ExposureNumber { get; set; }

        public int Exposure3D_1st { get; set; }

        public int Exposure3D_2nd { get; set; }

        public int Exposure3D_3rd { get; set; }

        public float Gain3D_1st { get; set; }

        public float Gain3D_2nd { get; set; }

        public float Gain3D_3rd { get; set; }

        /// <summary>
        /// Attribute names shared by DoSerialize and DoDeserialize; if the two used different
        /// names, saved values would read back as defaults.
        /// </summary>
        readonly string SegCaptureMode = "CaptureMode";
        readonly string SegExposureNumber = "ExposureNumber";
        readonly string SegExposure3D_1st = "Exposure3D_1st";
        readonly string SegExposure3D_2nd = "Exposure3D_2nd";
        readonly string SegExposure3D_3rd = "Exposure3D_3rd";
        readonly string SegGain3D_1st = "Gain3D_1st";
        readonly string SegGain3D_2nd = "Gain3D_2nd";
        readonly string SegGain3D_3rd = "Gain3D_3rd";

        /// <summary>
        /// Each attribute missing from the element falls back to the value the constructor sets, so
        /// an absent Gain3D_2nd reads as 10. The base class reads its own part afterwards.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            CaptureMode = XmlHelper.GetAttributeValue(ele, SegCaptureMode, DefaultCaptureMode);

            ExposureNumber = XmlHelper.GetAttributeValue(ele, SegExposureNumber, RVC3DExposureNumber.First);
            Exposure3D_1st = XmlHelper.GetAttributeValue(ele, SegExposure3D_1st, 100);
            Exposure3D_2nd = XmlHelper.GetAttributeValue(ele, SegExposure3D_2nd, 100);
            Exposure3D_3rd = XmlHelper.GetAttributeValue(ele, SegExposure3D_3rd, 100);
            Gain3D_1st = XmlHelper.GetAttributeValue(ele, SegGain3D_1st, 10f);
            Gain3D_2nd = XmlHelper.GetAttributeValue(ele, SegGain3D_2nd, 10f);
            Gain3D_3rd = XmlHelper.GetAttributeValue(ele, SegGain3D_3rd, 10f);

            base.DoDeserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            // The base node is built first, so these attributes are added alongside whatever the
            // base class writes.
            var node = base.DoSerialize();

            node.SetAttributeValue(SegCaptureMode, CaptureMode);

            node.SetAttributeValue(SegExposureNumber, ExposureNumber);
            node.SetAttributeValue(SegExposure3D_1st, Exposure3D_1st);
            node.SetAttributeValue(SegExposure3D_2nd, Exposure3D_2nd);
            node.SetAttributeValue(SegExposure3D_3rd, Exposure3D_3rd);
            node.SetAttributeValue(SegGain3D_1st, Gain3D_1st);
            node.SetAttributeValue(SegGain3D_2nd, Gain3D_2nd);
            node.SetAttributeValue(SegGain3D_3rd, Gain3D_3rd);

            return node;
        }

        /// <summary>
        /// The base reset runs first, then the constructor's defaults are applied again, so the two
        /// sets of defaults must be kept in step.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();

            CaptureMode = DefaultCaptureMode;

            ExposureNumber = RVC3DExposureNumber.First;
            Exposure3D_1st = 100;
            Exposure3D_2nd = 100;
            Exposure3D_3rd = 100;
            Gain3D_1st = 10;
            Gain3D_2nd = 10;
            Gain3D_3rd = 10;
        }
    }
}
