using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //The hikvision camera setting.
    public class DorderixCameraSetting : CameraSettingBase
    {
        //
        // Summary:
        //the trigger source of dorderixRobot camera, wether is line0 or other line.
        public DorderixCameraTriggerSourceEnum DorderixTriggerSource { get; set; }

        /// <summary>
        /// This is the XML attribute name, so renaming it would stop older saved settings from
        /// loading.
        /// </summary>
        private readonly string SegDorderixTriggerSource = "SegDorderixTriggerSource";

        //
        // Summary:
        //Constructor with default value.
        public DorderixCameraSetting()
        {
            // Line0 is the default for new settings. OnReset must set the same value.
            DorderixTriggerSource = DorderixCameraTriggerSourceEnum.Line0;
        }

        //
        // Summary:
        //When reset,set the member to the default value.
        protected override void OnReset()
        {
            // The base is reset first, then the Dorderix-specific field is restored to its default.
            base.OnReset();
            DorderixTriggerSource = DorderixCameraTriggerSourceEnum.Line0;
        }

        //
        // Summary:
        //Read data from a xml element.
        //
        // Parameters:
        //ele:
        //The xml element to read data from.
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The current value is passed as the fallback, so a missing attribute keeps Line0 from
            // construction or reset.
            DorderixTriggerSource = XmlHelper.GetAttributeValue(ele, SegDorderixTriggerSource, DorderixTriggerSource);
        }

        //
        // Summary:
        //Serialize the data.
        //
        // Returns:
        //A xml element with the serialized data.
        protected override XElement DoSerialize()
        {
            XElement cameraElement = base.DoSerialize();
            // The enum is written through its text form. DoDeserialize parses it back by name.
            cameraElement.SetAttributeValue(SegDorderixTriggerSource, DorderixTriggerSource);
            return cameraElement;
        }
    }
}
