/*
 * Light view model that binds a device to the CST light-controller profile; all behaviour lives in
 * LightViewModelBase.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    public class CstLightViewModel : LightViewModelBase
    {
        public CstLightViewModel(IDevice deviceEntity) : base(deviceEntity, LightProfinetEnum.CST)
        {
        }
    }
}
