using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// MindVision 相机的插件
    /// </summary>
    public class MindVisionPlugin : DALMELIO.Core.IPlugin
    {
        #region 成员属性

        private const string PluginName = "MindVision";

        public bool IsInitialized { get; set; }

        #endregion

        #region 公共方法
        /// <summary>
        /// 版本
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            // Plugin interface version reported to the host.
            return 1;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // 创建设备的实体
            IDeviceFactoryManager factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var creatorVMFactory = factory.DeviceVMCreatorFactory;
            var driverManager = factory.DeviceDriverManager;

            // This key must be the one DeviceHelper maps to the type given to the driver manager
            // below, or the camera type is offered without the driver check.
            factory.RegisterCreator("Camera.MindVision", x => new MindVisionCamera());

            // 视图模型的创建
            creatorVMFactory.RegisterViewModelCreator(typeof(MindVisionCamera), device => new MindVisionCameraViewModel((MindVisionCamera)device));

            // 安装驱动后启用本插件的检查方法
            driverManager.Register(DeviceTypeEnum.CameraMindVision, d => MindVisionHelper.HasDriver);
            // 已经初始化完毕了
            IsInitialized = true;
        }

        /// <summary>
        /// 反初始化，即对准备插件停止的时候的执行方法
        /// </summary>
        public void Uinitialize()
        {

        }

        #endregion
    }
}
