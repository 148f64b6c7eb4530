/*
 * Registers Basler support with the device factory manager when loaded. It adds a camera creator
 * under "Camera.Basler", a view-model creator keyed by the BaslerCamera type, and a driver check
 * for CameraBasler that reuses the helper's cached result.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Basler
{
    /// <summary>
    /// 模块插件
    /// </summary>
    public class BaslerPlugin : IPlugin
    {
        /// <summary>
        /// 描述
        /// </summary>
        private const string PluginName = "Basler";

        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var deviceVMCreatotFactory = deviceFactoryManager.DeviceVMCreatorFactory;
            var deviceDriverManager = deviceFactoryManager.DeviceDriverManager;

            // The creator ignores its argument and returns a fresh, uninitialized BaslerCamera
            // each call.
            deviceFactoryManager.RegisterCreator("Camera.Basler", (x) => new BaslerCamera());
            // The cast assumes the factory only passes devices of the registered BaslerCamera
            // type.
            deviceVMCreatotFactory.RegisterViewModelCreator(typeof(BaslerCamera), device=> new BaslerCameraViewModel((BaslerCamera)device));
            //驱动检查
            deviceDriverManager.Register(DeviceTypeEnum.CameraBasler, d => BaslerCameraHelper.HasDriver);
            // Set only after all three registrations succeed; if any one throws, the plugin stays
            // marked uninitialized.
            IsInitialized= true;
        }

        public void Uinitialize()
        {

        }

    }
}
