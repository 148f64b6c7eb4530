/*
 * Holds the connection and acquisition settings of a 3D camera and converts them to and from XML.
 * Scalar values become attributes of one element, and the network settings are nested as a child
 * element that DoDeserialize looks up as "NetSetting" and skips when absent. The defaults of 5
 * reconnect attempts, a 5000 reconnect interval and IsFirstConnect true appear in three places:
 * the property initializers, the fallbacks in DoDeserialize and OnReset. Changing one means
 * changing all three.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public abstract class Camera3DSettingBase : DeviceInputSettingBase
    {
        private const string SegIsFirstConnect = "IsFirstConnect";
        private const string SegBatchPoint = "BatchPoint";
        private const string SegExposure = "Exposure";
        private const string SegSamplingCycle = "SamplingCycle";
        private const string SegTriggerMode = "TriggerMode";
        private const string SegReConnecTimes = "ReConnecTimes";
        private const string SegReConnectInterval = "ReConnectInterval";

        public bool IsFirstConnect { get; set; } = true;

        /// <summary>
        /// Created once in the constructor and never replaced afterwards; deserialize and reset
        /// update this same instance in place.
        /// </summary>
        public INetSetting NetSettings { get; }

        public int BatchPoint { get; set; }
        public double Exposure { get; set; }
        public double SamplingCycle { get; set; }

        public int TriggerMode { get; set; }

        public int ReConnecTimes { get; set; } = 5;

        public int ReConnectInterval { get; set; } = 5000;

        protected Camera3DSettingBase()
        {
            NetSettings = new NetSetting();
        }

        protected override void DoDeserialize(XElement ele)
        {
            var netEle = ele.Element("NetSetting");
            // A missing NetSetting child leaves the current network settings unchanged instead of
            // resetting them.
            if (netEle != null)
            {
                NetSettings.Deserialize(netEle);
            }

            BatchPoint = XmlHelper.GetAttributeValue(ele, SegBatchPoint, 0);
            // IsFirstConnect falls back to true when the attribute is missing, matching its
            // initializer and OnReset.
            IsFirstConnect = XmlHelper.GetAttributeValue(ele, SegIsFirstConnect, true);
            Exposure = XmlHelper.GetAttributeValue(ele, SegExposure, 0d);
            SamplingCycle = XmlHelper.GetAttributeValue(ele, SegSamplingCycle, 0d);
            TriggerMode = XmlHelper.GetAttributeValue(ele, SegTriggerMode, 0);
            ReConnecTimes = XmlHelper.GetAttributeValue(ele, SegReConnecTimes, 5);
            ReConnectInterval = XmlHelper.GetAttributeValue(ele, SegReConnectInterval, 5000);

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.System, "CameraSetting3DBase", "DoDeserialize done.");
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);

            ele.SetAttributeValue(SegBatchPoint, BatchPoint);
            ele.SetAttributeValue(SegExposure, Exposure);
            ele.SetAttributeValue(SegSamplingCycle, SamplingCycle);
            ele.SetAttributeValue(SegTriggerMode, TriggerMode);
            ele.SetAttributeValue(SegIsFirstConnect, IsFirstConnect);
            ele.SetAttributeValue(SegReConnecTimes, ReConnecTimes);
            ele.SetAttributeValue(SegReConnectInterval, ReConnectInterval);
            // Network settings go in as a nested child element, not as attributes on this element.
            ele.Add(NetSettings.Serialize());

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.System, "CameraSetting3DBase", "DoSerialize done.");
            }

            return ele;
        }

        protected override void OnReset()
        {
            // The base reset runs first, so the camera-specific defaults below are the last values
            // written.
            base.OnReset();
            NetSettings.Reset();
            BatchPoint = 0;
            Exposure = 0;
            SamplingCycle = 0;
            TriggerMode = 0;
            ReConnecTimes = 5;
            ReConnectInterval = 5000;
            IsFirstConnect = true;
        }
    }
}
