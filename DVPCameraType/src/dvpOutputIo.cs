/*
 * Names sixteen output IO pins by number, each with a Chinese display description.
 */
using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 输出IO
    /// </summary>
    public enum dvpOutputIo
    {
        /// <summary>
        /// Only OUTPUT_IO_1 has an explicit value, 1, and each later member adds one, so
        /// OUTPUT_IO_16 is 16. Inserting or reordering members shifts those values. Unlike
        /// dvpInputIo, no high bit is set.
        /// </summary>
        [Description("输出1")]
        OUTPUT_IO_1 = 1,
        [Description("输出2")]
        OUTPUT_IO_2,
        [Description("输出3")]
        OUTPUT_IO_3,
        [Description("输出4")]
        OUTPUT_IO_4,
        [Description("输出5")]
        OUTPUT_IO_5,
        [Description("输出6")]
        OUTPUT_IO_6,
        [Description("输出7")]
        OUTPUT_IO_7,
        [Description("输出8")]
        OUTPUT_IO_8,
        [Description("输出9")]
        OUTPUT_IO_9,
        [Description("输出10")]
        OUTPUT_IO_10,
        [Description("输出11")]
        OUTPUT_IO_11,
        [Description("输出12")]
        OUTPUT_IO_12,
        [Description("输出13")]
        OUTPUT_IO_13,
        [Description("输出14")]
        OUTPUT_IO_14,
        [Description("输出15")]
        OUTPUT_IO_15,
        [Description("输出16")]
        OUTPUT_IO_16,
    }
}
