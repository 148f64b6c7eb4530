/*
 * Binds the LVM device type to the shared 3D camera base, supplying LVM3DSetting for configuration
 * and an LVM3DVisitor built around this camera instance.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LVM
{
    public class Camera3DLVM : Camera3DBase
    {
        public Camera3DLVM() : base("LVM")
        {
        }
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DLVM;

        protected override Camera3DSettingBase CreateCamera3DSetting() { return new LVM3DSetting(); }
        protected override ICamera3DVisitor CreateCamera3DVisitor() { return new LVM3DVisitor(this); }
    }
}
