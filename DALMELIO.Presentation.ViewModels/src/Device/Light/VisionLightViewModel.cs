/*
 * Light view model that binds a device to the VisionLight controller profile; all behaviour lives
 * in LightViewModelBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class VisionLightViewModel : LightViewModelBase
    {
        public VisionLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.VisionLight)
        {
        }
    }
}
