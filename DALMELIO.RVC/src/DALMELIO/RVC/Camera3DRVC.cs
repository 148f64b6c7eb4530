/*
 * Defines the camera device type for RVC 3D structured-light cameras with multiple exposures. It
 * passes the name "RVC" to the shared 3D camera base, reports its device type and capability
 * flags, and supplies the RVC-specific setting and visitor objects.
 */
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;
using System.Runtime;

namespace DALMELIO.RVC
{
    public class Camera3DRVC : Camera3DBase, IRVCCamera, IStructuredLight3D, IMultiExposureCamera, IParameterControl
    {
        public Camera3DRVC() : base("RVC")
        {
        }
        public override DeviceTypeEnum DeviceType { get => DeviceTypeEnum.Camera3DRVC; }
        /// <summary>
        /// Of the three capability flags, only pixel format is reported as supported; sampling
        /// cycle and batch point are always off for this camera.
        /// </summary>
        public bool IsSamplingCycleEnabled => false;
        public bool IsBatchPointEnabled => false;
        public bool IsPixelFormatEnabled => true;
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new RVC3DSetting();
        }

        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            // The visitor is bound to this camera instance, so each camera gets its own visitor.
            return new RVC3DVisitor(this);
        }
    }
}
