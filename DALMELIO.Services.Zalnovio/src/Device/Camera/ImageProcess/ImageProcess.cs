/*
 * Binds three Cdecl exports of a native library: one rotates or flips a byte pixel buffer as
 * TransformType selects, and two turn a ushort array into colour or grey bytes.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera.ImageProcess
{
    public enum TransformType
    {
        Rotate90 = 0,
        Rotate180,
        Rotate270,
        FlipHorizontal,
        FlipVertical,
    }
    public static class ImageProcess
    {
        /// <summary>
        /// Input and output are raw pointers, so callers keep both pinned for the call; a 90 or 270
        /// turn swaps width and height, hence the separate dstStride.
        /// </summary>
        [DllImport("ImageProcessLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int ImageRotationFunction(byte* inputData, int width, int height,
                       int stride, int channels, TransformType type,
                       int dstStride, byte* dstData);

        [DllImport("ImageProcessLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void DataToColorImage(
        ushort[] image,
        int width, int height,
        byte top,
        byte* output);

        [DllImport("ImageProcessLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void ToGrey8Image(
        ushort[] image,
        int width, int height, int stride,
        byte* output);
    }
}
