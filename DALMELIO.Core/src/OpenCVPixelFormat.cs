/*
 * Lists pixel layouts for OpenCV image data: 8-bit grey, 24-bit color and 32-bit color.
 */
namespace DALMELIO.Core
{
	public enum OpenCVPixelFormat
    {
        Grey8BP = 0,
        Color24BP = 1,
        Color32BP = 2
    }
}
