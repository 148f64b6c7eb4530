using DALMELIO.Core;
using DALMELIO.DorderixRobot.ELLEVEL;
using DALMELIO.DorderixRobot.LinkHou;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.DorderixRobot
{
    /// <summary>
    /// Registers the Dorderix, ELLEVEL and LinkHou camera types. All three share the same MVS driver check.
    /// </summary>
    public class DorderixRobotPlugin : IPlugin
    {
        private const string PluginName = "DorderixRobot";

        //
        // Summary:
        //The inited.
        public bool IsInitialized { get; private set; }

        //
        // Summary:
        //Get the verison.
        public int GetVersion()
        {
            // This is the plugin's interface version number, not the camera SDK version.
            return 1;
        }

        //
        // Summary:
        //To initialize.
        public void Initialize()
        {
            IDeviceFactoryManager deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory devicevmCreatorFactory = deviceFactoryManager.DeviceVMCreatorFactory;
            // Each camera type needs three registrations: a device creator, a view model creator
            // and a driver check.
            IDeviceDriverManager deviceDriverManager = deviceFactoryManager.DeviceDriverManager;
            //devicefactory注册    //viewmodelcreator注册    //驱动check注册

            //Dorderix Camera
            deviceFactoryManager.RegisterCreator("Camera.DorderixRobot", (string x) => new DorderixCamera());
            // This cast assumes the factory only passes DorderixCamera instances for this type key.
            devicevmCreatorFactory.RegisterViewModelCreator(typeof(DorderixCamera), (IDevice device) => new DorderixCameraViewModel((DorderixCamera)device), null);
            deviceDriverManager.Register(DeviceTypeEnum.CameraDorderixRobot, (DeviceTypeEnum d) => DorderixRobotCameraHelper.HasDriver);

            //Ellevel Camera
            deviceFactoryManager.RegisterCreator("Camera.ELLEVEL", (string x) => new EllevelCamera());
            devicevmCreatorFactory.RegisterViewModelCreator(typeof(EllevelCamera), (IDevice device) => new EllevelCameraViewModel((EllevelCamera)device), null);
            deviceDriverManager.Register(DeviceTypeEnum.CameraELLEVEL, (DeviceTypeEnum d) => DorderixRobotCameraHelper.HasDriver);

            // Link Camera
            deviceFactoryManager.RegisterCreator("Camera.LinkHou", (string x) => new LinkHouCamera());
            devicevmCreatorFactory.RegisterViewModelCreator(typeof(LinkHouCamera), (IDevice device) => new LinkHouCameraViewModel((LinkHouCamera)device), null);
            deviceDriverManager.Register(DeviceTypeEnum.CameraLinkHou, (DeviceTypeEnum d) => DorderixRobotCameraHelper.HasDriver);

            // This flag is set only after every registration has succeeded. If any call throws,
            // the plugin stays uninitialized.
            IsInitialized = true;
        }

        //
        // Summary:
        //Uninitialize.
        public void Uinitialize()
        {
        }

        //
        // Summary:
        //Constructor.
        public DorderixRobotPlugin()
        {
        }
    }
}
