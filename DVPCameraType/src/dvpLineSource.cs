using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    ///输出信号来源
    /// </summary>
    public enum dvpLineSource
    {
        /// <summary>
        /// 用户控制电平
        /// </summary>
        [Description("用户控制电平")]
        OUTPUT_SOURCE_NORMAL = 0,
        /// <summary>
        /// 闪光灯信号
        /// </summary>
        [Description("闪光灯信号")]
        OUTPUT_SOURCE_STROBE = 1,
        /// <summary>
        /// PWM信号
        /// </summary>
        [Description("PWM信号")]
        OUTPUT_SOURCE_PWM,
        /// <summary>
        /// PULSE信号
        /// </summary>
        [Description("PULSE信号")]
        OUTPUT_SOURCE_PULSE = 0x10,
    }
}
