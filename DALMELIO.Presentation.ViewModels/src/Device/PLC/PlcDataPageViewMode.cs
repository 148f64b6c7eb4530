/*
 * Holds the PLC view model a PLC data page works on, and lets derived pages look up the device
 * manager root window through the UI service.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    /// <summary>
    /// Plc设备数据页面视图模型
    /// </summary>
    public class PlcDataPageViewMode : ViewModel
    {
        #region 构造函数

        /// <summary>
        /// 初始化PlcDataPageViewMode的新实例
        /// </summary>
        public PlcDataPageViewMode(PlcViewModeBase plcVm)
        {
            PlcVm = plcVm;
        }

        #endregion 构造函数

        #region 属性读写

        /// <summary>
        /// 设备交互界面视图模型
        /// </summary>
        public PlcViewModeBase PlcVm { get; }

        #endregion 属性读写

        #region 方法

        /// <summary>
        /// 获取设备管理窗体
        /// </summary>
        protected virtual IRootWindow GetDeviceManagerWindow()
        {
            var uiServer = ServiceManager.Instance.GetService<IUiService>();
            // Returns null when no IUiService is registered, because of the null-conditional call.
            return uiServer?.GetRootWindow("DeviceManagerWindow");
        }

        #endregion 方法
    }
}
