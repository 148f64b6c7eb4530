/*
 * Stores the WonsorSL 3D capture and filtering parameters and round-trips them through XML
 * attributes. The constructor and OnReset assign the same defaults. DoSerialize writes every value
 * as an attribute, named by its matching Seg constant, on the element the base class builds, and
 * DoDeserialize reads each attribute back before handing the element to the base class. Adding a
 * parameter means touching all four places and adding a new attribute name.
 */
#region

using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using System.Xml.Linq;

#endregion

namespace DALMELIO.WonsorSL
{
    public class WonsorSL3DSetting : Camera3DSettingBase
    {
        /// <summary>
        /// These strings are the attribute names in saved XML and serve for both writing and
        /// reading, so changing one leaves values stored under the old name unread.
        /// </summary>
        private const string SegTriggerModel = "TriggerModel";
        private const string SegExposureNumber = "ExposureNumber";
        private const string SegExposure3D_1st = "Exposure3D_1st";
        private const string SegExposure3D_2nd = "Exposure3D_2nd";
        private const string SegExposure3D_3rd = "Exposure3D_3rd";
        private const string SegGain3D = "Gain3D";
        private const string SegMaxGrayThre = "MaxGrayThre";
        private const string SegMinGrayThre = "MinGrayThre";
        private const string SegNoiseRadius = "NoiseRadius";
        private const string SegDeNoisePixel = "DeNoisePixel";
        private const string SegDeNoiseAverage = "DeNoiseAverage";
        private const string SegDeNoiseVariance = "DeNoiseVariance";
        private const string SegMaxHeight_MaxValue = "MaxHeight_MaxValue";
        private const string SegMinHeight_MinValue = "MinHeight_MinValue";
        private const string SegMaxHeight = "MaxHeight";
        private const string SegMinHeight = "MinHeight";
        private const string SegSmoothParam = "SmoothParam";
        private const string SegneedFillHole = "needFillHole";
        /// <summary>
        /// This is a public field rather than a property, yet it is saved, loaded and reset the
        /// same way as the properties.
        /// </summary>
        public bool needFillHole;

        public WonsorSL3DSetting()
        {
            TriggerModel = WonsorSLTriggerModel.SoftTrigger;
            ExposureNumber = WonsorSL3DExposureNumber.First;
            Exposure3D_1st = 5000;
            Exposure3D_2nd = 5000;
            Exposure3D_3rd = 5000;
            Gain3D = 20;
            MaxGrayThre = 255;
            MinGrayThre = 0;
            NoiseRadius = 3;
            DeNoisePixel = 20;
            DeNoiseAverage = 0.3f;
            DeNoiseVariance = 3;
            MaxHeight_MaxValue = 15;
            MinHeight_MinValue = -15;
            MaxHeight = 5;
            MinHeight = -5;
            SmoothParam = 0;
            needFillHole = false;
        }

