/*
 * Describes an image buffer by pointer, format, rows, columns and stride for native calls. Copying
 * the struct copies the pointer only, not the pixels, and the struct has no freeing logic.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct ImageData
    {
        public IntPtr data;
        public ImageFormat format;
        public int rows;
        public int cols;
        public int stride;

        public ImageData(IntPtr data, ImageFormat format = ImageFormat.Grey8BP, int rows = 0, int cols = 0, int stride = 0)
        {
            this.data = data;
            this.format = format;
            this.rows = rows;
            this.cols = cols;
            this.stride = stride;
        }
    }
}
