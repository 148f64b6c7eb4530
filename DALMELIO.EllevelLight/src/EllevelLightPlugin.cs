using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.EllevelLight
{
    /// <summary>
    /// 插件,主要将该插件注入系统中
    /// </summary>
    /// <seealso cref="DALMELIO.Core.IPlugin" />
    public class EllevelLightPlugin : IPlugin
    {
        /// <summary>
        /// The plugin name
        /// </summary>
        private const string PluginName = "EllevelLight";

        #region Publice Methods

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int GetVersion()
        {
            // Plugin interface version reported to the host.
            return 1;
        }

        /// <summary>
        /// Registers the plugin.
        /// <para>
        /// The plugin creates device by these types. </para>
        /// </summary>
        public void Initialize()
        {
            // Requires the device factory manager to be registered before plugin initialization.
            var deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            //1)VM
            var factory = deviceFactoryManager.DeviceVMCreatorFactory;
            var driverFactory = deviceFactoryManager.DeviceDriverManager;

            // "Light.ELLEVELLight" is the type key used to create this device; renaming it stops
            // existing configurations from resolving.
            deviceFactoryManager.RegisterCreator("Light.ELLEVELLight", (s) => { return new EllevelLight(); });

            //This method creates a VM for device from specific type, shown by the light view the engine's lights use
            factory.RegisterViewModelCreator(typeof(EllevelLight), (device) => { return new EllevelLightViewModel(device); }, (device) => "Device.Light.CommonOperaction.DataTemplate");
            //Here register this driver support this DeviceType.
            driverFactory.Register(DeviceTypeEnum.LightELLEVEL, d => true);
            //set flag to indicate this plugin has been initialized
            IsInitialized = true;
        }

        /// <summary>
        /// Removes Plugin from memory.
        /// </summary>
        public void Uinitialize()
        {
        }

        #endregion Publice Methods
    }
}
