// Stand-in for OpenCvSharp4.Extensions (OpenCvSharp.Extensions.BitmapConverter), which NuGet does
// not serve here. It copies the rows of an 8-bit Mat with 1, 3 or 4 channels into a GDI+ Bitmap of
// the matching pixel format, and back. Both keep OpenCV's and GDI+'s common BGR(A) byte order.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Bitmap ToBitmap(this Mat src)
        {
            if (src == null)
                throw new ArgumentNullException(nameof(src));
            if (src.Depth() != MatType.CV_8U)
                throw new NotSupportedException("Only 8-bit images can be converted.");

            int channels = src.Channels();
            PixelFormat format = FormatOf(channels);
            var bmp = new Bitmap(src.Width, src.Height, format);
            if (channels == 1)
            {
                ColorPalette palette = bmp.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                bmp.Palette = palette;
            }
            CopyRows(bmp, src, channels, toBitmap: true);
            return bmp;
        }

        public static Mat ToMat(this Bitmap src)
        {
            if (src == null)
                throw new ArgumentNullException(nameof(src));

            int channels;
            switch (src.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed: channels = 1; break;
                case PixelFormat.Format24bppRgb: channels = 3; break;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb: channels = 4; break;
                default:
                    // Other formats are first drawn into a 32-bit copy.
                    using (var copy = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
                    {
                        using (var g = Graphics.FromImage(copy))
                            g.DrawImage(src, 0, 0, src.Width, src.Height);
                        return copy.ToMat();
                    }
            }

            var mat = new Mat(src.Height, src.Width, MatType.CV_8UC(channels));
            CopyRows(src, mat, channels, toBitmap: false);
            return mat;
        }

        private static PixelFormat FormatOf(int channels)
        {
            switch (channels)
            {
                case 1: return PixelFormat.Format8bppIndexed;
                case 3: return PixelFormat.Format24bppRgb;
                case 4: return PixelFormat.Format32bppArgb;
                default: throw new NotSupportedException($"{channels}-channel images can't be converted.");
            }
        }

        private static void CopyRows(Bitmap bmp, Mat mat, int channels, bool toBitmap)
        {
            var rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            BitmapData data = bmp.LockBits(rect, toBitmap ? ImageLockMode.WriteOnly : ImageLockMode.ReadOnly, bmp.PixelFormat);
            try
            {
                int rowBytes = bmp.Width * channels;
                var row = new byte[rowBytes];
                for (int y = 0; y < bmp.Height; y++)
                {
                    IntPtr bmpRow = data.Scan0 + y * data.Stride;
                    IntPtr matRow = mat.Ptr(y);
                    Marshal.Copy(toBitmap ? matRow : bmpRow, row, 0, rowBytes);
                    Marshal.Copy(row, 0, toBitmap ? bmpRow : matRow, rowBytes);
                }
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }
    }
}
