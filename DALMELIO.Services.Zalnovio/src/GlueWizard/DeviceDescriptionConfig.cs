/*
 * Holds five integer device-description settings as plain get/set properties over private backing
 * fields. No range checks are made, so any int, negative ones included, is stored and read back
 * unchanged.
 */
using DALMELIO.Models.Base.Specific.GlueWizard;
using IDeviceDescriptionConfig = DALMELIO.Models.Base.Specific.GlueWizard.IDeviceDescriptionConfig;

namespace DALMELIO.Services.Zalnovio.GlueWizard
{
    /// <summary>
    /// 设备描述配置
    /// </summary>
    public class DeviceDescriptionConfig : IDeviceDescriptionConfig
    {
        /// <summary>
        /// No constructor assigns these fields, so each setting reads as 0 until it is set.
        /// </summary>
        private int _cameraCount;
        /// <summary>
        /// Stored apart from NeedleConfig's LightControlMode, so setting one leaves the other
        /// unchanged.
        /// </summary>
        private int _lightControlMode;
        private int _needleCount;
        private int _mechanismType;
        private int _motionMode;

        /// <summary>
        /// 相机数量
        /// </summary>
        public int CameraCount
        {
            get => _cameraCount;
            set => _cameraCount = value;
        }

        /// <summary>
        /// 光源控制方式
        /// </summary>
        public int LightControlMode
        {
            get => _lightControlMode;
            set => _lightControlMode = value;
        }

        /// <summary>
        /// 针头数量
        /// </summary>
        public int NeedleCount
        {
            get => _needleCount;
            set => _needleCount = value;
        }

        /// <summary>
        /// 机构类型
        /// </summary>
        public int MechanismType
        {
            get => _mechanismType;
            set => _mechanismType = value;
        }

        /// <summary>
        /// 运动方式
        /// </summary>
        public int MotionMode
        {
            get => _motionMode;
            set => _motionMode = value;
        }
    }
}
