using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Factory;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// The view models of devices, registered by the device's type. Device plugins register the
    /// view model alone, with no template selector; such a device names no template.
    /// </summary>
    public class DeviceViewModelCreatorFactory : TypeViewModelCreatorFactory<IDevice, IDeviceViewModel>, IDeviceViewModelCreatorFactory
    {
        protected override void OnRegisterViewModelCreator(Type modelType, Func<IDevice, IDeviceViewModel> vmCreator, Func<IDevice, string> templateSelector)
        {
            base.OnRegisterViewModelCreator(modelType, vmCreator, templateSelector ?? (device => null));
        }
    }
}
