using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using PixelFormat = DALMELIO.Core.PixelFormat;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Turns 16-bit height maps and intensity images into bitmaps rented from <see cref="BitmapPool"/>.
    /// A 0 marks a pixel with no value: it is left out of the range and comes out black. ToColorImage
    /// and ToGrey8Image stretch the image's own range (its smallest to its largest non-zero value);
    /// the "2" variants use the fixed range 1 to 65535, so shots of one scene compare. Colours come
    /// from the platform's height colour map (Convert16ToRGB.dll, which DALMELIO.Algorithm's record display also
    /// uses): blue at the bottom of the range through cyan, green and yellow to red at the top.
    /// </summary>
    public class Image3DService : IImage3DService
    {
        private const int FullMin = 1;
        private const int FullMax = ushort.MaxValue;

        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int GenerateLUT(int min, int max, int[] lutData);

        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int ConvertImage_Gray16ToRGB24(IntPtr srcImgData, int imgW, int imgH, int imgStride, int[] lutData, int dstImgStride, IntPtr dstImgData);

        public IBitmap ToColorImage(ushort[] image, int width, int height)
        {
            ValueRange(image, width * height, out int min, out int max);
            return ToColor(image, width, height, min, max);
        }

        public IBitmap ToColorImage2(ushort[] image, int width, int height)
        {
            return ToColor(image, width, height, FullMin, FullMax);
        }

        public IBitmap ToGrey16Image(ushort[] image, int width, int height)
        {
            return ToGrey16Image(image, width, height, 1, 1, 1, 0);
        }

        public IBitmap ToGrey8Image(ushort[] image, int width, int height)
        {
            ValueRange(image, width * height, out int min, out int max);
            return ToGrey8(image, width, height, min, max);
        }

        public IBitmap ToGrey8Image2(ushort[] image, int width, int height)
        {
            return ToGrey8(image, width, height, FullMin, FullMax);
        }

        /// <summary>
        /// Each non-zero value becomes value × zScale + offset, held in 0 to 65535; a negative
        /// xScale or yScale mirrors the columns or the rows. A bitmap holds no pixel size, so the
        /// sizes of xScale and yScale are not used.
        /// </summary>
        public unsafe IBitmap ToGrey16Image(ushort[] data, int width, int height, double xScale, double yScale, double zScale, double offset)
        {
            return Write(width, height, PixelFormat.Gray16, bits =>
            {
                for (int y = 0; y < height; y++)
                {
                    var row = (ushort*)(bits.Scan0 + y * bits.Stride);
                    int source = (yScale < 0 ? height - 1 - y : y) * width;
                    for (int x = 0; x < width; x++)
                    {
                        ushort value = data[source + (xScale < 0 ? width - 1 - x : x)];
                        row[x] = value == 0 ? (ushort)0 : (ushort)Math.Max(0, Math.Min(FullMax, Math.Round(value * zScale + offset)));
                    }
                }
            });
        }

        private static unsafe IBitmap ToColor(ushort[] image, int width, int height, int min, int max)
        {
            var lut = new int[65536];
            GenerateLUT(min, max, lut);
            return Write(width, height, PixelFormat.RGB24, bits =>
            {
                fixed (ushort* source = image)
                {
                    ConvertImage_Gray16ToRGB24((IntPtr)source, width, height, width * 2, lut, bits.Stride, bits.Scan0);
                }
            });
        }

        private static unsafe IBitmap ToGrey8(ushort[] image, int width, int height, int min, int max)
        {
            return Write(width, height, PixelFormat.Gray8, bits =>
            {
                for (int y = 0; y < height; y++)
                {
                    var row = (byte*)(bits.Scan0 + y * bits.Stride);
                    for (int x = 0; x < width; x++)
                    {
                        int value = image[y * width + x];
                        row[x] = value == 0 ? (byte)0 : (byte)((long)(value - min) * 255 / (max - min));
                    }
                }
            });
        }

        /// <summary>
        /// The smallest and largest non-zero value of the first count values; with none, the full
        /// range, and with one value throughout, a range one wide that starts at it.
        /// </summary>
        private static void ValueRange(ushort[] image, int count, out int min, out int max)
        {
            min = int.MaxValue;
            max = 0;
            for (int i = 0; i < count; i++)
            {
                int value = image[i];
                if (value != 0)
                {
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
            }
            if (max == 0)
            {
                min = FullMin;
                max = FullMax;
            }
            else if (max == min)
            {
                max = min + 1;
            }
        }

        private static IBitmap Write(int width, int height, PixelFormat format, Action<BitmapData> write)
        {
            var bitmap = BitmapPool.Rent(width, height, format);
            var control = (Bitmap)bitmap.Control;
            var bits = control.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, control.PixelFormat);
            try
            {
                write(bits);
            }
            finally
            {
                control.UnlockBits(bits);
            }
            return bitmap;
        }
    }
}
