/*
 * Light view model for the LinkHou profinet; all settings and channel handling come from the light
 * base class.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class LinkHouLightViewModel : LightViewModelBase
    {
        public LinkHouLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.LinkHou)
        {
        }
    }
}
