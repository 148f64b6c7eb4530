/*
 * Plugs the Wonsor3D camera into the Camera3DBase framework under the name "Wonsor3D". It reports
 * DeviceTypeEnum.Camera3DWonsor and supplies a Wonsor3DSetting as its setting object and a
 * Wonsor3DVisitor bound to this instance as its visitor.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Times;

namespace DALMELIO.Wonsor3DLaser
{
    public class Camera3DWonsor : Camera3DBase
    {
        public Camera3DWonsor() : base("Wonsor3D")
        {

        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DWonsor;

 
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Wonsor3DSetting();
        }
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new Wonsor3DVisitor(this);
        }

        /// <summary>
        /// Parameter download and upload are passed straight to the base class, with no
        /// Wonsor3D-specific steps.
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
