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
        /// Registers the device creator under the key "Camera.Do3Think", its view model, and the driver
        /// check under CameraDo3Think, the device type that DeviceHelper maps that key to.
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
            driverManager.Register(DeviceTypeEnum.CameraDo3Think, (d) => Do3ThinkHelper.HasDriver);
            // Set last, so it only becomes true after every registration has run without throwing.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
