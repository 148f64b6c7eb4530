/*
 * Adapts CameraBase to MindVision hardware by supplying its display name, device type, and factory
 * overrides that create the MindVision settings object and visitor.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;
using System.Drawing.Imaging;
using MVSDK;

namespace DALMELIO.MindVision
{
    public class MindVisionCamera : CameraBase
    {
        public MindVisionCamera()
            : base("MindVision")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraMindVision;

        protected override CameraSettingBase CreateCameraSetting()
        {
            return new MindVisionSetting();
        }

        protected override ICameraVisitor CreateCameraVisitor()
        {
            // The visitor is given this camera instance when it is built.
            return new MindVisionVisitor(this);
        }
    }
}
