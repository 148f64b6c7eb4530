using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 自动白平衡操作方式
    /// </summary>
    public enum dvpAwbOperation
    {
        /// <summary>
        /// 功能关闭
        /// </summary>
        [Description("功能关闭")]
        AWB_OP_OFF = 0,
        /// <summary>
        /// 进行一次
        /// </summary>
        [Description("进行一次")]
        AWB_OP_ONCE = 1,
        /// <summary>
        /// 连续操作
        /// </summary>
        [Description("连续操作")]
        AWB_OP_CONTINUOUS = 2,
    }
}
