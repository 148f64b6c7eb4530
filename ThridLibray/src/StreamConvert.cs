using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// Converts grabbed frames with the native image converter (ImageConvert).
    /// </summary>
    internal class StreamConvert
    {
        /// <summary>
        /// Converts one frame to planar YUV 4:2:0. On success pYuv is an HGlobal block of bufLen
        /// bytes that the caller frees with Marshal.FreeHGlobal. A pixel format the converter does
        /// not take returns false.
        /// </summary>
        public bool ConvertToYUV420(IntPtr pSrc, int width, int height, GvspPixelFormatType pixel, out IntPtr pYuv, out int bufLen)
        {
            pYuv = IntPtr.Zero;
            bufLen = 0;
            IMGCNV_EPixelFormat srcFmt = ToConvertFormat(pixel);
            if (pSrc == IntPtr.Zero || srcFmt == IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_NONE)
            {
                return false;
            }

            IMGCNV_EPixelFormat dstFmt = IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_YUV420P;
            ImageConvert cvt = new ImageConvert();
            int[] srcStride = new int[4];
            int[] dstStride = new int[4];
            IntPtr[] srcPlanes = new IntPtr[4];
            IntPtr[] dstPlanes = new IntPtr[4];
            int srcLen;
            int dstLen = 0;
            IntPtr pDst = IntPtr.Zero;
            // The plane layout is first asked for without a buffer, to learn the size to allocate.
            bool ok = cvt.Prepare(width, height, srcFmt, dstFmt)
                && cvt.FillImageStride(srcFmt, width, srcStride)
                && cvt.FillImagePointers(srcFmt, height, pSrc, srcStride, out srcLen, srcPlanes)
                && cvt.FillImageStride(dstFmt, width, dstStride)
                && cvt.FillImagePointers(dstFmt, height, IntPtr.Zero, dstStride, out dstLen, dstPlanes)
                && dstLen > 0;
            if (ok)
            {
                pDst = Marshal.AllocHGlobal(dstLen);
                ok = cvt.FillImagePointers(dstFmt, height, pDst, dstStride, out dstLen, dstPlanes)
                    && cvt.Convert(srcPlanes, srcStride, dstPlanes, dstStride);
            }
            cvt.Dispose();

            if (!ok)
            {
                if (pDst != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDst);
                }
                return false;
            }
            pYuv = pDst;
            bufLen = dstLen;
            return true;
        }

        private static IMGCNV_EPixelFormat ToConvertFormat(GvspPixelFormatType pixel)
        {
            switch (pixel)
            {
                case GvspPixelFormatType.gvspPixelMono8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_MONO8;
                case GvspPixelFormatType.gvspPixelMono10: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_MONO10;
                case GvspPixelFormatType.gvspPixelMono10Packed: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_MONO10_PACKED;
                case GvspPixelFormatType.gvspPixelMono12: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_MONO12;
                case GvspPixelFormatType.gvspPixelMono12Packed: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_MONO12_PACKED;
                case GvspPixelFormatType.gvspPixelBayRG8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_BAYER_RGGB8;
                case GvspPixelFormatType.gvspPixelBayGR8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_BAYER_GRBG8;
                case GvspPixelFormatType.gvspPixelBayBG8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_BAYER_BGGR8;
                case GvspPixelFormatType.gvspPixelBayGB8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_BAYER_GBRG8;
                case GvspPixelFormatType.gvspPixelRGB8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_RGB8;
                case GvspPixelFormatType.gvspPixelBGR8: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_BGR8;
                case GvspPixelFormatType.gvspPixelYUV411_8_UYYVYY: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_UYYVYY411;
                case GvspPixelFormatType.gvspPixelYUV422_8_UYVY: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_UYVY422;
                case GvspPixelFormatType.gvspPixelYUV8_UYV: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_UYV444;
                default: return IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_NONE;
            }
        }
    }
}
