/*
 * Registers the camera with the device factory manager taken from the service locator. It adds a
 * creator under a string key, a view-model creator keyed by the device class, and a driver check
 * keyed by the device type enum. The driver check ignores its argument and returns the helper's
 * HasDriver, so after the first check the cached result is reused.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.DorderixRobot3D;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.DorderixRobot
{
    /// <summary>
    /// Plug-in entry point that registers the 3D profile camera's device creator, view-model
    /// creator and driver check with the device factory manager.
    /// </summary>
    public class DorderixRobot3DPlugin : IPlugin
    {
        private const String PluginName = "DorderixRobot3D";

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var manager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmFactory = manager.DeviceVMCreatorFactory;
            var driverManager = manager.DeviceDriverManager;
            //相机工厂注册
            manager.RegisterCreator("3D.DorderixRobot", (x) => new CameraDorderixRobot3D() as IDevice);
            vmFactory.RegisterViewModelCreator(typeof(CameraDorderixRobot3D), (device) => new Camera3DDorderixRobotViewModel((ICamera3D)device));

            //相机驱动注入
            driverManager.Register(DeviceTypeEnum.Camera3DDorderixRobot, (d) => DorderixRobot3DHelper.HasDriver);
            // Set only after every registration returns, so an exception from any of them leaves
            // it false; Uinitialize does not reset it.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
