using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 自动曝光操作方式
    /// </summary>
    public enum dvpAeOperation
    {
        /// <summary>
        /// 功能关闭
        /// </summary>
        [Description("功能关闭")]
        AE_OP_OFF = 0,
        /// <summary>
        /// 进行一次
        /// </summary>
        [Description("进行一次")]
        AE_OP_ONCE = 1,
        /// <summary>
        /// 连续操作
        /// </summary>
        [Description("连续操作")]
        AE_OP_CONTINUOUS = 2,
    }
}
