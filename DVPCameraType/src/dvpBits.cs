using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 图像比特数
    /// </summary>
    public enum dvpBits
    {
        /// <summary>
        /// 8比特数据
        /// </summary>
        [Description("8比特数据")]
        BITS_8 = 0,
        /// <summary>
        /// 10比特数据
        /// </summary>
        [Description("10比特数据")]
        BITS_10 = 1,
        /// <summary>
        /// 12比特数据
        /// </summary>
        [Description("12比特数据")]
        BITS_12 = 2,
        /// <summary>
        /// 14比特数据
        /// </summary>
        [Description("14比特数据")]
        BITS_14 = 3,
        /// <summary>
        /// 16比特数据
        /// </summary>
        [Description("16比特数据")]
        BITS_16 = 4,
    }
}
