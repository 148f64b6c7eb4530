using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.ZendaDex
{
    /// <summary>
    /// ZendaDex 3D camera plugin for vision point testing platform
    /// Integrates with existing DALMELIO infrastructure including device management, MVVM patterns, and plugin system
    /// </summary>
    public class ZendaDex3DPlugin : IPlugin
    {
        private const string PluginName = "ZendaDex3D";

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// The "3D.ZendaDex3D" key must be the same in RegisterCreator and BuildMap, or the device
        /// type cannot be resolved to its creator.
        /// </summary>
        public void Initialize()
        {
            var factoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var viewModelFactory = factoryManager.DeviceVMCreatorFactory;
            var deviceDriverManager = factoryManager.DeviceDriverManager;

            // Register device type creator
            factoryManager.RegisterCreator("3D.ZendaDex3D", (x) => new Camera3DZendaDex());

            // Register ViewModel creator
            viewModelFactory.RegisterViewModelCreator(
                typeof(Camera3DZendaDex),
                (device) => new Camera3DZendaDexViewModel((ICamera3D)device));

            // Register device mapping
            DeviceHelper.BuildMap(DeviceTypeEnum.Camera3DZendaDex, "3D.ZendaDex3D");

            // Register driver check
            deviceDriverManager.Register(DeviceTypeEnum.Camera3DZendaDex, (d) => ZendaDex3DHelper.HasDriver);

            // Set only after every registration has returned; if one throws, the plugin stays
            // uninitialized.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
