/*
 * Light view model that binds a device to the Lux light-controller profile; all behaviour lives in
 * LightViewModelBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class LuxLightViewModel : LightViewModelBase
    {
        public LuxLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.Lux)
        {
        }
    }
}
