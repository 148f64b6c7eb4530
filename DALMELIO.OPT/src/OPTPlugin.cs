/*
 * Registers OPT camera support with the device factory manager: the "Camera.OPT" key creates an
 * OPTCamera, OPTCamera devices get an OPTCameraViewModel, and the CameraOPT driver check defers to
 * OPTCameraHelper.HasDriver. IsInitialized is set only after all three registrations return.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.OPT
{
    public class OPTPlugin : IPlugin
    {
        private const string PluginName = "OPTCamera";
        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmCreatorFactory = factory.DeviceVMCreatorFactory;
            var driverManager = factory.DeviceDriverManager;


            factory.RegisterCreator("Camera.OPT", (x) =>
            {
                return new OPTCamera();
            });

            vmCreatorFactory.RegisterViewModelCreator(typeof(OPTCamera), (device)=> {

                // The cast assumes this creator is only invoked for OPTCamera instances.
                return new OPTCameraViewModel((OPTCamera)device);
            });


            driverManager.Register(DeviceTypeEnum.CameraOPT, ((d)=> {

                return OPTCameraHelper.HasDriver;
            }));

            IsInitialized = true;
        }

        public void Uinitialize()
        {
            
        }
    }
}
