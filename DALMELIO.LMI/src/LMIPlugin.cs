using System.Diagnostics.CodeAnalysis;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.LMI.Models.Device;
using DALMELIO.LMI.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;

namespace DALMELIO.LMI
{
    /// <summary>
    /// Plugin
    /// </summary>
    public class LMIPlugin : IPlugin
    {
        #region private

        private const string Name = "LMI";
        #endregion private

        #region Interface function

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// 获取插件的支持版本号
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// 插件初始化
        /// </summary>
        public void Initialize()
        {
            IThemeManager themeManager = ServiceManager.Instance.GetService<IThemeManager>();

            // ImportData
            IDeviceFactoryManager factoryMgr = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            // The view model creators and driver manager hang off the factory manager, so all
            // three registrations below go through the one service.
            IDeviceViewModelCreatorFactory vmFactory = factoryMgr.DeviceVMCreatorFactory;
            IDeviceDriverManager driverFactory = factoryMgr.DeviceDriverManager;

            // local device create
            factoryMgr.RegisterCreator("3D.LMI", x => new Camera3DLMI());

            // vm creator
            vmFactory.RegisterViewModelCreator(typeof(Camera3DLMI), device => new Camera3DLMIViewModel((ICamera3D)device));

            // device driver
            driverFactory.Register(DeviceTypeEnum.Camera3DLMI, d => LMIHelper.HasDriver);

            // Set only after all registrations succeed; an exception above leaves the plugin
            // reported as uninitialized.
            IsInitialized = true;
        }

        /// <summary>
        /// 插件卸载服务
        /// </summary>
        public void Uinitialize()
        {
        }

        #endregion Interface function
    }
}
