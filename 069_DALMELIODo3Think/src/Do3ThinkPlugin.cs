using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkPlugin : IPlugin
    {
        private const string PluginName = "Do3Think";
        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// Registers the device creator, its view model and the driver check under the same key,
        /// "Camera.Do3Think". The creator and driver keys must match for the device to be found.
        /// </summary>
        public void Initialize()
        {
            var manager = ServiceManager.Instance.GetService<IDeviceFactoryManager>() as IDeviceFactoryManager;
            var vmfacorty = manager.DeviceVMCreatorFactory;
            var driverManager = manager.DeviceDriverManager;

            manager.RegisterCreator("Camera." + PluginName, (x) =>
            {
                return new Do3ThinkCamera();
            });

            vmfacorty.RegisterViewModelCreator(typeof(Do3ThinkCamera), (device) => { return new Do3ThinkCameraViewModel((Do3ThinkCamera)device); });
            driverManager.Register("Camera." + PluginName, (d) => Do3ThinkHelper.HasDriver);
            // Set last, so it only becomes true after every registration has run without throwing.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
