/*
 * Registers the DorderixCameraPCIe camera with the shared device factories: a creator keyed by
 * name, a view-model creator keyed by type, and a driver check that reports
 * DorderixCameraPCIeHelper.HasDriver. Initialize must run before any of these can be resolved, and
 * it sets IsInitialized when done.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// DorderixRobotPCIePlugin插件
    /// </summary>
    public class DorderixRobotPCIePlugin : IPlugin
    {
        const string PluginName = "DorderixRobotPCIe";
        public bool IsInitialized { get; private set; }
        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            //要使用海康相机这个插件功能，应当首先需要注册相机的创建以及视图模型的创建到对应的工厂
            IDeviceFactoryManager service = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory deviceViewModeFactory = service.DeviceVMCreatorFactory;
            IDeviceDriverManager deviceDriverFactory = service.DeviceDriverManager;

            //注册相机的创建
            service.RegisterCreator("Camera.DorderixRobotPCIe", x => new DorderixCameraPCIe());

            //注册相机所对应的ViewModel创建
            deviceViewModeFactory.RegisterViewModelCreator(typeof(DorderixCameraPCIe), (device) =>
            {
                // The cast relies on the factory passing a DorderixCameraPCIe, the type this
                // creator is registered under.
                return new DorderixCameraPCIeViewModel((DorderixCameraPCIe)device);
            }, null);

            //注册设备的驱动
            deviceDriverFactory.Register(DeviceTypeEnum.CameraDorderixRobotPCIe, (d) =>
            {
                // Reads the cached check, so the SDK driver lookup runs only once however often
                // the manager asks.
                return DorderixCameraPCIeHelper.HasDriver;
            });


            this.IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
