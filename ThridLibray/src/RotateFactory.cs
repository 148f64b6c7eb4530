/*
 * Wraps native image rotation and flipping routines from two unmanaged libraries behind static
 * helpers. The HR_ entry points rotate by any angle in three forms: raw to raw, raw to DIB and DIB
 * to DIB. Each form has a length query that callers run first, to size the destination buffer they
 * allocate and pass in. The byte[] overloads copy the managed array into unmanaged memory, forward
 * to the pointer overload, free that memory, and route exceptions to Catcher.Show. RotateImage and
 * FlipImage use the IMGCNV_ entry points for fixed 90/180/270-degree turns and flips of Mono8,
 * BGR8 or RGB8 data, returning success as a bool and the result's size and dimensions through out
 * parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ThridLibray
{
    /// <summary>
    /// 旋转图像功能类
    /// </summary>
    public class RotateFactory
    {
        /// <summary>
        /// Each *Len import here pairs with the transform declared after it: the length call gives
        /// the size to allocate, and the transform then writes into that caller-supplied buffer.
        /// </summary>
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_RotateRawToRawLen(int nWidth, int nHeight, float angle, ref int newWidth, ref int newHeight);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_RotationRawToRaw(IntPtr pRaw, int nWidth, int nHeight, float angle, IntPtr pImage);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_RotateRawToDIBLen(int nWidth, int nHeight, int depth, float angle);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_RotateRawToDIB(IntPtr pRaw, int nWidth, int nHeight, int depth, float angle, IntPtr pDIB);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int HR_RotateDIBToDIBLen(IntPtr pDIB, int nDIB, float angle);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void HR_RotateDIBToDIB(IntPtr pSrcDIB, int nSrcDIB, float angle, IntPtr pDstDIB);

        //左右翻转
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_FlipToVertical(IntPtr pSrcData, ref BmpFactory.IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize);

        //上下翻转
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_FlipToHorizontal(IntPtr pSrcData, ref BmpFactory.IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize);

        //旋转90度
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_RotationToAngle90(IntPtr pSrcData, ref BmpFactory.IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize);

        //旋转180度
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_RotationToAngle180(IntPtr pSrcData, ref BmpFactory.IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize);

        //旋转270度
        [DllImport("ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int IMGCNV_RotationToAngle270(IntPtr pSrcData, ref BmpFactory.IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize);

        /// <summary>
        /// 获取旋转后图像数据的大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static int RawToRawLen(int width, int height, float angle)
        {
            // Both start at zero because C# requires ref arguments to be definitely assigned
            // before the call.
            int newWidth = 0, newHeight = 0;
            HR_RotateRawToRawLen(width, height, angle, ref newWidth, ref newHeight);
            // The product is a pixel count with no bytes-per-pixel factor; if the native call
            // reports 300 by 200, this returns 60000.
            return (newWidth * newHeight);
        }
        /// <summary>
        /// 获取旋转后图像数据的宽高
        /// </summary>
        public static void RawToRawLen(int width, int height, float angle, ref int newWidt, ref int newHeight)
        {
            // Unlike the overload above, this passes the caller's variables straight through, so
            // the rotated width and height come back separately rather than as a product.
            HR_RotateRawToRawLen(width, height, angle, ref newWidt, ref newHeight);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="pRaw">源图像指针</param>
        /// <param name="width">源图像数据宽</param>
        /// <param name="height">源图像数据高</param>
        /// <param name="angle">旋转的角度</param>
        /// <param name="pDst">旋转好图像保存缓存</param>
        public static void RawToRaw(IntPtr pRaw, int width, int height, float angle, IntPtr pDst)
        {
            // pDst must already be large enough for the rotated image; size it with RawToRawLen
            // using the same width, height and angle.
            HR_RotationRawToRaw(pRaw, width, height, angle, pDst);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="raw">源图像数组</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="angle"></param>
        /// <param name="pDst"></param>
        public static void RawToRaw(byte[] raw, int width, int height, float angle, IntPtr pDst)
        {
            try
            {
                // The array is copied into unmanaged memory because the native routine takes a
                // pointer, not a managed array; the block is released right after the rotation
                // returns.
                IntPtr pRaw = Marshal.AllocHGlobal(raw.Length);
                if (pRaw != IntPtr.Zero)
                {
                    Marshal.Copy(raw, 0, pRaw, raw.Length);
                    RawToRaw(pRaw, width, height, angle, pDst);
                    Marshal.FreeHGlobal(pRaw);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including the NullReferenceException from a null raw array, go to
                // Catcher.Show instead of reaching the caller, so the caller gets no failure
                // signal from this overload.
                Catcher.Show(ex);
            }
        }
        /// <summary>
        /// 获取旋转后图像数据的大小
        /// </summary>
        /// <param name="width">图像数据宽</param>
        /// <param name="height">图像数据高</param>
        /// <param name="color">是否是彩色图像</param>
        /// <param name="angle">旋转的角度</param>
        /// <returns></returns>
        public static int RawToDIBLen(int width, int height, Boolean color, float angle)
        {
            // Depth is 24 bits for color and 8 for gray; for example, color true with a 640x480
            // image asks the native side for the length of a 24-bit DIB of that size.
            return HR_RotateRawToDIBLen(width, height, color ? 24 : 8, angle);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="pRaw">源图像数据缓存</param>
        /// <param name="width">图像数据宽</param>
        /// <param name="height">图像数据高</param>
        /// <param name="color">是否是彩色图像</param>
        /// <param name="angle">旋转的角度</param>
        /// <param name="pDIB">旋转好的图像保存缓存</param>
        public static void RawToDIB(IntPtr pRaw, int width, int height, Boolean color, float angle, IntPtr pDIB)
        {
            // This uses the same color-to-depth mapping as RawToDIBLen, so both calls need the
            // same color flag for the queried length to match the data written to pDIB.
            HR_RotateRawToDIB(pRaw, width, height, color ? 24 : 8, angle, pDIB);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="raw">源图像数据缓存</param>
        /// <param name="width">图像数据宽</param>
        /// <param name="height">图像数据高</param>
        /// <param name="color">是否是彩色图像</param>
        /// <param name="angle">旋转的角度</param>
        /// <param name="pDIB">旋转好的图像保存缓存</param>
        public static void RawToDIB(byte[] raw, int width, int height, Boolean color, float angle, IntPtr pDIB)
        {
            try
            {
                // Same copy, forward and free sequence as the raw-to-raw array overload.
                IntPtr pRaw = Marshal.AllocHGlobal(raw.Length);
                if (pRaw != IntPtr.Zero)
                {
                    Marshal.Copy(raw, 0, pRaw, raw.Length);
                    RawToDIB(pRaw, width, height, color, angle, pDIB);
                    Marshal.FreeHGlobal(pRaw);
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }
        }
        /// <summary>
        /// 获取旋转图像后缓存的大小
        /// </summary>
        /// <param name="pDIB">源图像缓存</param>
        /// <param name="nDIB">源图像数据大小</param>
        /// <param name="angle">旋转的角度</param>
        /// <returns></returns>
        public static int DIBToDIBLen(IntPtr pDIB, int nDIB, float angle)
        {
            // Unlike the raw variants, this length query reads the source DIB itself, not only its
            // dimensions, so pDIB must point at nDIB valid bytes.
            return HR_RotateDIBToDIBLen(pDIB, nDIB, angle);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="pSrcDIB">源图像数据缓存</param>
        /// <param name="nSrcDIB">图像数据大小</param>
        /// <param name="angle">旋转的角度</param>
        /// <param name="pDstDIB">旋转好的图像保存缓存</param>
        public static void DIBToDIB(IntPtr pSrcDIB, int nSrcDIB, float angle, IntPtr pDstDIB)
        {
            HR_RotateDIBToDIB(pSrcDIB, nSrcDIB, angle, pDstDIB);
        }
        /// <summary>
        /// 旋转图像
        /// </summary>
        /// <param name="src">图像数据缓存</param>
        /// <param name="angle">旋转的角度</param>
        /// <param name="pDstDIB">旋转好的图像保存缓存</param>
        public static void DIBToDIB(byte[] src, float angle, IntPtr pDstDIB)
        {
            try
            {
                IntPtr pSrcDIB = Marshal.AllocHGlobal(src.Length);
                if (pSrcDIB != IntPtr.Zero)
                {
                    Marshal.Copy(src, 0, pSrcDIB, src.Length);
                    // The size passed to the native routine is the full array length, so every
                    // byte of src is treated as part of the source DIB.
                    DIBToDIB(pSrcDIB, src.Length, angle, pDstDIB);
                    Marshal.FreeHGlobal(pSrcDIB);
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }
        }
        /// <summary>
        /// Image Rotation
        /// </summary>
        /// <param name="srcPixel"></param>
        /// <param name="rotationAngle"></param>
        /// <param name="pSrcData"></param>
        /// <param name="srcRaw_Height"></param>
        /// <param name="srcRaw_Width"></param>
        /// <param name="pDstData"></param>
        /// <param name="dstWidth"></param>
        /// <param name="dstHeight"></param>
        /// <param name="dstImageSize"></param>
        /// <returns></returns>
        public static bool RotateImage(GvspPixelFormatType srcPixel, ImageRotateEnum rotationAngle, IntPtr pSrcData, Int32 srcRaw_Height, Int32 srcRaw_Width, IntPtr pDstData, out Int32 dstWidth, out Int32 dstHeight, out Int32 dstImageSize)
        {
            // Outputs are zeroed first so every return path, including the early failures below,
            // leaves them defined.
            dstWidth = 0;
            dstHeight = 0;
            dstImageSize = 0;
            // retVal stays false unless one of the native calls below returns 0.
            Boolean retVal = false;

            // When Catcher.bThrowExcption is set, a null pointer raises MyException; otherwise the
            // method just returns false with zeroed outputs.
            if (pSrcData == IntPtr.Zero || pDstData == IntPtr.Zero)
            {
                if (Catcher.bThrowExcption) { throw new MyException("pSrcData or pDstData is Null"); }
                return retVal;
            }
            // Only these three pixel formats are handled; any other format returns false with
            // outputs zero, or throws when bThrowExcption is set.
            if (srcPixel == GvspPixelFormatType.gvspPixelMono8 || srcPixel == GvspPixelFormatType.gvspPixelBGR8 || srcPixel == GvspPixelFormatType.gvspPixelRGB8)
            {
                // Mono8 is sized as gray and both 24-bit formats as color; the same value fills
                // ndataSize and serves as the in/out destination size for the native call.
                if (srcPixel == GvspPixelFormatType.gvspPixelMono8) { dstImageSize = (Int32)RGBFactory.EncodeLen(srcRaw_Width, srcRaw_Height, false); }
                else { dstImageSize = (Int32)RGBFactory.EncodeLen(srcRaw_Width, srcRaw_Height, true); }

                BmpFactory.IMGCNV_SOpenParam_Ex openParam = new BmpFactory.IMGCNV_SOpenParam_Ex();
                // srcRaw_Height comes before srcRaw_Width in the signature, so callers must pass
                // them in that order even though openParam is filled width first.
                openParam.nWidth = srcRaw_Width;
                openParam.nHeight = srcRaw_Height;
                // Padding is zero, so rows are taken as tightly packed; the pixel format enum
                // value is passed through unchanged as uint.
                openParam.nPaddingX = 0;
                openParam.nPaddingY = 0;
                openParam.npixelFormat = (uint)srcPixel;
                openParam.ndataSize = dstImageSize;
                // Any angle other than 90, 180 or 270 skips every native call and returns false,
                // with dstImageSize already set but dstWidth and dstHeight still zero.
                if (rotationAngle == ImageRotateEnum.rotation90Degrees)
                {
                    // A native return of 0 means success; openParam is passed by ref, so the
                    // output dimensions are read back from it rather than copied from the inputs.
                    retVal = IMGCNV_RotationToAngle90(pSrcData, ref openParam, pDstData, ref dstImageSize) == 0 ? true : false;
                    dstWidth = (Int32)openParam.nWidth;
                    dstHeight = (Int32)openParam.nHeight;
                }
                else if (rotationAngle == ImageRotateEnum.rotation180Degrees)
                {
                    retVal = IMGCNV_RotationToAngle180(pSrcData, ref openParam, pDstData, ref dstImageSize) == 0 ? true : false;
                    dstWidth = (Int32)openParam.nWidth;
                    dstHeight = (Int32)openParam.nHeight;
                }
                else if (rotationAngle == ImageRotateEnum.rotation270Degrees)
                {
                    retVal = IMGCNV_RotationToAngle270(pSrcData, ref openParam, pDstData, ref dstImageSize) == 0 ? true : false;
                    dstWidth = (Int32)openParam.nWidth;
                    dstHeight = (Int32)openParam.nHeight;
                }
            }
            else
            {
                if (Catcher.bThrowExcption) { throw new MyException("srcPixel only can be Mono8 or BGR24 or RGB24"); }
            }
            return retVal;
        }
        /// <summary>
        /// Image Flip
        /// </summary>
        /// <param name="srcPixel"></param>
        /// <param name="flip"></param>
        /// <param name="pSrcData"></param>
        /// <param name="srcRaw_Height"></param>
        /// <param name="srcRaw_Width"></param>
        /// <param name="pDstData"></param>
        /// <param name="dstWidth"></param>
        /// <param name="dstHeight"></param>
        /// <param name="dstImageSize"></param>
        /// <returns></returns>
        public static bool FlipImage(GvspPixelFormatType srcPixel, ImageFlipEnum flip, IntPtr pSrcData, Int32 srcRaw_Height, Int32 srcRaw_Width, IntPtr pDstData, out Int32 dstWidth, out Int32 dstHeight, out Int32 dstImageSize)
        {
            // Mirrors RotateImage: same null-pointer check, pixel-format restriction, sizing and
            // parameter block, differing only in which flip routine is called.
            dstWidth = 0;
            dstHeight = 0;
            dstImageSize = 0;
            Boolean retVal = false;

            if (pSrcData == IntPtr.Zero || pDstData == IntPtr.Zero)
            {
                if (Catcher.bThrowExcption) { throw new MyException("pSrcData or pDstData is Null"); }
                return retVal;
            }
            if (srcPixel == GvspPixelFormatType.gvspPixelMono8 || srcPixel == GvspPixelFormatType.gvspPixelBGR8 || srcPixel == GvspPixelFormatType.gvspPixelRGB8)
            {
                if (srcPixel == GvspPixelFormatType.gvspPixelMono8) { dstImageSize = (Int32)RGBFactory.EncodeLen(srcRaw_Width, srcRaw_Height, false); }
                else { dstImageSize = (Int32)RGBFactory.EncodeLen(srcRaw_Width, srcRaw_Height, true); }

                BmpFactory.IMGCNV_SOpenParam_Ex openParam = new BmpFactory.IMGCNV_SOpenParam_Ex();
                openParam.nWidth = srcRaw_Width;
                openParam.nHeight = srcRaw_Height;
                openParam.nPaddingX = 0;
                openParam.nPaddingY = 0;
                openParam.npixelFormat = (uint)srcPixel;
                openParam.ndataSize = dstImageSize;
                // Any value other than flipToVertical falls through to the horizontal flip, so an
                // unexpected enum value still flips the image.
                if (flip == ImageFlipEnum.flipToVertical)
                {
                    // Zero from the native call is success; width and height are read back from
                    // openParam, as in RotateImage.
                    retVal = IMGCNV_FlipToVertical(pSrcData, ref openParam, pDstData, ref dstImageSize) == 0 ? true : false;
                    dstWidth = (Int32)openParam.nWidth;
                    dstHeight = (Int32)openParam.nHeight;
                }
                else
                {
                    retVal = IMGCNV_FlipToHorizontal(pSrcData, ref openParam, pDstData, ref dstImageSize) == 0 ? true : false;
                    dstWidth = (Int32)openParam.nWidth;
                    dstHeight = (Int32)openParam.nHeight;
                }
            }
            else
            {
                // An unsupported format returns false with zeroed outputs unless bThrowExcption
                // makes it throw.
                if (Catcher.bThrowExcption) { throw new MyException("srcPixel only can be Mono8 or BGR24 or RGB24"); }
            }
            return retVal;
        }
    }
}
