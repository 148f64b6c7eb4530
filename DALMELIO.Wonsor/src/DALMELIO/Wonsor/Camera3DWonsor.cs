/*
 * Plugs the Wonsor 3D camera into Camera3DBase. It names the device "Wonsor3D", reports its device
 * type, and supplies the Wonsor-specific visitor and settings objects through the base class's
 * factory overrides.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Wonsor
{
    public class Camera3DWonsor : Camera3DBase
    {
        public Camera3DWonsor()
            : base("Wonsor3D")
        {

        }
        /// <summary>
        /// Reports the Wonsor 3D device type for this camera.
        /// </summary>
        public override DeviceTypeEnum DeviceType
        {
            get { return DeviceTypeEnum.Camera3DWonsor; }
        }
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new Wonsor3DVisitor(this);
        }
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Wonsor3DSetting();
        }
        /// <summary>
        /// Both parameter-transfer overrides only call the base implementation and add no
        /// Wonsor-specific steps.
        /// </summary>
        protected override void DownloadParamValueFromDevice()
        {
            base.DownloadParamValueFromDevice();
        }
        protected override void UploadParamValueToDevice()
        {
            base.UploadParamValueToDevice();
        }
    }
}
