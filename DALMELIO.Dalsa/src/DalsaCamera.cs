/*
 * Adapts CameraBase to a Dalsa camera: it passes a name to the base, reports its device type, and
 * overrides two factory methods that return its settings and visitor objects.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Dalsa
{
    public class DalsaCamera : CameraBase
    {
        public DalsaCamera() : base("Dalsa")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraDALSA;
        
        protected override CameraSettingBase CreateCameraSetting()
        {
            return new DalsaCameraSetting();
        }

        protected override ICameraVisitor CreateCameraVisitor()
        {
            // The visitor receives this camera instance, so each visitor it creates is tied to the
            // camera that made it.
            return new DalsaCameraVisitor(this);
        }
        
    }
}
