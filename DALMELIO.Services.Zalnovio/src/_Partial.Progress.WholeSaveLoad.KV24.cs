using System.Collections.Concurrent;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// Vps加载与保存时各部分占总进度的比例
    /// </summary>
    public static class ZalnovioProgressPercent
    {
        /// <summary>
        /// 加载账号权限的比例
        /// </summary>
        public const double LOAD_ACCOUNT_AUTHORITY = 1;
        /// <summary>
        /// 加载日志的比例
        /// </summary>
        public const double LOAD_LOG = 1;
        /// <summary>
        /// 加载普通变量的比例
        /// </summary>
        public const double LOAD_VARIABLE = 1;
        /// <summary>
        /// 加载版本的比例
        /// </summary>
        public const double LOAD_RECIPE = 1;
        /// <summary>
        /// 加载系统变量的比例
        /// </summary>
        public const double LOAD_SYSTEM_VARIABLE = 1;
        /// <summary>
        /// 加载设备的比例
        /// </summary>
        public const double LOAD_DEVICE = 28;
        /// <summary>
        /// 加载工序的比例
        /// </summary>
        public const double LOAD_ATOM = 57;
        /// <summary>
        /// 加载人机界面的比例
        /// </summary>
        public const double LOAD_HMI = 3;
        /// <summary>
        /// 加载数据库中间文件的比例
        /// </summary>
        public const double LOAD_DATABASE = 3;
        /// <summary>
        /// 加载编译文件的比例
        /// </summary>
        public const double LOAD_BUILD = 1;
        /// <summary>
        /// 加载MPA文件的比例
        /// </summary>
        public const double LOAD_MPA = 3;

        /// <summary>
        /// 保存账号权限的比例
        /// </summary>
        public const double SAVE_ACCOUNT_AUTHORITY = 1;
        /// <summary>
        /// 保存日志的比例
        /// </summary>
        public const double SAVE_LOG = 1;
        /// <summary>
        /// 保存变量的比例
        /// </summary>
        public const double SAVE_VARIABLE = 1;
        /// <summary>
        /// 保存版本的比例
        /// </summary>
        public const double SAVE_RECIPE = 1;
        /// <summary>
        /// 保存设备的比例
        /// </summary>
        public const double SAVE_DEVICE = 30;
        /// <summary>
        /// 保存工序的比例
        /// </summary>
        public const double SAVE_ATOM = 57;
        /// <summary>
        /// 保存HMI界面
        /// </summary>
        public const double SAVE_HMI = 3;
        /// <summary>
        /// 保存数据中间文件的比例
        /// </summary>
        public const double SAVE_DATABASE = 3;
        /// <summary>
        /// 保存MPA文件的比例
        /// </summary>
        public const double SAVE_MPA = 3;
    }
}
