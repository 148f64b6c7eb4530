/*
 * Registers the UVC camera type with the device factory: a creator for the "Camera.UVC" key, a
 * view-model creator for UVCCamera, and a driver check for CameraUVC that always reports true.
 * IsInitialized turns true only after all three registrations have run.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.UVC
{
    public class UVCPlugin : IPlugin
    {
        private const string PluginName = "UVC";

        public UVCPlugin()
        {
        }

        public bool IsInitialized
        {
            get;
            private set;
        }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmCreatorFactory = factory.DeviceVMCreatorFactory;
            var driverManager = factory.DeviceDriverManager;

            // "Camera.UVC" is the key that DeviceHelper maps to CameraUVC, the type given to the driver manager below.
            factory.RegisterCreator("Camera.UVC", (name) => new UVCCamera(PluginName));
            vmCreatorFactory.RegisterViewModelCreator(typeof(UVCCamera), device => new UVCCameraViewModel((UVCCamera)device), null);

            driverManager.Register(DeviceTypeEnum.CameraUVC, _ => { return true; });
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
