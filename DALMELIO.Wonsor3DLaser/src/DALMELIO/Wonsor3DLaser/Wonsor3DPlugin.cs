/*
 * Registers the Wonsor3D camera with the device framework when Initialize runs. It adds a device
 * creator under the key "3D.Wonsor3DLaser", a view model creator for Camera3DWonsor, the
 * device-type map, and a driver check that answers with Wonsor3DHelper.HasDriver.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.Wonsor3DLaser
{
    public class Wonsor3DPlugin : IPlugin
    {
        const string PluginName = "Wonsor3DLaser";
        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            IDeviceFactoryManager factoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory vmFactory = factoryManager.DeviceVMCreatorFactory;
            IDeviceDriverManager driverManager = factoryManager.DeviceDriverManager;

            factoryManager.RegisterCreator("3D.Wonsor3DLaser", x => new Camera3DWonsor());
            vmFactory.RegisterViewModelCreator(typeof(Camera3DWonsor), device => new Camera3DWonsorViewModel(device as ICamera3D));
            // The type mapped here is the one Camera3DWonsor reports.
            DeviceHelper.BuildMap(DeviceTypeEnum.Camera3DWonsor, "3D.Wonsor3DLaser");
            // Driver availability is probed lazily, on the first query, and cached once the load
            // succeeds.
            driverManager.Register(DeviceTypeEnum.Camera3DWonsor, d => Wonsor3DHelper.HasDriver);

            IsInitialized = true;
        }

        /// <summary>
        /// Does nothing, and IsInitialized stays true.
        /// </summary>
        public void Uinitialize()
        {
        }
    }
}
