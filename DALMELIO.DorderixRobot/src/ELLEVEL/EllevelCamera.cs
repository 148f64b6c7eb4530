using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobot.ELLEVEL
{
    /// <summary>
    /// An ELLEVEL camera: a camera on the same MVS driver, run by the Dorderix camera's visitor,
    /// device and setting.
    /// </summary>
    public class EllevelCamera : DorderixCamera
    {
        public EllevelCamera()
            : base("ELLEVEL")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraELLEVEL;
    }

    /// <summary>
    /// The view model of an ELLEVEL camera, the Dorderix camera's one.
    /// </summary>
    public class EllevelCameraViewModel : DorderixCameraViewModel
    {
        public EllevelCameraViewModel(ICamera deviceEntity)
            : base(deviceEntity)
        {
        }
    }
}
