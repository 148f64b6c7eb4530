using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 图像格式
    /// </summary>
    public enum dvpImageFormat
    {
        /// <summary>
        /// 黑白图像
        /// </summary>
        [Description("黑白图像")]
        FORMAT_MONO = 0,
        /// <summary>
        /// BGGR原始图像
        /// </summary>
        [Description("BGGR原始图像")]
        FORMAT_BAYER_BG = 1,
        /// <summary>
        /// GBRG原始图像
        /// </summary>
        [Description("GBRG原始图像")]
        FORMAT_BAYER_GB = 2,
        /// <summary>
        /// GRBG原始图像
        /// </summary>
        [Description("GBRG原始图像")]
        FORMAT_BAYER_GR = 3,
        /// <summary>
        /// RGGB原始图像
        /// </summary>
        [Description("RGGB原始图像")]
        FORMAT_BAYER_RG = 4,
        /// <summary>
        /// BGR三通道24比特图像
        /// </summary>
        [Description("RGB三通道24比特图像")]
        FORMAT_BGR24 = 10,
        /// <summary>
        /// BGRA四通道32比特图像
        /// </summary>
        [Description("BGRA四通道32比特图像")]
        FORMAT_BGR32,
        /// <summary>
        /// BGR三通道48比特图像
        /// </summary>
        [Description("BGR三通道48比特图像")]
        FORMAT_BGR48,
        /// <summary>
        /// BGRA四通道64比特图像
        /// </summary>
        [Description("BGRA四通道64比特图像")]
        FORMAT_BGR64,
        /// <summary>
        /// RGB三通道24比特图像
        /// </summary>
        [Description("RGB三通道24比特图像")]
        FORMAT_RGB24,
        /// <summary>
        /// RGBA四通道32比特图像
        /// </summary>
        [Description("RGBA四通道32比特图像")]
        FORMAT_RGB32,
        /// <summary>
        /// FORMAT_RGB48 continues the numbering from FORMAT_BGR24 = 10, so it equals 16; the YUV
        /// group then restarts at 20.
        /// </summary>
        FORMAT_RGB48,
        /// <summary>
        /// YUV411
        /// </summary>
        [Description("YUV411")]
        FORMAT_YUV_411 = 20,
        /// <summary>
        /// YUV422
        /// </summary>
        [Description("YUV422")]
        FORMAT_YUV_422,
        /// <summary>
        /// BGR三通道8比特拆分的图像
        /// </summary>
        [Description("BGR三通道8比特拆分的图像")]
        FORMAT_B8_G8_R8 = 40,

        /// <summary>
        /// BGR三通道16比特拆分的图像
        /// </summary>
        [Description("BGR三通道16比特拆分的图像")]
        FORMAT_B16_G16_R16 = 44
    }
}
