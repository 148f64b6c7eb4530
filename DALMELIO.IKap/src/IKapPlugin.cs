/*
 * Registers IKap camera support with the device services from ServiceManager: a device creator
 * under the key "Camera.IKap", a view-model creator keyed by the IKapCamera type, and a driver
 * check for DeviceTypeEnum.CameraIKap.
 */
using DALMELIO.Core;



using DALMELIO.Models.Base.Specific.Device;

using DALMELIO.Models.Base.Specific.Factory;



namespace DALMELIO.IKap

{
    public class IKapPlugin : IPlugin

    {

        private const string PluginName = "IKap";



        public bool IsInitialized { get; set; }

        public int GetVersion()

        {

            return 1;

        }



        public void Initialize()

        {

            IDeviceFactoryManager deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();

            IDeviceViewModelCreatorFactory vmFactory = deviceFactoryManager.DeviceVMCreatorFactory;

            IDeviceDriverManager drivers = deviceFactoryManager.DeviceDriverManager;



            deviceFactoryManager.RegisterCreator("Camera.IKap", x => new IKapCamera());

            vmFactory.RegisterViewModelCreator(typeof(IKapCamera), device => new IKapCameraViewModel((IKapCamera)device), null);

            // The lambda ignores its argument and reads IkapCameraHelper.HasDriver each time it is
            // called, not once at registration.
            drivers.Register(DeviceTypeEnum.CameraIKap, d => IkapCameraHelper.HasDriver);



            // This runs only after all three registrations return, so an exception in any of them
            // leaves IsInitialized unchanged.
            IsInitialized = true;

        }



        public void Uinitialize()

        {



        }

    }

}
