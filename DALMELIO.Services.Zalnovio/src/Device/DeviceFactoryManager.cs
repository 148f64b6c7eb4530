using System;
using System.Collections.Concurrent;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// The registry of devices: creates a device by the key of its tool and hands it its tool info.
    /// </summary>
    public class DeviceFactoryManager : ValueFactoryBase<string, IDevice>, IDeviceFactoryManager
    {
        public IDeviceViewModelCreatorFactory DeviceVMCreatorFactory { get; } = new DeviceViewModelCreatorFactory();

        public IDeviceDriverManager DeviceDriverManager { get; } = new DeviceDriverManager();

        /// <summary>
        /// Null when the key of the tool is not registered.
        /// </summary>
        public IDevice Create(ToolInfo toolInfo)
        {
            var device = Create(toolInfo.Key);
            if (device != null)
            {
                device.ToolInfo = toolInfo;
            }
            return device;
        }
    }

    /// <summary>
    /// The driver checks that device plugins register per device type; a tool key is turned into
    /// its device type through DeviceHelper. A type with no registered check has no driver.
    /// </summary>
    public class DeviceDriverManager : IDeviceDriverManager
    {
        private readonly ConcurrentDictionary<DeviceTypeEnum, Func<DeviceTypeEnum, bool>> _hasDriver = new ConcurrentDictionary<DeviceTypeEnum, Func<DeviceTypeEnum, bool>>();

        public void Register(DeviceTypeEnum deviceType, Func<DeviceTypeEnum, bool> hasDriver)
        {
            _hasDriver[deviceType] = hasDriver;
        }

        public bool IsDriverInstalled(string key)
        {
            var deviceType = DeviceHelper.ConvertDeviceTypeFromString(key);
            return _hasDriver.TryGetValue(deviceType, out var hasDriver) && hasDriver(deviceType);
        }
    }
}
