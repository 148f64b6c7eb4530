/*
 * LMI variant of the generic 3D camera. It reports the Camera3DLMI device type and gives the base
 * class's factory methods an LMI setting object and a visitor bound to this camera.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LMI.Models.Device
{
    public class Camera3DLMI : Camera3DBase
    {
        public Camera3DLMI()
            : base("LMI")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DLMI;

        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new LMI3DSetting();
        }
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new LMI3DVisitor(this);
        }
    }
}
