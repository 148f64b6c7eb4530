/*
 * Wraps one native CLC_Frame and exposes its pixels and metadata through properties that report 0,
 * IntPtr.Zero or null whenever the frame is missing or reports itself invalid. GrabResult is the
 * one member that copies: it takes the pixels and every chunk record out of the frame into a
 * managed GrabbedRawData, so the result stays readable after this wrapper is disposed. RawData
 * hands out the frame's own pointer instead, and ToBitmap feeds that pointer, size, dimensions,
 * padding and format to BmpFactory. Rotation and flipping pass this frame's dimensions to
 * RotateFactory, but the caller supplies the source and destination buffers and the pixel format.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Melnonex.LConv;
using System.Drawing;

namespace ThridLibray
{
    /// <summary>
    /// Holds the frame for its lifetime; Dispose passes disposal on to the native frame.
    /// </summary>
    internal class FrameRawData : IFrameRawData, IDisposable
    {
        /// <summary>
        /// May be null; Valid checks for this before the frame's own valid() is asked.
        /// </summary>
        private CLC_Frame m_frame;

        internal FrameRawData(CLC_Frame frame)
        {
            m_frame = frame;
        }

        /// <summary>
        /// Builds a new snapshot on every read, so repeated reads allocate and copy again; callers
        /// should keep the returned object.
        /// </summary>
        public virtual IGrabbedRawData GrabResult
        {
            get
            {
                if (!Valid)
                {
                    return null;
                }

                // Example: a frame reporting an image size of 307200 bytes yields a 307200-byte
                // managed array, filled by the Marshal.Copy below.
                int nImageSize = (int)m_frame.getImageSize();
                byte[] pBuffer = new byte[nImageSize];
                Marshal.Copy(m_frame.getImage(), pBuffer, 0, nImageSize);

                ChunkData chunkData = new ChunkData();
                uint frameChunkCount = m_frame.getChunkCount();

                // Each chunk is read by position from 0 to count minus 1 and stored under that
                // same index with its id and string values; a count of 0 leaves chunkData empty.
                for (UInt32 index = 0; index < frameChunkCount; index++)
                {
                    uint id = 0;
                    List<string> datas = new List<string>();
                    m_frame.getChunkDataByIndex(index, out id, datas);
                    chunkData.SetChunkData(index, id, datas);
                }

                // Uses the byte-array constructor, so the result holds a managed copy and its Raw
                // pointer is IntPtr.Zero.
                GrabbedRawData data = new GrabbedRawData(pBuffer,
                                                        Convert.ToInt32(m_frame.getImageWidth()),
                                                        Convert.ToInt32(m_frame.getImageHeight()),
                                                        (GvspPixelFormatType)m_frame.getImagePixelFormat(),
                                                        Convert.ToInt64(m_frame.getBlockId()),
                                                        Convert.ToInt64(m_frame.getImageTimeStamp()),
                                                        m_frame.getImagePaddingX(),
                                                        m_frame.getImagePaddingY(),
                                                        m_frame.getImageRecvFrameTime(),
                                                        chunkData);
                return data;
            }
        }

        /// <summary>
        /// Returns the frame's pointer as is; nothing here copies the pixels.
        /// </summary>
        public virtual IntPtr RawData
        {
            get
            {
                if (!Valid)
                {
                    return IntPtr.Zero;
                }

                return m_frame.getImage();
            }
        }

        public virtual int RawSize
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return (int)m_frame.getImageSize();
            }
        }

        public virtual int Width
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return (int)m_frame.getImageWidth();
            }
        }

        public virtual int Height
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return (int)m_frame.getImageHeight();
            }
        }

        /// <summary>
        /// Every getter except PixelFmt checks this first, so an absent or invalid frame reads as
        /// zero values.
        /// </summary>
        public virtual bool Valid
        {
            get
            {
                if (m_frame == null)
                {
                    return false;
                }

                return m_frame.valid();
            }
        }

        public virtual long BlockID
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return Convert.ToInt64(m_frame.getBlockId());
            }
        }

        public virtual long TimeStamp
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return Convert.ToInt64(m_frame.getImageTimeStamp());
            }
        }

        public virtual UInt32 ImagePaddingX
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_frame.getImagePaddingX();
            }
        }

        public virtual UInt32 ImagePaddingY
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_frame.getImagePaddingY();
            }
        }

        public virtual UInt32 ImageRecvFrameTime
        {
            get
            {
                if (!Valid)
                {
                    return 0;
                }

                return m_frame.getImageRecvFrameTime();
            }
        }

        /// <summary>
        /// Reads the frame directly without first consulting Valid.
        /// </summary>
        public virtual GvspPixelFormatType PixelFmt
        {
            get
            {
                return (GvspPixelFormatType)m_frame.getImagePixelFormat();
            }
        }

        /// <summary>
        /// Disposes the frame but keeps the reference, so Valid then depends on what valid()
        /// reports after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_frame != null)
            {
                m_frame.Dispose();
            }
        }

        /// <summary>
        /// Returns null when RawData is IntPtr.Zero, that is when the frame is absent or invalid.
        /// </summary>
        public virtual Bitmap ToBitmap(bool color)
        {
            Bitmap bmp = null;
            if (RawData != IntPtr.Zero)
            {
                bmp = BmpFactory.ToBitmap(RawData,
                                            RawSize,
                                            Width,
                                            Height,
                                            ImagePaddingX,
                                            ImagePaddingY,
                                            PixelFmt,
                                            color);
            }

            return bmp;
        }

        /// <summary>
        /// Passes this frame's Height before its Width to RotateFactory; pixelFormat comes from the
        /// caller rather than PixelFmt, and the destination buffer must be provided by the caller.
        /// </summary>
        public virtual bool RotateImage(GvspPixelFormatType pixelFormat, ImageRotateEnum angle, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize)
        {
            return RotateFactory.RotateImage(pixelFormat, angle, pSrcData, this.Height, this.Width, pDstData, out dstWidth, out dstHeight, out dataSize);
        }

        /// <summary>
        /// Same argument order as RotateImage: Height first, then Width.
        /// </summary>
        public virtual bool FlipImage(GvspPixelFormatType pixelFormat, ImageFlipEnum flip, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize)
        {
            return RotateFactory.FlipImage(pixelFormat, flip, pSrcData, this.Height, this.Width, pDstData, out dstWidth, out dstHeight, out dataSize);
        }
    }
}
