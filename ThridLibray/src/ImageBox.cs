using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    public class ImageBox
    {
        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void HR_BmpRender(IntPtr pBmp, int nBmp, IntPtr pWnd);

        [DllImport("CLIDelegate.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int HR_BmpEncodeLength(int width, int height, int depth);

        [DllImport("CLIDelegate.dll", CallingConvention=CallingConvention.StdCall)]
        private static extern void HR_EncodeRawToBmp(IntPtr pRaw, int nRaw, GvspPixelFormatType format,
                                                            int width, int height, int depth,IntPtr pBmp, int nBmp);

        /// <summary>
        /// 判断图像格式
        /// Make sure whether the image is colorful
        /// </summary>
        /// <param name="pt">图像格式 Pixel formate</param>
        /// <returns>是彩色图 Flag of colorful image</returns>
        public static bool IsColor(GvspPixelFormatType pt)
        {
            // Every format outside this mono list counts as colour, including undefined and Bayer
            // formats.
            bool isColor = !(pt == GvspPixelFormatType.gvspPixelMono1p
                               || pt == GvspPixelFormatType.gvspPixelMono2p
                               || pt == GvspPixelFormatType.gvspPixelMono4p
                               || pt == GvspPixelFormatType.gvspPixelMono8
                               || pt == GvspPixelFormatType.gvspPixelMono8S
                               || pt == GvspPixelFormatType.gvspPixelMono10
                               || pt == GvspPixelFormatType.gvspPixelMono10Packed
                               || pt == GvspPixelFormatType.gvspPixelMono12
                               || pt == GvspPixelFormatType.gvspPixelMono12Packed
                               || pt == GvspPixelFormatType.gvspPixelMono14
                               || pt == GvspPixelFormatType.gvspPixelMono16);

            return isColor;
        }

        /// <summary>
        /// 进行图像渲染
        /// Image rendering
        /// </summary>
        /// <param name="pWnd">窗体 Rendering window</param>
        /// <param name="pPixel">数据指针 Buffer pointer</param>
        /// <param name="nPixel">数据长度 Buffer length</param>
        /// <param name="pt">图像格式 Pixel formate</param>
        /// <param name="nWidth">图像宽 Frame Width</param>
        /// <param name="nHeight">图像高 Frame Height</param>
        public static void RenderPixel(IntPtr pWnd, IntPtr pPixel, int nPixel, GvspPixelFormatType pt, int nWidth, int nHeight)
        {
            try
            {
                bool isColor = IsColor(pt);

                //计算BMP数据流的长度
                //Calculate length of BMP buffer
                int nBmp = HR_BmpEncodeLength(nWidth, nHeight, isColor ? (24) : (8));
                using (ImageBuffer bufBmp = new ImageBuffer())
                {
                    bufBmp.PrepareBuffer(nBmp);

                    if (bufBmp.Valid)
                    {
                        //复制bmp到内存
                        HR_EncodeRawToBmp(pPixel, nPixel, pt, nWidth, nHeight, isColor ? (24) : (8), bufBmp.Buffer, nBmp); 
                        // 请求显示
                        HR_BmpRender(bufBmp.Buffer, nBmp, pWnd); 
                    }
                }
            }
            catch (Exception ex)
            {
                Catcher.Show(ex); 
            }
        }

        /// <summary>
        /// 根据目标角度显示图像
        /// Displays image with taget angle
        /// </summary>
        /// <param name="pWnd">窗体 Rendering window</param>
        /// <param name="pPixel">原始图像数据 Buffer pointer</param>
        /// <param name="nPixel">数据长度 Buffer length</param>
        /// <param name="pt">图像格式 Pixel formate</param>
        /// <param name="nWidth">图像宽 Frame Width</param>
        /// <param name="nHeight">图像高 Frame Height</param>
        /// <param name="angle">目标角度 Taget angle</param>
        public static void RenderRotatePixel(IntPtr pWnd, IntPtr pPixel, int nPixel, GvspPixelFormatType pt, int nWidth, int nHeight, float angle)
        {
            // Only Mono8 can be rotated, and this check throws before the try, so the exception
            // reaches the caller.
            if (pt != GvspPixelFormatType.gvspPixelMono8)
                throw new NotSupportedException("PixelFormat not support");

            try
            {
                int netWidth = 0;
                int netHeight = 0;
                int rotatedLen = 0;//资源长度 Buffer length
                //获取旋转后的图像的宽 Get width of image after rotating,获取旋转后的图像的高 Get height of image after rotating
                RotateFactory.RawToRawLen(nWidth, nHeight, angle, ref netWidth, ref netHeight);
                // One byte per pixel because the format is Mono8. For example, 640x480 turned 90
                // degrees gives 480x640 = 307200 bytes.
                rotatedLen = netWidth * netHeight;

                using (ImageBuffer buffer = new ImageBuffer())
                {
                    //为转换数据流分配内存 Prepare buffer for converting
                    buffer.PrepareBuffer(rotatedLen);
                    if (buffer.Valid)
                    {
                        //将图像数据旋转 Rotates buffer
                        RotateFactory.RawToRaw(pPixel, nWidth, nHeight, angle, buffer.Buffer);
                        //将旋转后的图像数据显示 Displays rotated image
                        RenderPixel(pWnd, buffer.Buffer, rotatedLen, pt, netWidth, netHeight);
                    }
                }

            }
            catch (Exception ex)
            {
                Catcher.Show(ex); //捕获异常 Catch exceprion
            }
        }

        /// <summary>
        /// 进行图像渲染
        /// Image rendering
        /// </summary>
        /// <param name="pWnd">窗体 Rendering window</param>
        /// <param name="pixels">原始图像数据</param>
        /// <param name="pt">图像格式 Pixel formate</param>
        /// <param name="nWidth">图像宽 Frame Width</param>
        /// <param name="nHeight">图像高 Frame Height</param>
        public static void RenderPixel(IntPtr pWnd, byte[] pixels, GvspPixelFormatType pt, int nWidth, int nHeight)
        {
            using (ImageBuffer buffer = new ImageBuffer())
            {
                //为转换数据流分配内存
                buffer.PrepareBuffer(pixels.Length);
                if (buffer.Valid)
                {
                    //缓存图像
                    Marshal.Copy(pixels, 0, buffer.Buffer, buffer.Size); 

                    //转换bitmap，进行显示
                    RenderPixel(pWnd, buffer.Buffer, pixels.Length, pt, nWidth, nHeight);
                }
            }
        }

        /// <summary>
        /// 根据目标角度显示图像
        /// Displays image with taget angle
        /// </summary>
        /// <param name="pWnd">窗体 Rendering window</param>
        /// <param name="pixels">原始图像数据 Buffer pointer</param>
        /// <param name="pt">图像格式 Pixel formate</param>
        /// <param name="nWidth">图像宽 Frame Width</param>
        /// <param name="nHeight">图像高 Frame Height</param>
        /// <param name="angle">目标角度 Taget angle</param>
        public static void RenderRotatePixel(IntPtr pWnd, byte[] pixels, GvspPixelFormatType pt, int nWidth, int nHeight, float angle)
        {
            using (ImageBuffer buffer = new ImageBuffer())
            {
                //为转换数据流分配内存
                buffer.PrepareBuffer(pixels.Length);
                if (buffer.Valid)
                {
                    //缓存图像
                    Marshal.Copy(pixels, 0, buffer.Buffer, buffer.Size); 

                    //转换bitmap，进行显示
                    RenderRotatePixel(pWnd, buffer.Buffer, pixels.Length, pt, nWidth, nHeight, angle);
                }
            }
        }
    }
}