        public WonsorSLTriggerModel TriggerModel { get; set; }
        public WonsorSL3DExposureNumber ExposureNumber { get; set; }
        public int Exposure3D_1st { get; set; }
        public int Exposure3D_2nd { get; set; }
        public int Exposure3D_3rd { get; set; }
        public double Gain3D { get; set; }
        public int MaxGrayThre { get; set; }
        public int MinGrayThre { get; set; }
        public int NoiseRadius { get; set; }
        public float DeNoisePixel { get; set; }
        public float DeNoiseAverage { get; set; }
        public float DeNoiseVariance { get; set; }
        public int MaxHeight_MaxValue { get; set; }
        public int MinHeight_MinValue { get; set; }
        public float MaxHeight { get; set; }
        public float MinHeight { get; set; }
        public int SmoothParam { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            // Each call passes a fallback of the property's type; for the two enums these are
            // SoftTrigger and First, matching the constructor.
            TriggerModel = XmlHelper.GetAttributeValue(ele, SegTriggerModel, WonsorSLTriggerModel.SoftTrigger);
            ExposureNumber = XmlHelper.GetAttributeValue(ele, SegExposureNumber, WonsorSL3DExposureNumber.First);
            Exposure3D_1st = XmlHelper.GetAttributeValue(ele, SegExposure3D_1st, 5000);
            Exposure3D_2nd = XmlHelper.GetAttributeValue(ele, SegExposure3D_2nd, 5000);
            Exposure3D_3rd = XmlHelper.GetAttributeValue(ele, SegExposure3D_3rd, 5000);
            // Each default is typed as its property, so a saved fraction is read back whole.
            Gain3D = XmlHelper.GetAttributeValue(ele, SegGain3D, 20d);
            MaxGrayThre = XmlHelper.GetAttributeValue(ele, SegMaxGrayThre, 255);
            MinGrayThre = XmlHelper.GetAttributeValue(ele, SegMinGrayThre, 0);
            // The fallbacks for NoiseRadius (2), DeNoisePixel (2), MaxHeight (8) and MinHeight
            // (-8) differ from the values 3, 20, 5 and -5 that the constructor and OnReset assign.
            NoiseRadius = XmlHelper.GetAttributeValue(ele, SegNoiseRadius, 2);
            DeNoisePixel = XmlHelper.GetAttributeValue(ele, SegDeNoisePixel, 2f);
            DeNoiseAverage = XmlHelper.GetAttributeValue(ele, SegDeNoiseAverage, 0.3f);
            DeNoiseVariance = XmlHelper.GetAttributeValue(ele, SegDeNoiseVariance, 3.0f);
            MaxHeight_MaxValue = XmlHelper.GetAttributeValue(ele, SegMaxHeight_MaxValue, 15);
            MinHeight_MinValue = XmlHelper.GetAttributeValue(ele, SegMinHeight_MinValue, -15);
            MaxHeight = XmlHelper.GetAttributeValue(ele, SegMaxHeight, 8f);
            MinHeight = XmlHelper.GetAttributeValue(ele, SegMinHeight, -8f);
            SmoothParam = XmlHelper.GetAttributeValue(ele, SegSmoothParam, 0);
            needFillHole = XmlHelper.GetAttributeValue(ele, SegneedFillHole, false);
            // The base class reads its own part only after the WonsorSL attributes are set;
            // DoSerialize runs in the opposite order, asking the base class for the element first.
            base.DoDeserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            // Attributes are added to the element the base class returns, so both sets end up on
            // one element; SetAttributeValue replaces any attribute already holding the same name.
            var ele = base.DoSerialize();
            // XElement writes enums by name, such as "SoftTrigger", and numbers and bools in
            // invariant XML form, such as 0.3 as "0.3" and false as "false", so saved files do not
            // depend on the machine's culture.
            ele.SetAttributeValue(SegTriggerModel, TriggerModel);
            ele.SetAttributeValue(SegExposureNumber, ExposureNumber);
            ele.SetAttributeValue(SegExposure3D_1st, Exposure3D_1st);
            ele.SetAttributeValue(SegExposure3D_2nd, Exposure3D_2nd);
            ele.SetAttributeValue(SegExposure3D_3rd, Exposure3D_3rd);
            ele.SetAttributeValue(SegGain3D, Gain3D);
            ele.SetAttributeValue(SegMaxGrayThre, MaxGrayThre);
            ele.SetAttributeValue(SegMinGrayThre, MinGrayThre);
            ele.SetAttributeValue(SegNoiseRadius, NoiseRadius);
            ele.SetAttributeValue(SegDeNoisePixel, DeNoisePixel);
            ele.SetAttributeValue(SegDeNoiseAverage, DeNoiseAverage);
            ele.SetAttributeValue(SegDeNoiseVariance, DeNoiseVariance);
            ele.SetAttributeValue(SegMaxHeight_MaxValue, MaxHeight_MaxValue);
            ele.SetAttributeValue(SegMinHeight_MinValue, MinHeight_MinValue);
            ele.SetAttributeValue(SegMaxHeight, MaxHeight);
            ele.SetAttributeValue(SegMinHeight, MinHeight);
            ele.SetAttributeValue(SegSmoothParam, SmoothParam);
            ele.SetAttributeValue(SegneedFillHole, needFillHole);
            return ele;
        }

        /// <summary>
        /// Calls the base reset first, then restores the constructor's defaults, for example the
        /// exposures back to 5000 and MaxHeight and MinHeight back to 5 and -5.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            TriggerModel = WonsorSLTriggerModel.SoftTrigger;
            ExposureNumber = WonsorSL3DExposureNumber.First;
            Exposure3D_1st = 5000;
            Exposure3D_2nd = 5000;
            Exposure3D_3rd = 5000;
            Gain3D = 20;
            MaxGrayThre = 255;
            MinGrayThre = 0;
            NoiseRadius = 3;
            DeNoisePixel = 20;
            DeNoiseAverage = 0.3f;
            DeNoiseVariance = 3;
            MaxHeight_MaxValue = 15;
            MinHeight_MinValue = -15;
            MaxHeight = 5;
            MinHeight = -5;
            SmoothParam = 0;
            needFillHole = false;
        }
    }
}
