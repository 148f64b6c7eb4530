/*
 * Sets whether a pin works as a signal input (0) or an output (1).
 */
using System.ComponentModel;

namespace DVPCameraType
{
    public enum dvpLineMode
    {
        /// <summary>
        /// 输入信号引脚
        /// </summary>
        [Description("输入信号引脚")]
        LINE_MODE_INPUT = 0,
        /// <summary>
        /// 输出信号引脚
        /// </summary>
        [Description("输出信号引脚")]
        LINE_MODE_OUTPUT = 1,
    }
}
