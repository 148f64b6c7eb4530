/*
 * Calls into the native ImageConvertmd.dll to convert image data between pixel formats. The
 * structs are declared sequential with Pack = 1 so their fields reach native code in the declared
 * order, without padding. An ImageConvert instance opens one native handle in Prepare, uses it in
 * Convert and closes it in Dispose. FillImageStride and FillImagePointers work without the handle,
 * filling caller-owned arrays with row strides, data pointers and a buffer length for a format.
 * Each wrapper catches exceptions, reports them through Catcher.Show and returns false.
 */
using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// Passed by reference to IMGCNV_open; the field order width, height, source format,
    /// destination format is the layout native code receives.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IMGCNV_SOpenParam
    {
        private Int32 nWidth;
        private Int32 nHeight;
        private IMGCNV_EPixelFormat srcFormat;
        private IMGCNV_EPixelFormat dstFormat;

        public IMGCNV_SOpenParam(int width, int height, IMGCNV_EPixelFormat srcFmt, IMGCNV_EPixelFormat dstFmt)
        {
            nWidth = width;
            nHeight = height;
            srcFormat = srcFmt;
            dstFormat = dstFmt;
        }
    }

    /// <summary>
    /// Embeds four data pointers and four stride values inline, as SizeConst = 4 declares.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ImgConvertInputParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private IntPtr[] pData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private Int32[] stride;

        /// <summary>
        /// Copies the caller's arrays so later changes to them do not alter this struct; each is
        /// expected to hold four entries to match SizeConst.
        /// </summary>
        public ImgConvertInputParam([In][MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] IntPtr[] data, Int32[] ide)
        {
            pData = data.Clone() as IntPtr[];
            stride = ide.Clone() as Int32[];
        }
    }

    /// <summary>
    /// Same layout as the input struct, used for the destination side of IMGCNV_convert.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ImgConvertOutputParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private IntPtr[] pData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private Int32[] stride;

        public ImgConvertOutputParam([In][MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] IntPtr[] data, Int32[] ide)
        {
            pData = data.Clone() as IntPtr[];
            stride = ide.Clone() as Int32[];
        }
    }

    internal class ImageConvert
    {
        /// <summary>
        /// Set only by a successful Prepare; Prepare and Dispose both check it.
        /// </summary>
        private bool m_isReady = false;

        [DllImport("ImageConvertmd.dll")]
        private static extern IMGCNV_ERR IMGCNV_open(ref IMGCNV_SOpenParam pOpenParam, out IntPtr pHandle);

        [DllImport("ImageConvertmd.dll")]
        private static extern IMGCNV_ERR IMGCNV_convert(IntPtr hHandle, ref ImgConvertInputParam pParamIn, ref ImgConvertOutputParam pPapramOut);

        [DllImport("ImageConvertmd.dll")]
        private static extern IMGCNV_ERR IMGCNV_close(IntPtr hHandle);

        /// <summary>
        /// Writes into the caller's stride array, which therefore needs room for four entries.
        /// </summary>
        [DllImport("ImageConvertmd.dll")]
        private static extern IMGCNV_ERR IMGCNV_fillImageStride(IMGCNV_EPixelFormat pixFmt, int width, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]Int32[] stride);

        [DllImport("ImageConvertmd.dll")]
        private static extern IMGCNV_ERR IMGCNV_fillImagePointers(IMGCNV_EPixelFormat pixFmt, int height, IntPtr ptr,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]Int32[] stride,
            out int pBufferLen,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]IntPtr[] data);

        /// <summary>
        /// 获取图像转换准备就绪状态 
        /// Gets convert ready state of image
        /// </summary>
        public bool IsReady
        {
            get
            {
                return m_isReady;
            }
        }

        /// <summary>
        /// 准备图像转换 
        /// Prepare image converting
        /// </summary>
        /// <param name="width">原始图像宽度 Frame Width</param>
        /// <param name="height">原始图像高度 Frame Height</param>
        /// <param name="srcFmt">原始图像格式 Src pixel formate</param>
        /// <param name="dstFmt">转换图像格式 Destination pixel formate</param>
        public bool Prepare(int width, int height, IMGCNV_EPixelFormat srcFmt, IMGCNV_EPixelFormat dstFmt)
        {
            bool isSuccess = false;
            try
            {
                // Once ready, a later Prepare skips opening and returns false, so IsReady rather
                // than the return value tells whether a handle exists.
                if (!m_isReady)
                {
                    IMGCNV_SOpenParam openParam = new IMGCNV_SOpenParam(width, height, srcFmt, dstFmt);
                    // The native call writes the new handle straight into m_handle.
                    isSuccess = (IMGCNV_open(ref openParam, out m_handle) == IMGCNV_ERR.GCNV_SUCCESS);

                    m_isReady = isSuccess;
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }

            return isSuccess;
        }
        /// <summary>
        /// Returns true only when the native result is GCNV_SUCCESS; on failure the contents of
        /// stride are whatever native code left.
        /// </summary>
        public bool FillImageStride(IMGCNV_EPixelFormat pixFmt, int width, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]Int32[] stride)
        {
            bool isSuccess = false;
            try
            {
                isSuccess = (IMGCNV_fillImageStride(pixFmt, width, stride) == IMGCNV_ERR.GCNV_SUCCESS);
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }

            return isSuccess;
        }
        public bool FillImagePointers(IMGCNV_EPixelFormat pixFmt, int height, IntPtr ptr,
                                        [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]Int32[] stride,
                                        out int bufLen,
                                        [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 4)]IntPtr[] data)
        {
            bool isSuccess = false;
            // Set first so the out value is defined even when the native call throws.
            bufLen = 0;
            try
            {
                isSuccess = (IMGCNV_fillImagePointers(pixFmt, height, ptr, stride, out bufLen, data) == IMGCNV_ERR.GCNV_SUCCESS);
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// 开始图像转换
        /// Converts image
        /// </summary>
        /// <param name="pSrc">原始图像数据指针 Src buffer pointer</param>
        /// <param name="srcStride">原始图像结构信息 Src buffer structure information</param>
        /// <param name="pDst">转换后图像数据 Buffer pointer after converting</param>
        /// <param name="dstStride">转换后图像结构信息 Structure information after converting</param>
        public bool Convert(IntPtr[] pSrc, [In][MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] int[] srcStride, IntPtr[] pDst, [In][MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] int[] dstStride)
        {
            // Prepare must have succeeded first; otherwise m_handle is still IntPtr.Zero when
            // passed to IMGCNV_convert.
            bool isSuccess = false;
            try
            {
                // Both arrays are cloned into structs, so pSrc and srcStride are not modified by
                // the call.
                ImgConvertInputParam inputParam = new ImgConvertInputParam(pSrc, srcStride);
                ImgConvertOutputParam outputParam = new ImgConvertOutputParam(pDst, dstStride);
                isSuccess = (IMGCNV_convert(m_handle, ref inputParam, ref outputParam) == IMGCNV_ERR.GCNV_SUCCESS);
            }
            catch (Exception ex)
            {
                Catcher.Show(ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// 释放资源 
        /// Release resource
        /// </summary>
        public void Dispose()
        {
            // Closes the handle only if Prepare succeeded; m_handle is then reset to IntPtr.Zero.
            if (m_isReady)
            {
                IMGCNV_close(m_handle);
                m_handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 图像转换句柄 
        /// image converting handle
        /// </summary>
        private IntPtr m_handle = IntPtr.Zero;
    }
}
