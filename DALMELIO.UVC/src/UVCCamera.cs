/*
 * Specializes the camera base for UVC devices: it reports the UVC device type and supplies
 * UVC-specific setting and visitor objects through factory overrides.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.UVC
{
    public class UVCCamera : CameraBase, IHasBrightnessCamera
    {
        public UVCCamera(String name) : base(name)
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraUVC;

        protected override CameraSettingBase CreateCameraSetting()
        {
            return new UVCCameraSetting();
        }

        protected override ICameraVisitor CreateCameraVisitor()
        {
            // The visitor receives this camera instance, so each camera gets its own visitor.
            return new UVCCameraVistor(this);
        }
    }
}
