using DALMELIO.Core;
using DALMELIO.TalvoDorCamera;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.TalvoDorCamera
{
    /// <summary>
    /// Plugin entry point that registers the TalvoDor camera model, its view model, a type-to-key
    /// map and a driver check with the device services.
    /// </summary>
    public class TalvoDorPlugin : IPlugin
    {
        const string PluginName = "TalvoDorCamera";
        public bool IsInitialized { get; private set; }
        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {

            IDeviceFactoryManager deviceManagerFactory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory deviceViewModelCreatorFactory = deviceManagerFactory.DeviceVMCreatorFactory;
            IDeviceDriverManager deviceDriverManager = deviceManagerFactory.DeviceDriverManager;

            // Register model
            deviceManagerFactory.RegisterCreator("Camera.TalvoDorCamera", x => new TalvoDorCamera());

            // Register view model
            deviceViewModelCreatorFactory.RegisterViewModelCreator(typeof(TalvoDorCamera), device => new TalvoDorCameraViewModel((TalvoDorCamera)device));

            // The key string must match the one passed to RegisterCreator above, or the type map
            // points at no creator.
            DeviceHelper.BuildMap(DeviceTypeEnum.CameraTalvoDorCamera, "Camera.TalvoDorCamera");

            // Register driver
            deviceDriverManager.Register(DeviceTypeEnum.CameraTalvoDorCamera, d => TalvoDorCameraHelper.HasDriver);

            // Set only after every registration has run; an exception above leaves it false.
            IsInitialized = true;

        }



        public void Uinitialize()
        {
        }
    }
}
