/*
 * Adds the MindVision trigger mode and trigger edge to the shared camera settings, with continuous
 * mode, rising edge, continuous auto exposure and 100 reconnect attempts as the values set both on
 * construction and on reset. The two values are written as XML attributes onto the element the
 * base class builds, and read back with those same values passed as fallbacks.
 */
using System.Xml.Linq;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using static DALMELIO.MindVision.MindVisionEnum;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// MindVision 相机的设置类
    /// </summary>
    public class MindVisionSetting : CameraSettingBase
    {
        #region 属性

        private MVTriggerModeEnum _triggerMode;

        /// <summary>
        ///触发模式 
        /// </summary>
        public MVTriggerModeEnum TriggerMode
        {
            get => _triggerMode;
            set => _triggerMode = value;
        }

        private MVTriggerActivationEnum _triggerActivation;

        /// <summary>
        /// //触发信号
        /// </summary>
        public MVTriggerActivationEnum TriggerActivation
        {
            get => _triggerActivation;
            set => _triggerActivation = value;
        }
        #endregion

        #region 成员变量
        /// <summary>
        /// These attribute names are used by both DoSerialize and DoDeserialize; renaming either
        /// one stops settings saved under the old name from being read back.
        /// </summary>
        private readonly string SegMVTriggerModeEnum = "MVTriggerMode";
        private readonly string SegMVTriggerActivationEnum = "MVTriggerActivation";
        #endregion

        #region 构造方法

        /// <summary>
        /// Initializes a new instance of the <see cref="MindVisionSetting"/> class.
        /// </summary>
        public MindVisionSetting()
        {
            // 设置为相机自动曝光
            AutoExposureType = CameraExposureAutoEnum.Continuous;
            _triggerMode = MVTriggerModeEnum.Continuous;
            _triggerActivation = MVTriggerActivationEnum.RisingEdge;
            // The constructor body runs after the base constructor, so these values override any
            // default the base sets for the same properties.
            ReConnecTimes = 100;
        }

        #endregion

        #region 方法重载

        protected override void OnReset()
        {
            // Calls base.OnReset; the plugin defaults below are then
            // applied over whatever the base restores.
            base.OnReset();
            // 设置为相机自动曝光
            AutoExposureType = CameraExposureAutoEnum.Continuous;
            _triggerMode = MVTriggerModeEnum.Continuous;
            _triggerActivation = MVTriggerActivationEnum.RisingEdge;
            ReConnecTimes = 100;
        }

        #endregion

        #region 从XML反序列化
        /// <summary>
        /// 从XML反序列化
        /// </summary>
        /// <param name="ele">对应的XML的结点内容</param>
        protected override void DoDeserialize(XElement ele)
        {
            // 父类先
            base.DoDeserialize(ele);
            // 本地的两个配置
            TriggerMode = XmlHelper.GetAttributeValue(ele, SegMVTriggerModeEnum, MVTriggerModeEnum.Continuous);
            // The properties only set their backing fields, so deserializing changes the stored
            // values and does not touch a camera.
            TriggerActivation = XmlHelper.GetAttributeValue(ele, SegMVTriggerActivationEnum, MVTriggerActivationEnum.RisingEdge);
            
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Camera, "MindVisionSetting", "DoDeserialize done.");
            }
        }

        #endregion

        #region 序列化到XML
        /// <summary>
        /// 序列化相关
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            // The base element is built first and extended in place, so the two trigger attributes
            // land on the same node the base returns.
            var ele = base.DoSerialize();
            ele.SetAttributeValue(SegMVTriggerModeEnum, TriggerMode);
            ele.SetAttributeValue(SegMVTriggerActivationEnum, TriggerActivation);

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Camera, "MindVisionSetting", "DoSerialize done.");
            }

            return ele;
        }
        #endregion
    }
}
