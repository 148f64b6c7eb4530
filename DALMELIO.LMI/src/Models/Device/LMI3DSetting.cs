/*
 * Camera setting for LMI sensors that stores the trigger source in the base TriggerMode integer
 * and persists it as an XML attribute.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LMI.Models.Device
{
    public class LMI3DSetting : Camera3DSettingBase
    {
        private const string SegLMITriggerSource="LMITriggerSource";

        public LMITriggerSource LMITriggerSource
        {
            get => (LMITriggerSource)TriggerMode;
            set => TriggerMode = (int)value;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // An absent attribute yields Time.
            LMITriggerSource = XmlHelper.GetAttributeValue(ele, SegLMITriggerSource, LMITriggerSource.Time);
            base.DoDeserialize(ele);
        }
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.SetAttributeValue(SegLMITriggerSource, LMITriggerSource);
            return ele;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Assigned after the base reset so that Time replaces whatever the base left in
            // TriggerMode.
            LMITriggerSource = LMITriggerSource.Time;
        }
    }
}
