/*
 * Names eight input IO pins; each value sets bit 0x8000 and keeps the input number in the low
 * bits.
 */
using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 输入IO
    /// </summary>
    public enum dvpInputIo
    {
        /// <summary>
        /// INPUT_IO_1 (0x8001) and INPUT_IO_2 (0x8002) have the same numbers as the two
        /// dvpInputIoFunction members.
        /// </summary>
        [Description("输入1")]
        INPUT_IO_1 = 0x00008001,
        [Description("输入2")]
        INPUT_IO_2 = 0x00008002,

        [Description("输入3")]
        INPUT_IO_3 = 0x00008003,

        [Description("输入4")]
        INPUT_IO_4 = 0x00008004,

        [Description("输入5")]
        INPUT_IO_5 = 0x00008005,

        [Description("输入6")]
        INPUT_IO_6 = 0x00008006,

        [Description("输入7")]
        INPUT_IO_7 = 0x00008007,

        [Description("输入8")]
        INPUT_IO_8 = 0x00008008

    }
}
