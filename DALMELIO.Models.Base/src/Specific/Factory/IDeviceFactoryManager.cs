using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Factory;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// The registry of devices: plugins register a creator per tool key, the view model of each
    /// device type and the check for its driver.
    /// </summary>
    public interface IDeviceFactoryManager
    {
        IDeviceViewModelCreatorFactory DeviceVMCreatorFactory { get; }

        IDeviceDriverManager DeviceDriverManager { get; }

        /// <summary>
        /// Registers the creator of the device with that key, e.g. "Light.ELLEVELLight"; the
        /// creator is given the key.
        /// </summary>
        void RegisterCreator(string key, Func<string, IDevice> creator);

        bool IsRegistered(string key);

        /// <summary>
        /// Creates the device registered under the key of the tool.
        /// </summary>
        IDevice Create(ToolInfo toolInfo);
    }

    /// <summary>
    /// Creates the view model of a device.
    /// </summary>
    public interface IDeviceViewModelCreatorFactory : ITypeViewModelCreatorFactory<IDevice, IDeviceViewModel>
    {
    }

    /// <summary>
    /// Tells whether the driver a device needs is installed.
    /// </summary>
    public interface IDeviceDriverManager
    {
        /// <summary>
        /// Registers the check of the driver of the device type.
        /// </summary>
        void Register(DeviceTypeEnum deviceType, Func<DeviceTypeEnum, bool> hasDriver);

        /// <summary>
        /// Whether the driver of the device with the tool key is installed.
        /// </summary>
        bool IsDriverInstalled(string key);
    }
}
