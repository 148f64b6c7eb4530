/*
 * Stores one grabbed image together with its size, dimensions, padding, pixel format, block id,
 * timestamp, receive time and chunk records. An instance is backed either by an unmanaged pointer
 * (pData) or by a managed array (pBuffer). Image turns the pointer into an array on first use and
 * keeps it. ToBitmap and Show prefer the pointer path and fall back to the array, so an instance
 * that has neither yields no bitmap and draws nothing. Clone always ends up with an array-backed
 * copy, and ToYUV420 converts through StreamConvert using the pointer only.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace ThridLibray
{
    internal class GrabbedRawData : IGrabbedRawData
    {
        /// <summary>
        /// Non-zero selects the pointer-backed mode in ToBitmap and Show.
        /// </summary>
        private IntPtr pData;
        private Int32 nLen;
        /// <summary>
        /// Managed copy of the pixels; null until Image first runs for pointer-backed instances.
        /// </summary>
        private byte[] pBuffer;
        private Int32 nWidth;
        private Int32 nHeight;
        private Int64 nBlockID;
        private GvspPixelFormatType tPixel;
        private Int64 nTimeStamp;
        private UInt32 nImagePaddingX;
        private UInt32 nImagePaddingY;

        ChunkData m_oChunkData;

        private UInt32 nImageRecvFrameTime;

        /// <summary>
        /// Empty instance: zero pointer, zero sizes, undefined format and null chunk data.
        /// </summary>
        internal GrabbedRawData()
            : this(IntPtr.Zero, 0, 0, 0, GvspPixelFormatType.pixelTypeUndefined, 
            0, 0, 0, 0, 0,null)
        {

        }

        /// <summary>
        /// Keeps the pointer without copying, so the pixels are only readable while the memory
        /// behind data stays alive.
        /// </summary>
        internal GrabbedRawData(IntPtr data, int len, int width, int height, GvspPixelFormatType pt, long blockID, 
          long timeStamp,UInt32 imagePaddingX, UInt32 imagePaddingY,UInt32 imageRecvFrameTime,ChunkData chunkData)
        {
            pData = data;
            nLen = len;
            pBuffer = null;
            nWidth = width;
            nHeight = height;
            nBlockID = blockID;
            nTimeStamp = timeStamp;
            nImagePaddingX = imagePaddingX;
            nImagePaddingY = imagePaddingY;
            tPixel = pt;
            nImageRecvFrameTime = imageRecvFrameTime;
            m_oChunkData = chunkData;
        }

        /// <summary>
        /// nLen comes from the array, so the len and width/height figures need not agree; a null
        /// array throws at data.Length.
        /// </summary>
        internal GrabbedRawData(byte[] data, int width, int height, GvspPixelFormatType pt, long blockID, 
        long timeStamp, UInt32 imagePaddingX, UInt32 imagePaddingY, UInt32 imageRecvFrameTime,ChunkData chunkData)
        {
            pData = IntPtr.Zero;
            pBuffer = data;
            nLen = data.Length;
            nWidth = width;
            nHeight = height;
            nBlockID = blockID;
            nTimeStamp = timeStamp;
            nImagePaddingX = imagePaddingX;
            nImagePaddingY = imagePaddingY;
            tPixel = pt;
            nImageRecvFrameTime = imageRecvFrameTime;

            m_oChunkData = chunkData;

        }

        /// <summary>
        /// The first read copies nLen bytes from pData and caches them; later reads return the same
        /// array, so changes made by one caller are seen by all.
        /// </summary>
        public virtual byte[] Image
        {
            get
            {
                if (pBuffer == null)
                {
                    pBuffer = new byte[nLen];
                    Marshal.Copy(pData, pBuffer, 0, nLen);
                }

                return pBuffer;
            }
        }

        /// <summary>
        /// IntPtr.Zero for instances built from a byte array.
        /// </summary>
        public virtual IntPtr Raw
        {
            get
            {
                return pData;
            }
        }

        public virtual int ImageSize
        {
            get
            {
                return nLen;
            }
        }

        public virtual int Width
        {
            get
            {
                return nWidth;
            }
        }

        public virtual int Height
        {
            get
            {
                return nHeight;
            }
        }

        public virtual long BlockID
        {
            get
            {
                return nBlockID;
            }
        }

        public virtual long TimeStamp
        {
            get
            {
                return nTimeStamp;
            }
        }

        public virtual UInt32 ImagePaddingX
        {
            get
            {
                return nImagePaddingX;
            }
        }

        public virtual UInt32 ImagePaddingY
        {
            get
            {
                return nImagePaddingY;
            }
        }

        public virtual UInt32 ImageRecvFrameTime
        {
            get
            {
                return nImageRecvFrameTime;
            }
        }

        public virtual GvspPixelFormatType PixelFmt
        {
            get
            {
                return tPixel;
            }
        }

        public virtual IChunkData ChunkData
        {
            get
            {
                return m_oChunkData;
            }
        }

        #region IGrabbedRawData interface members

        /// <summary>
        /// Returns null when neither a pointer nor an array is held.
        /// </summary>
        public virtual Bitmap ToBitmap(bool color)
        {
            Bitmap bmp = null;
            if (pData != IntPtr.Zero)
            {
                bmp = BmpFactory.ToBitmap(pData, nLen, nWidth, nHeight, nImagePaddingX, nImagePaddingY, tPixel, color);
            }
            else if(pBuffer != null)
            {
                bmp = BmpFactory.ToBitmap(pBuffer, nWidth, nHeight, nImagePaddingX, nImagePaddingY, tPixel, color);
            }

            return bmp;
        }

        /// <summary>
        /// Pointer first, then array; with neither, nothing is drawn.
        /// </summary>
        public virtual void Show(IntPtr pWnd)
        {
            if (pData != IntPtr.Zero)
            {
                ImageBox.RenderPixel(pWnd, Raw, ImageSize, this.PixelFmt, Width, Height);
            }
            else if (pBuffer != null)
            {
                ImageBox.RenderPixel(pWnd, Image, this.PixelFmt, Width, Height);
            }

        }

        /// <summary>
        /// 根据目标角度显示图像
        /// Displays image with taget angle
        /// </summary>
        /// <param name="pWnd">窗体 Rendering window</param>
        /// <param name="angle">目标角度 Taget angle</param>
        public virtual void Show(IntPtr pWnd, float angle)
        {
            // The rotating renderer accepts only Mono8, and for other formats it throws
            // NotSupportedException outside its catch, so the exception reaches this caller.
            if (pData != IntPtr.Zero)
            {
                ImageBox.RenderRotatePixel(pWnd, Raw, ImageSize, this.PixelFmt, Width, Height, angle);
            }
            else if (pBuffer != null)
            {
                ImageBox.RenderRotatePixel(pWnd, Image, this.PixelFmt, Width, Height, angle);
            }

        }
        #endregion

        /// <summary>
        /// Returns null when conversion fails or throws; exceptions are reported through
        /// Catcher.Show instead of propagating.
        /// </summary>
        internal YUVData ToYUV420()
        {
            YUVData yuv = null;
            try
            {
                StreamConvert cvt = new StreamConvert();
                IntPtr pYuvData = IntPtr.Zero;
                int bufLen = 0;
                bool isSuccess = cvt.ConvertToYUV420(this.pData, this.nWidth, this.nHeight,
                                                    this.tPixel, out pYuvData, out bufLen);
                if (isSuccess)
                {
                    yuv = new YUVData(pYuvData, bufLen, nWidth, nHeight,
                                        IMGCNV_EPixelFormat.IMGCNV_PIX_FMT_YUV420P);
                    // The buffer returned by ConvertToYUV420 is freed here right after YUVData is
                    // constructed from it.
                    Marshal.FreeHGlobal(pYuvData);

                }
            }
            catch(Exception ex)
            {
                Catcher.Show(ex);
            }

            return yuv;
        }

        #region IGrabbedRawData interface


        /// <summary>
        /// Reading Image forces a copy for pointer-backed instances, but an array-backed instance's
        /// clone shares the same array, and both share m_oChunkData.
        /// </summary>
        public virtual IGrabbedRawData Clone()
        {
            return new GrabbedRawData(this.Image, nWidth, nHeight, tPixel, nBlockID, nTimeStamp,
                                        nImagePaddingX,nImagePaddingY, nImageRecvFrameTime, m_oChunkData);
        }

        /// <summary>
        /// Height is passed before Width, matching FrameRawData.
        /// </summary>
        public virtual bool RotateImage(GvspPixelFormatType pixelFormat, ImageRotateEnum angle, IntPtr pSrcData, 
                                        IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize)
        {
            return RotateFactory.RotateImage(pixelFormat, angle, pSrcData, nHeight, nWidth, pDstData, out dstWidth, out dstHeight, out dataSize);
        }

        public virtual bool FlipImage(GvspPixelFormatType pixelFormat, ImageFlipEnum flip, IntPtr pSrcData, 
                                        IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize)
        {
            return RotateFactory.FlipImage(pixelFormat, flip, pSrcData, this.nHeight, this.nWidth, pDstData, out dstWidth, out dstHeight, out dataSize);
        }
        #endregion

    }
}
