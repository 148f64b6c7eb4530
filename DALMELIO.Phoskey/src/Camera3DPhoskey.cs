/*
 * Supplies the Phoskey3D camera to the shared 3D camera base, with its own device type, a fresh
 * Phoskey3DSetting, and a Phoskey3DVisitor that receives this camera instance.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Phoskey
{
    /// <summary>
    /// 相机实体类
    /// </summary>
    public class Camera3DPhoskey : Camera3DBase, IEnumExposureCamera
    {
        public Camera3DPhoskey() : base("Phoskey3D")
        {
        }
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DPhoskey;
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Phoskey3DSetting();
        }
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new Phoskey3DVisitor(this);
        }
    }
}
