/*
 * Device class for one SSZN 3D camera, built on Camera3DBase. It supplies an SsznSetting and an
 * SsznVisitor through factory overrides, and the base class uses these for parameter exchange. The
 * parameter overrides copy program number, trigger mode and exposure between the setting and the
 * device. Download runs the base step first, while upload runs it last. The multi-camera members
 * report a horizontal joint of at most two cameras. The camera count comes from the visitor.
 */
using System;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    public class Camera3DSszn : Camera3DBase, ISwitchProgramCamera, IMultiCameraController, I3DEnumExposureCamera, IParameterControl
    {
        public Camera3DSszn() : base("SSZN")
        {
        }

        /// <summary>
        /// Identifies this device type to the rest of the device framework.
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DSSZN;

        #region I3DEnumExposureCamera 接口
        public IMultiCameraController.JointDirection JointDir => IMultiCameraController.JointDirection.Horizontal;

        public uint MaxCameraCount => 2;


        /// <summary>
        /// Counts the names declared in SsznExposureEnum, so adding an exposure value to the enum
        /// raises this number.
        /// </summary>
        public int ExposureNumber => Enum.GetNames(typeof(SsznExposureEnum)).Length;
        #endregion

        #region 参数控制功能接口列表

        /// <summary>
        /// 是否支持修改采样周期
        /// </summary>
        public bool IsSamplingCycleEnabled => true;

        /// <summary>
        /// 是否支持调整批处理点数
        /// </summary>
        public bool IsBatchPointEnabled => true;

        /// <summary>
        /// 是否支持调整点云精度模式（浮点 / 双精度）
        /// </summary>
        public bool IsPixelFormatEnabled => false;

        #endregion


        /// <summary>
        /// This setting type is the one that the Setting casts in the parameter overrides expect.
        /// </summary>
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new SsznSetting();
        }

        /// <summary>
        /// The visitor is created with this camera. GetCameraCount casts it back to SsznVisitor.
        /// </summary>
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new SsznVisitor(this);
        }

        protected override DeviceResultEnum OnInitialize()
        {
            return base.OnInitialize();
        }

        #region 编辑参数

        /// <summary>
        /// Base parameters are loaded before the three SSZN-specific ones. Each value is handed to
        /// a callback that writes it into the SsznSetting.
        /// </summary>
        protected override void DownloadParamValueFromDevice()
        {
            base.DownloadParamValueFromDevice();
            SsznSetting sszn3dSetting = Setting as SsznSetting;
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DProgramNo,
                x =>
                {
                    sszn3dSetting.ProgramNo = x;
                }, "DownloadParam ProgramNo");
            TryGetParamValueFromVisitor<SsznTriggerModeEnum>(DeviceParameterEnum.CameraSszn3DTriggerMode,
                x =>
                {
                    sszn3dSetting.SsznTriggerMode = x;
                }, "DownloadParam SsznTriggerMode");

            TryGetParamValueFromVisitor<SsznExposureEnum>(DeviceParameterEnum.CameraSszn3DExposure,
                x =>
                {
                    sszn3dSetting.SsznExposure = x;
                }, "DownloadParam CameraSszn3DExposure");

            // The values are logged only when debug logging is enabled. The log shows what the
            // setting holds after the reads.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "SSZN3DCamera", $"Load parameters from camera.ProgramNo={sszn3dSetting.ProgramNo}, " +
                    $"SsznTriggerMode={sszn3dSetting.SsznTriggerMode}, SsznExposure={sszn3dSetting.SsznExposure}");
            }
        }

        /// <summary>
        /// The SSZN-specific values are sent before the base parameters, which is the reverse of
        /// the order used for download.
        /// </summary>
        protected override void UploadParamValueToDevice()
        {
            SsznSetting sszn3dSetting = Setting as SsznSetting;
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DProgramNo,
                sszn3dSetting.ProgramNo, "UploadParam ProgramNo");
            TrySetParamValueToVisitor(DeviceParameterEnum.CameraSszn3DTriggerMode,
                sszn3dSetting.SsznTriggerMode, "UploadParam CameraSszn3DTriggerMode");

            TrySetParamValueToVisitor(DeviceParameterEnum.CameraSszn3DExposure,
                    sszn3dSetting.SsznExposure, "UploadParam CameraSszn3DExposure");

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.SYSTEM, "SSZN3DCamera", $"Upload parameters to camera.ProgramNo={sszn3dSetting.ProgramNo}, " +
                           $"SsznTriggerMode={sszn3dSetting.SsznTriggerMode}, SsznExposure={sszn3dSetting.SsznExposure}");
            }

            base.UploadParamValueToDevice();
        }

        #endregion

        #region 工位相机控制
        /// <summary>
        /// Returns 0 while no visitor exists. Otherwise the count comes from the SSZN visitor.
        /// </summary>
        public uint GetCameraCount()
        {
            if (Visitor == null)
            {
                return 0;
            }
            return (Visitor as SsznVisitor).GetCameraCount();
        }
        #endregion
    }
}
