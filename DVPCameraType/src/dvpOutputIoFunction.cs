using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    ///输出信号来源
    /// </summary>
    public enum dvpOutputIoFunction
    {
        /// <summary>
        /// 普通输出
        /// </summary>
        [Description("普通输出")]
        OUTPUT_FUNCTION_NORMAL = 0,
        /// <summary>
        /// 闪光灯输出
        /// </summary>
        [Description("闪光灯输出")]
        OUTPUT_FUNCTION_STROBE = 1
    }
}
