using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using HalconDotNet;

namespace DALMELIO.HalconTools.Models.Base
{
    /// <summary>
    /// Converts images between the platform and Halcon, and names the Halcon colours, text
    /// coordinate systems and font styles that record texts and shapes offer.
    /// </summary>
    public static class VPHalconHelper
    {
        public static readonly string[] HalconColorList = { "black", "white", "red", "green", "blue", "cyan", "magenta", "yellow", "gray", "orange" };

        public static readonly string[] MessageCoordSystemList = { "window", "image" };

        public static readonly string[] FontStyle = { "Normal", "Bold", "Italic" };

        /// <summary>
        /// An 8 or 16 bit gray image becomes a one-channel "byte" or "uint2" image, a 24 or 32 bit
        /// colour image (blue, green, red in memory) a three-channel "byte" image in red, green,
        /// blue order. Any other image, or a disposed one, gives null.
        /// </summary>
        public static HImage PraseVpImageToHImage(IVPImage image)
        {
            int bytes = image?.BytePerPixel ?? 0;
            if (image == null || image.Disposed || bytes < 1 || bytes > 4)
            {
                return null;
            }
            int width = image.Width, height = image.Height;
            int channelBytes = bytes == 2 ? 2 : 1;
            var planes = new byte[bytes >= 3 ? 3 : 1][];
            for (int c = 0; c < planes.Length; c++)
            {
                planes[c] = new byte[width * height * channelBytes];
            }
            unsafe
            {
                var data = (byte*)image.DataPtr;
                for (int y = 0; y < height; y++)
                {
                    var row = data + y * image.Stride;
                    if (planes.Length == 1)
                    {
                        Marshal.Copy((IntPtr)row, planes[0], y * width * channelBytes, width * channelBytes);
                        continue;
                    }
                    for (int x = 0; x < width; x++)
                    {
                        planes[0][y * width + x] = row[x * bytes + 2];
                        planes[1][y * width + x] = row[x * bytes + 1];
                        planes[2][y * width + x] = row[x * bytes];
                    }
                }
            }
            var handles = Array.ConvertAll(planes, p => GCHandle.Alloc(p, GCHandleType.Pinned));
            try
            {
                var hImage = new HImage();
                if (planes.Length == 1)
                {
                    hImage.GenImage1(bytes == 2 ? "uint2" : "byte", width, height, handles[0].AddrOfPinnedObject());
                }
                else
                {
                    hImage.GenImage3("byte", width, height, handles[0].AddrOfPinnedObject(), handles[1].AddrOfPinnedObject(), handles[2].AddrOfPinnedObject());
                }
                return hImage;
            }
            finally
            {
                Array.ForEach(handles, h => h.Free());
            }
        }

        /// <summary>
        /// A one-channel "byte" image becomes an 8 bit gray bitmap, a three-channel one a 24 bit
        /// colour bitmap; other images give null.
        /// </summary>
        public static Bitmap PraseHImageToVPImage(HImage image)
        {
            int channels = image.CountChannels();
            string type;
            int width, height;
            IntPtr[] planes;
            if (channels == 1)
            {
                planes = new[] { image.GetImagePointer1(out type, out width, out height) };
            }
            else if (channels == 3)
            {
                image.GetImagePointer3(out IntPtr red, out IntPtr green, out IntPtr blue, out type, out width, out height);
                planes = new[] { red, green, blue };
            }
            else
            {
                return null;
            }
            if (type != "byte")
            {
                return null;
            }
            var bitmap = new Bitmap(width, height, channels == 1 ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed : System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            if (channels == 1)
            {
                var palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }
            var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            unsafe
            {
                for (int y = 0; y < height; y++)
                {
                    var row = (byte*)bits.Scan0 + y * bits.Stride;
                    for (int x = 0; x < width; x++)
                    {
                        for (int c = 0; c < channels; c++)
                        {
                            // Bitmap rows hold blue, green, red; the planes red, green, blue.
                            row[x * channels + channels - 1 - c] = ((byte*)planes[c])[y * width + x];
                        }
                    }
                }
            }
            bitmap.UnlockBits(bits);
            return bitmap;
        }
    }
}
