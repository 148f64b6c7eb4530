using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LVM
{
    /// <summary>
    /// Plugin which registers the creation and registration elements provided by this service to the 
    /// corresponding service managers.
    /// </summary>
    internal class LVM3DPlugin : IPlugin
    {
        private const string Name = "LVM3D";

        /// <summary>
        /// Gets whether this plugin has been initialized
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Gets the plugin version
        /// </summary>
        /// <returns>The plugin version</returns>
        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// Initializes the plugin
        /// </summary>
        public void Initialize()
        {
            // Only fetched; the result is not used.
            ServiceManager.Instance.GetService<IThemeManager>();

            var iFactory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmCreatorFacotry = iFactory.DeviceVMCreatorFactory;
            var driverManager = iFactory.DeviceDriverManager;

            // The key "3D.LVM" must match the device type name stored in configurations, or saved
            // cameras will not be created.
            iFactory.RegisterCreator("3D.LVM",
                (x) =>
                {
                    return new Camera3DLVM();
                });

            // The view model creator casts the device to ICamera3D, so it throws if a device of
            // another type is registered under Camera3DLVM.
            vmCreatorFacotry.RegisterViewModelCreator(typeof(Camera3DLVM),
                (device) =>
                {
                    var iCamera3D = (ICamera3D)device;
                    return new Camera3DLVMViewModel(iCamera3D);
                });

            // The driver check shares the cached HasDriver value, so it reflects only the first
            // check.
            driverManager.Register(DeviceTypeEnum.Camera3DLVM,
                (x) =>
                {
                    return LVM3DHelper.HasDriver;
                });


            // Only set after every registration succeeds; an exception in one of them leaves the
            // plugin marked uninitialised.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
