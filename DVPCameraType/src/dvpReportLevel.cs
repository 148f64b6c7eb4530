using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 报告级别
    /// </summary>
    public enum dvpReportLevel
    {
        /// <summary>
        /// 信息或提示
        /// </summary>
        [Description("信息或提示")]
        LEVEL_INFO = 0x10,
        /// <summary>
        /// 问题或故障
        /// </summary>
        [Description("问题或故障")]
        LEVEL_PROBLEM = 0x40,
    }
}
