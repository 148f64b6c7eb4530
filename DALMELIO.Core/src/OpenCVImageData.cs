/*
 * Carries a raw pixel pointer with its format, row and column counts, and stride; it never frees
 * that memory, and defaults to Grey8BP with zero sizes.
 */
namespace DALMELIO.Core
{
    using System;

    public class OpenCVImageData
    {
        public OpenCVImageData(IntPtr data, OpenCVPixelFormat format = OpenCVPixelFormat.Grey8BP, int rows = 0, int cols = 0, int stride = 0)
        {
            Data = data;
            Format = format;
            Rows = rows;
            Cols = cols;
            Stride = stride;
        }

        public IntPtr Data { get; set; }
        public OpenCVPixelFormat Format { get; set; }
        public int Rows { get; set; }
        public int Cols { get; set; }
        public int Stride { get; set; }
    }
}
