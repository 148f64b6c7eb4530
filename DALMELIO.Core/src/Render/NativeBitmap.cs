/*
 * Owns an unmanaged pixel buffer for a 24- or 32-bit image, sized at construction from the height
 * and a row stride padded to four bytes. A static counter tracks live buffers and logs at every
 * fiftieth allocation and disposal. Clone makes a bitmap of the same size and copies the bytes
 * into it, and Dispose releases the buffer only once.
 */
using System;
using DALMELIO.Core.DataManager.Memory;
using DALMELIO.Core.DataManager.Utilities;

namespace DALMELIO.Core.Render
{
    public class NativeBitmap : IDisposable
    {
        private readonly int _bitsPerPel;

        private readonly NativeArray _data;
        private bool _disposed;

        private PixelFormat _format;
        private readonly int _height;
        private readonly int _stride;
        private readonly int _width;
        private readonly long _length;
        /// <summary>
        /// An unsupported format throws from BitsPerPixelFromFormat before any memory is allocated.
        /// When allocateData is false, no buffer is created and _data stays null.
        /// </summary>
        public NativeBitmap(int width, int height, PixelFormat format, bool allocateData = true)
        {
            _width = width;
            _height = height;
            _format = format;
            _bitsPerPel = BitsPerPixelFromFormat(format);
            _stride = StrideFromPixelFormat(format, width);
            // Computed in long so that very large images do not overflow.
            _length = (long)_stride * height;

            if (allocateData)
            {
                _data = new NativeArray(_length);
                ++_allocCounter;
                if(_allocCounter % 50 == 0)
                {
                    Logger.ForceWriteLine("NativeBitmap.AllocNativeArray({0})", _allocCounter);
                }
            }
        }

        public int BitsPerPel { 
            get { return _bitsPerPel; }
        }

        public virtual IntPtr Data { 
            get { return _data.Start; }
        }

        public PixelFormat Format 
        {
            get { return _format; }
        }

        public int Height 
        { 
            get { return _height; }
        }

        public long Length 
        {
            get { return _length; }
        }

        public int Stride 
        { 
            get { return _stride; }
        }

        public int Width 
        { 
            get { return _width; }
        }

        public static int BitsPerPixelFromFormat(PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format24bppRgb:
                    return 24;

                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    return 32;

                default:
                    throw new NotSupportedException(string.Format(
                        "Not supported pixel format:{0}.", format));
            }
        }

        /// <summary>
        /// Bytes per pixel times width, rounded up to a multiple of 4 by adding 3 and clearing the
        /// low two bits. For 24 bpp and width 5: 3 × 5 = 15, and (15 + 3) &gt;&gt; 2 &lt;&lt; 2 =
        /// 16.
        /// </summary>
        public static int StrideFromPixelFormat(PixelFormat format, int width)
        {
            int bytesPerRow = (BitsPerPixelFromFormat(format) + 7) / 8 * width;
            return (bytesPerRow + 3) >> 2 << 2;
        }

        public enum PixelFormat
        {
            Format24bppRgb = 0x21808,
            Format32bppRgb = 0x22009,
            Format32bppPArgb = 0xE200B,
            Format32bppArgb = 0x26200A,
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        protected void ChangePixelFormat(PixelFormat format)
        {
            _format = format;
        }
        
        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops, so the counter drops once per
        /// buffer; bitmaps created without data never touch it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!_disposed)
            {
                _disposed = true;
                if(_data != null)
                {
                    _data.Dispose();
                    if(_allocCounter % 50 == 0)
                    {
                        Logger.ForceWriteLine("NativeBitmap.DisposeNativeArray({0})", _allocCounter);
                    }
                    _allocCounter--;
                }
            }
        }

        /// <summary>
        /// 克隆图像数据
        /// </summary>
        public NativeBitmap Clone()
        {
            // The copy takes the current format, and Length bytes cover every row including its
            // padding.
            NativeBitmap newImage = new NativeBitmap(Width, Height, Format);
            NativeMemory.Copy(newImage.Data, Data, Length);
            return newImage;
        }

        /// <summary>
        /// Number of allocated buffers not yet disposed, shared by all instances.
        /// </summary>
        private static volatile int _allocCounter;
    }
}
