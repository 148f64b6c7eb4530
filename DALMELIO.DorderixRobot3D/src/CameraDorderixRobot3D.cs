/*
 * Adds a camera device whose settings carry three extra parameters (photosensitivity, frame-rate
 * enable and trigger mode) on top of the base 3D camera ones. The base class builds its settings
 * object and visitor through the two factory overrides. The download and upload overrides then
 * move the extra values between that settings object and the device through the visitor. Reading
 * handles the base parameters first, while writing handles them last.
 */
using DALMELIO.Core.Enums;
using DALMELIO.DorderixRobot3D;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// Camera device for this make; adds sensitivity, frame-rate enable and trigger mode on top of
    /// the base 3D camera parameters.
    /// </summary>
    public class CameraDorderixRobot3D : Camera3DBase
    {
        public CameraDorderixRobot3D() : base("DorderixRobot3D")
        {
        }

        /// <summary>
        /// The plug-in keys its driver check on this same enum value when registering with the
        /// driver manager.
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DDorderixRobot;

        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Dorderix3DSetting();
        }

        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new Dorderix3DVisitor(this);
        }

        protected override void DownloadParamValueFromDevice()
        {
            // Base parameters are read first, then the specific ones.
            base.DownloadParamValueFromDevice();
            // The as cast yields null unless Setting came from CreateCamera3DSetting, and in that
            // case each callback below that runs throws a NullReferenceException.
            var setting = Setting as Dorderix3DSetting;
            TryGetParamValueFromVisitor<Mv3dLpPhotosenSitivity>(DeviceParameterEnum.CameraDorderix3DPhotosenSitivity, x => setting.PhotosenSitivity = x, "DownloadParam PhotosenSitivity");
            TryGetParamValueFromVisitor<bool>(DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable, x => setting.AcquisitionFrameRateEnable = x, "DownloadParam AcquisitionFrameRateEnable");
            TryGetParamValueFromVisitor<Dorderix3DTriggerModeEnum>(DeviceParameterEnum.CameraDorderix3DTriggerMode, x => setting.Dorderix3DTriggerMode = x, "DownloadParam Dorderix3DTriggerMode");
        }

        protected override void UploadParamValueToDevice()
        {
            var setting = Setting as Dorderix3DSetting;
            TrySetParamValueToVisitor(DeviceParameterEnum.CameraDorderix3DPhotosenSitivity, setting.PhotosenSitivity, "UploadParam PhotosenSitivity");
            TrySetParamValueToVisitor(DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable, setting.AcquisitionFrameRateEnable, "UploadParam AcquisitionFrameRateEnable");
            TrySetParamValueToVisitor(DeviceParameterEnum.CameraDorderix3DTriggerMode, setting.Dorderix3DTriggerMode, "UploadParam Dorderix3DTriggerMode");
            // The base upload runs after the three specific parameters, which is the reverse of
            // the download order.
            base.UploadParamValueToDevice();
        }
    }
}
