/*
 * Registers this camera family with the device factory: a creator under its camera key, a
 * view-model creator for TalvoDorCamera, and a driver check for its device type. IsInitialized
 * becomes true once all three are registered.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.TalvoDor
{
    public class TalvoDorPlugin : IPlugin
    {
        private const string PluginName = "TalvoDor";
        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }
        public void Initialize()
        {
            var deviceManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmCreatorFactory = deviceManager.DeviceVMCreatorFactory;
            var driverManager = deviceManager.DeviceDriverManager;

            deviceManager.RegisterCreator("Camera.Huaray", x => new TalvoDorCamera());
            // The cast throws if the device passed in is not a TalvoDorCamera.
            vmCreatorFactory.RegisterViewModelCreator(typeof(TalvoDorCamera), (IDevice device) => new TalvoDorCameraViewModel((TalvoDorCamera)device));
            driverManager.Register(DeviceTypeEnum.CameraTalvoDor, (DeviceTypeEnum d) => TalvoDorCameraHelper.HasDriver);
            IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
