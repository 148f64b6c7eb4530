using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobot.LinkHou
{
    /// <summary>
    /// A LinkHou camera: a camera on the same MVS driver, run by the Dorderix camera's visitor,
    /// device and setting.
    /// </summary>
    public class LinkHouCamera : DorderixCamera
    {
        public LinkHouCamera()
            : base("LinkHou")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraLinkHou;
    }

    /// <summary>
    /// The view model of a LinkHou camera, the Dorderix camera's one.
    /// </summary>
    public class LinkHouCameraViewModel : DorderixCameraViewModel
    {
        public LinkHouCameraViewModel(ICamera deviceEntity)
            : base(deviceEntity)
        {
        }
    }
}
