using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Dalsa
{
    /// <summary>
    /// Plugin for DALSA cameras: registers the camera under "Camera.DALSA", the key the device
    /// factory maps to DeviceTypeEnum.CameraDALSA, with its view model and driver check.
    /// </summary>
    public class DalsaPlugin : IPlugin
    {
        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            deviceFactoryManager.RegisterCreator("Camera.DALSA", (x) => new DalsaCamera());
            deviceFactoryManager.DeviceVMCreatorFactory.RegisterViewModelCreator(typeof(DalsaCamera), device => new DalsaCameraViewModel((DalsaCamera)device));
            deviceFactoryManager.DeviceDriverManager.Register(DeviceTypeEnum.CameraDALSA, d => DalsaCameraHelper.HasDriver);
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
