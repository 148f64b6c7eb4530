/*
 * Provides the Basler camera device: the constructor passes "Basler" to the camera base, and the
 * overrides give the base a Basler setting object, a Basler visitor bound to this camera, and the
 * device type CameraBasler.
 */
using System.Collections.Concurrent;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;
namespace DALMELIO.Basler
{
    /// <summary>
    /// Basler相机设备
    /// </summary>
    public class BaslerCamera : CameraBase
    {
        public BaslerCamera() : base("Basler")
        {
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraBasler;

        protected override CameraSettingBase CreateCameraSetting()
        {
            return new BaslerCameraSetting();
        }

        /// <summary>
        /// The visitor receives this instance, so each camera gets its own visitor rather than
        /// sharing one.
        /// </summary>
        protected override ICameraVisitor CreateCameraVisitor()
        {
            return new BaslerCameraVisitor(this);
        }

        /// <summary>
        /// Adds no Basler-specific steps and returns whatever result the base initialization
        /// produces.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            return base.OnInitialize();

        }
    }
}
