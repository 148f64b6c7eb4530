using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// A frame converted to YUV, copied out of the converter's buffer on construction, so the
    /// caller may free that buffer right after.
    /// </summary>
    internal class YUVData
    {
        internal YUVData(IntPtr pData, int len, int width, int height, IMGCNV_EPixelFormat format)
        {
            Data = new byte[len];
            Marshal.Copy(pData, Data, 0, len);
            Width = width;
            Height = height;
            PixelFormat = format;
        }

        public byte[] Data { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public IMGCNV_EPixelFormat PixelFormat { get; private set; }
    }
}
