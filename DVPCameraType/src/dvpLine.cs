using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 引脚编号
    /// </summary>
    public enum dvpLine
    {
        /// <summary>
        /// 引脚1
        /// </summary>
        [Description("引脚1")]
        LINE_1 = 0x00010001,
        /// <summary>
        /// 引脚2
        /// </summary>
        [Description("引脚2")]
        LINE_2 = 0x00010002,
        /// <summary>
        /// 引脚3
        /// </summary>
        [Description("引脚3")]
        LINE_3 = 0x00010003,
        /// <summary>
        /// 引脚4
        /// </summary>
        [Description("引脚4")]
        LINE_4 = 0x00010004,
        /// <summary>
        /// 引脚5
        /// </summary>
        [Description("引脚5")]
        LINE_5 = 0x00010005,
        /// <summary>
        /// 引脚6
        /// </summary>
        [Description("引脚6")]
        LINE_6 = 0x00010006,
        /// <summary>
        /// 引脚7
        /// </summary>
        [Description("引脚7")]
        LINE_7 = 0x00010007,
        /// <summary>
        /// 引脚8
        /// </summary>
        [Description("引脚8")]
        LINE_8 = 0x00010008,
    }
}
