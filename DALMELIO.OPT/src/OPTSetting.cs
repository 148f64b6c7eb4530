/*
 * Holds the OPT-specific trigger and encoder settings of a camera and persists them as XML
 * attributes beside the base camera settings. OnReset sets defaults, DoDeserialize reads each
 * attribute with the current value passed as its fallback, and DoSerialize writes the same six
 * attributes back. OPTLineSelector has no attribute key and is neither reset nor persisted.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.OPT
{
    public class OPTSetting : CameraSettingBase
    {
        /// <summary>
        /// Attribute names shared by DoSerialize and DoDeserialize; both must use the same key for
        /// a value to round-trip.
        /// </summary>
        const string _segOPTTriggerSelector = "OPTTriggerSelector";
        const string _segOPTTriggerMode = "OPTTriggerMode";
        const string _segOPTLineStartTriggerMode = "OPTLineStartTriggerMode";
        const string _segOPTFrameStartTriggerMode = "OPTFrameStartTriggerMode";
        const string _segOPTTriggerSource = "OPTTriggerSource";
        const string _segOPTEncoderSourceActivation = "OPTEncoderSourceActivation";



        public OPTEnum.OPTEnumTriggerMode OPTLineStartTriggerMode { get; set; }
        public OPTEnum.OPTEnumTriggerMode OPTFrameStartTriggerMode { get; set; }
        public OPTEnum.OPTEnumTriggerSelector OPTTriggerSelector { get; set; }
        public OPTEnum.OPTEnumTriggerMode OPTTriggerMode { get; set; }
        public OPTEnum.OPTEnumTriggerSource OPTTriggerSource { get; set; }
        public OPTEnum.OPTEnumEncoderSourceActivation OPTEncoderSourceActivation { get; set; }
        public OPTEnum.OPTEnumLineSelector OPTLineSelector { get; set; }

        protected override void OnReset()
        {
            base.OnReset();
            // Defaults: line-start triggering on, frame-start off, FrameStart selector with
            // trigger mode off on Line1, and rising-edge encoder activation; HardTriggerSource is
            // set to Unknown.
            HardTriggerSource = CameraTriggerSourceEnum.Unknown;
            OPTLineStartTriggerMode = OPTEnum.OPTEnumTriggerMode.On;
            OPTFrameStartTriggerMode = OPTEnum.OPTEnumTriggerMode.Off;
            OPTTriggerSelector = OPTEnum.OPTEnumTriggerSelector.FrameStart;
            OPTTriggerMode = OPTEnum.OPTEnumTriggerMode.Off;
            OPTTriggerSource = OPTEnum.OPTEnumTriggerSource.Line1;
            OPTEncoderSourceActivation = OPTEnum.OPTEnumEncoderSourceActivation.RisingEdge;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Base settings are read first, then the six OPT attributes from the same element.
            base.DoDeserialize(ele);
            // The current property value is passed as the fallback, so the order of reset and load
            // decides what an absent attribute leaves behind.
            OPTTriggerSelector = XmlHelper.GetAttributeValue(ele, _segOPTTriggerSelector, OPTTriggerSelector);
            OPTTriggerMode = XmlHelper.GetAttributeValue(ele, _segOPTTriggerMode, OPTTriggerMode);
            OPTLineStartTriggerMode = XmlHelper.GetAttributeValue(ele, _segOPTLineStartTriggerMode, OPTLineStartTriggerMode);
            OPTFrameStartTriggerMode = XmlHelper.GetAttributeValue(ele, _segOPTFrameStartTriggerMode, OPTFrameStartTriggerMode);
            OPTTriggerSource = XmlHelper.GetAttributeValue(ele, _segOPTTriggerSource, OPTTriggerSource);
            OPTEncoderSourceActivation = XmlHelper.GetAttributeValue(ele, _segOPTEncoderSourceActivation, OPTEncoderSourceActivation);
        }

        public void SetFormat(string format)
        {
            Format = format;
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            // Enum values are written as their ToString names, which DoDeserialize must read back
            // under the same keys.
            ele.SetAttributeValue(_segOPTTriggerSelector, OPTTriggerSelector);
            ele.SetAttributeValue(_segOPTTriggerMode , OPTTriggerMode);
            ele.SetAttributeValue(_segOPTLineStartTriggerMode, OPTLineStartTriggerMode);
            ele.SetAttributeValue(_segOPTFrameStartTriggerMode, OPTFrameStartTriggerMode);
            ele.SetAttributeValue(_segOPTTriggerSource, OPTTriggerSource);
            ele.SetAttributeValue(_segOPTEncoderSourceActivation, OPTEncoderSourceActivation);

            return ele;

        }
    }
}
