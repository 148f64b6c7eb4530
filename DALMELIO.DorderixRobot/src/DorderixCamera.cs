using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //The hikvision camera.
    public class DorderixCamera : CameraBase
    {
        //
        // Summary:
        //Constructor with default name.
        public DorderixCamera()
            : base("DorderixRobot")
        {
        }

        //
        // Summary:
        //Constructor with name.
        public DorderixCamera(string name)
            : base(name)
        {
        }

        //
        // Summary:
        //The device type of the dorderixCamera.
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraDorderixRobot;

        //
        // Summary:
        //Create the visitor, for dorderixCamera it's dorderixCameraVisitor.
        //
        // Returns:
        protected override ICameraVisitor CreateCameraVisitor()
        {
            // Each call builds a new visitor bound to this camera.
            return new DorderixCameraVisitor(this);
        }

        //
        // Summary:
        //Create the dorderixCamera setting.
        //
        // Returns:
        protected override CameraSettingBase CreateCameraSetting()
        {
            // A DorderixCameraSetting is returned so the Dorderix-specific trigger source is persisted with
            // the camera.
            return new DorderixCameraSetting();
        }
    }
}
