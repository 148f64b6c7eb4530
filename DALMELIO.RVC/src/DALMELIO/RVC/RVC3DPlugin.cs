/*
 * Registers the camera with the device framework: a creator under the key 3D.RVC, a view-model
 * creator for Camera3DRVC, and a driver check backed by RVC3DHelper.HasDriver, after which
 * IsInitialized is true.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Core;

namespace DALMELIO.RVC
{
    internal class RVC3DPlugin : IPlugin
    {
        private const string PluginName = "RVC";

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var themManager = ServiceManager.Instance.GetService<IThemeManager>();
            // The registrations go through the device factory manager from ServiceManager, so that
            // service must be available before Initialize runs.
            var factoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmFactory = factoryManager.DeviceVMCreatorFactory;
            var driverManager = factoryManager.DeviceDriverManager;
            factoryManager.RegisterCreator("3D.RVC", x => new Camera3DRVC());
            vmFactory.RegisterViewModelCreator(typeof(Camera3DRVC), device => new Camera3DRVCViewModel((ICamera3D)device));
            driverManager.Register(DeviceTypeEnum.Camera3DRVC, d => RVC3DHelper.HasDriver);
            IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
