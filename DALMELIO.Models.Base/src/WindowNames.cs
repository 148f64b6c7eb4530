namespace DALMELIO.Models.Base
{
    /// <summary>
    /// 变量、配方新增窗体类型
    /// </summary>
    public class WindowNames
    {
        /// <summary>
        /// 主窗体名称
        /// </summary>
        public const string MainWindow = "MainWindow";

        /// <summary>
        /// 登录窗体名称
        /// </summary>
        public const string LoginWindow = "LoginWindow";

        /// <summary>
        /// HMI设计窗体名称
        /// </summary>
        public const string HMIDesignerWindow = "HMIDesignerWindow";

        /// <summary>
        /// Hmi运行窗体
        /// </summary>
        public const string HMIRuntimeWindow = "HMIRuntimeWindow";

        /// <summary>
        /// HMI运行子窗体
        /// </summary>
        public const string HMIRuntimeChildWindow = "HMIRuntimeChildWindow";

        /// <summary>
        /// 关于窗体
        /// </summary>
        public const string AboutWindow = "AboutWindow";

        /// <summary>
        /// 数据库管理窗体
        /// </summary>
        public const string DBManagerWindow = "DBManagerWindow";

        /// <summary>
        /// 数据管理强制保存统计时间间隔设置窗体
        /// </summary>
        public const string DBStatisticTableSettingWindow = "DBStatisticTableSettingWindow";

        /// <summary>
        /// 变量窗体
        /// </summary>
        public const string VariableWindow = "VariableWindow";

        /// <summary>
        /// 配方窗体
        /// </summary>
        public const string RecipeWindow = "RecipeWindow";

        /// <summary>
        /// 设备管理窗体
        /// </summary>
        public const string DeviceManagerWindow = "DeviceManagerWindow";

        /// <summary>
        /// 设备操作窗体
        /// </summary>
        public const string DeviceOperationWindow = "DeviceOperationWindow";

        /// <summary>
        /// 报警管理窗体
        /// </summary>
        public const string AlertMessagesWindow = "AlertMessagesWindow";

        /// <summary>
        /// 原子工具设置窗口
        /// </summary>
        public const string AtomSettingWindow = "AtomSettingWindow";

        /// <summary>
        /// 颜色选择配置窗口
        /// </summary>
        public const string ColorPickerSettingWindow = "ColorPickerSettingWindow";

        /// <summary>
        /// 相机图像调整窗口
        /// </summary>
        public const string AdjustImageWindow = "AdjustImageWindowWindow";

        /// <summary>
        /// 子窗口图像管理窗口
        /// </summary>
        public const string MPAImageManagerWindow = "MPAImageManagerWindow";

        /// <summary>
        /// 算法原子训练窗口
        /// </summary>
        public const string PMAlignTrainSettingWindow = "PMAlignTrainSettingWindow";
    }
}
