/*
 * Light view model that binds a device to the JiaLi light-controller profile; all behaviour lives
 * in LightViewModelBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class JiaLiLightViewModel : LightViewModelBase
    {
        public JiaLiLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.JiaLi)
        {
        }
    }
}
