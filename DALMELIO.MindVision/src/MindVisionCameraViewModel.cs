using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// Settings panel of the MindVision camera, as the plugin registers it; everything comes from
    /// the base camera panel.
    /// </summary>
    public class MindVisionCameraViewModel : CameraViewModelBase
    {
        public MindVisionCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
        }
    }
}
