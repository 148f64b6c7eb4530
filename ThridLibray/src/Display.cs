/*
 * Turns raw camera pixel buffers into Windows bitmap or DIB images with native encoders from
 * CLIDelegate.dll, and draws them on a window. Each conversion picks a bit depth, asks the native
 * side for the encoded size, allocates an ImageBuffer of that size and encodes only if the
 * allocation is valid. Pain hands a valid buffer and a nonzero window handle to the native
 * renderer.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace ThridLibray
{
    class Display : IDisplay
    {
        /// <summary>
        /// The *EncodeLength functions are called before the matching Encode function so the output
        /// buffer can be sized first.
        /// </summary>
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int HR_BmpEncodeLength(int width, int height, int depth);
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void HR_EncodeRawToBmp(IntPtr pRaw, int nRaw,
                                                    GvspPixelFormatType format, int width, int height, int depth,
                                                    IntPtr pBmp, int nBmp);
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int HR_DIBEncodeLength(int width, int height, int depth);
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void HR_EncodeRawToDIB(IntPtr pRaw, int nRaw,
                                                    GvspPixelFormatType format, int width, int height, int depth,
                                                    IntPtr pBmp, int nBmp);
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void HR_BmpRender(IntPtr pBmp, int nBmp, IntPtr pWnd);

        /// <summary>
        /// 用指定的raw图像数据创建ImageBuffer对象, 该对象的图像数据是Windows GDI支持的格式
        /// </summary>
        /// <param name="pRaw">pixel buffer</param>
        /// <param name="nRaw">size of pixel buffer </param>
        /// <param name="width">渲染图像的宽度</param>
        /// <param name="height">渲染图像的高度</param>
        /// <param name="pt">PixelFormat</param>
        /// <returns></returns>
        public virtual ImageBuffer ToBmp(IntPtr pRaw, int nRaw, int width, int height, GvspPixelFormatType pt)
        {
            ImageBuffer oRet = new ImageBuffer();
            // Color formats, as ImageBox.IsColor decides, are encoded at 24 bits per pixel and all
            // other formats at 8.
            Int32 depth = ImageBox.IsColor(pt) ? 24 : 8;
            Int32 fulllength = HR_BmpEncodeLength(width, height, depth);
            oRet.PrepareBuffer(fulllength);
            // If PrepareBuffer did not produce a valid buffer, the ImageBuffer is returned without
            // encoding, so callers should check Valid.
            if (oRet.Valid)
            {
                HR_EncodeRawToBmp(pRaw, nRaw,
                    pt, width, height, depth,
                    oRet.Buffer, oRet.Size);
            }

            return oRet;
        }

        /// <summary>
        /// Same steps as ToBmp, but with the DIB length and encode functions.
        /// </summary>
        public virtual ImageBuffer ToDIB(IntPtr pRaw, int nRaw, int width, int height, GvspPixelFormatType pt)
        {
            ImageBuffer oRet = new ImageBuffer();
            Int32 depth = ImageBox.IsColor(pt) ? 24 : 8;
            Int32 fulllength = HR_DIBEncodeLength(width, height, depth);
            oRet.PrepareBuffer(fulllength);
            if (oRet.Valid)
            {
                HR_EncodeRawToDIB(pRaw, nRaw,
                    pt, width, height, depth,
                    oRet.Buffer, oRet.Size);
            }

            return oRet;
        }

        public virtual void Pain(ImageBuffer buffer, IntPtr pWnd)
        {
            // An invalid buffer or a zero window handle makes the call do nothing, with no error
            // reported.
            if (buffer.Valid && (pWnd != IntPtr.Zero))
            {
                HR_BmpRender(buffer.Buffer, buffer.Size, pWnd);
                return;
            }
        }
    }
}
