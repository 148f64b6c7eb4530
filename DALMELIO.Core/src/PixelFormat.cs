/*
 * Defines five pixel formats numbered 0 to 4, plus Undefined at -1. Every other name is an alias
 * of one of these five.
 */
namespace DALMELIO.Core
{
    public enum PixelFormat
    {
        Gray8 = 0,
        Gray16 = 1,
        Range16 = 2,
        RGB24 = 3,
        ARGB32 = 4,

        // Other names callers use for the same formats.
        Undefined = -1,
        Gray = Gray8, Mono = Gray8, Mono8 = Gray8, Format8Gray = Gray8, FORMAT_8GRAY = Gray8, Format8bppIndexed = Gray8,
        Gray16Bit = Gray16, Mono16 = Gray16,
        Range = Range16, Range16Bit = Range16,
        /// <summary>
        /// Channel-order names such as BGR share the value of RGB24 (3), so the value alone cannot
        /// distinguish byte order.
        /// </summary>
        RGB = RGB24, Rgb24 = RGB24, RGB888 = RGB24, BGR = RGB24, BGR8 = RGB24, Bgr8 = RGB24, Format24BGR = RGB24,
        Format24bppRgb = RGB24, Mono24 = RGB24, Color = RGB24,
        RGB32 = ARGB32, BGRA = ARGB32, Bgra8 = ARGB32, RGBA8 = ARGB32, Format32BGR = ARGB32, Format32bppArgb = ARGB32
    }
}
