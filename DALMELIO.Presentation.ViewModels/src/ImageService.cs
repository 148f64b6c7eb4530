using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.WPFContainers;
using ICSharpCode.SharpZipLib.Zip;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;
using PixelFormat = DALMELIO.Core.PixelFormat;
using WpfPixelFormats = System.Windows.Media.PixelFormats;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// Converts between the GDI+ bitmaps that the cameras and image files give (held in
    /// <see cref="BitmapContainer"/>s), the platform's images (8-bit gray, 24- and 32-bit colour,
    /// 16-bit) and WPF's image sources (held in <see cref="ImageSourceContainer"/>s). Bitmaps are
    /// kept as 8-bit indexed (gray), 24-bit or 32-bit; other formats are drawn into 24-bit ones.
    /// </summary>
    public class ImageService : IImageService
    {
        public IBitmap LoadBitmapFromFile(string filePath, bool support32 = true)
        {
            // The bitmap reads from a copy of the file, so the file stays free to be replaced.
            var bitmap = ToSupportedFormat(new Bitmap(new MemoryStream(File.ReadAllBytes(filePath))), support32);
            return new BitmapContainer(bitmap) { FilePath = filePath };
        }

        public IBitmap ImageDataToBitmap(IImageData imageData)
        {
            return imageData.Control as IBitmap ?? CreateBitmap(imageData.Control);
        }

        /// <summary>
        /// A frozen image decoded from the bitmap, usable on any thread.
        /// </summary>
        public IImageSource ImageToBitmapImage(IBitmap img)
        {
            using (var stream = new MemoryStream())
            {
                ((Bitmap)img.Control).Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                return new ImageSourceContainer(ImageHelper.ToBitmapSource(stream));
            }
        }

        public IBitmap CreateBitmap(object bitmap)
        {
            return new BitmapContainer((Bitmap)bitmap);
        }

        public IBitmap CreateBitmap(int width, int height, PixelFormat pixelFormat)
        {
            GdiPixelFormat format;
            switch (pixelFormat)
            {
                case PixelFormat.Gray8:
                    format = GdiPixelFormat.Format8bppIndexed;
                    break;
                case PixelFormat.Gray16:
                case PixelFormat.Range16:
                    format = GdiPixelFormat.Format16bppGrayScale;
                    break;
                case PixelFormat.ARGB32:
                    format = GdiPixelFormat.Format32bppArgb;
                    break;
                default:
                    format = GdiPixelFormat.Format24bppRgb;
                    break;
            }
            return new BitmapContainer(NewBitmap(width, height, format));
        }

        public IImageSource BitmapToWriteableBitmap(IBitmap bit)
        {
            var imageSource = CreateImageSource(null);
            FillWriteableBitmap(imageSource, bit);
            return imageSource;
        }

        /// <summary>
        /// A copy of the bitmap shrunk by the ratio on both sides, for display.
        /// </summary>
        public IDisposable CreateThumbnailImage(IBitmap bmp, int compressRaitio)
        {
            var bitmap = (Bitmap)bmp.Control;
            return new Bitmap(bitmap, Math.Max(1, bitmap.Width / compressRaitio), Math.Max(1, bitmap.Height / compressRaitio));
        }

        public void FillWriteableBitmap(IImageSource imageSource, IDisposable bmp)
        {
            FillWriteableBitmap(imageSource, (Bitmap)bmp, out _);
        }

        public void FillWriteableBitmap(IImageSource imageSource, IBitmap bmp)
        {
            FillWriteableBitmap(imageSource, (Bitmap)bmp.Control, out _);
        }

        public void FillWriteableBitmap(IImageSource imageSource, IBitmap bmp, out bool isNewImage)
        {
            FillWriteableBitmap(imageSource, (Bitmap)bmp.Control, out isNewImage);
        }

        public void FillWriteableBitmap(IImageSource imageSource, IVPImage image, object palette, bool needNewImage)
        {
            FillWriteableBitmap(imageSource, image, palette, needNewImage, out _);
        }

        /// <summary>
        /// Gray and 16-bit images are shown through the palette (gray without one), a 16-bit value
        /// by its high byte; colour images as they are.
        /// </summary>
        public void FillWriteableBitmap(IImageSource imageSource, IVPImage image, object palette, bool needNewImage, out bool isNewImage)
        {
            if (image is VPImage24Color || image is VPImage32Color)
            {
                Fill(imageSource, image.Width, image.Height, image is VPImage24Color ? 3 : 4, null, image.DataPtr, image.Stride, needNewImage, out isNewImage);
            }
            else if (image.BytePerPixel == 1)
            {
                Fill(imageSource, image.Width, image.Height, 1, palette, image.DataPtr, image.Stride, needNewImage, out isNewImage);
            }
            else
            {
                var indices = HighBytes(image);
                var handle = GCHandle.Alloc(indices, GCHandleType.Pinned);
                try
                {
                    Fill(imageSource, image.Width, image.Height, 1, palette, handle.AddrOfPinnedObject(), image.Width, needNewImage, out isNewImage);
                }
                finally
                {
                    handle.Free();
                }
            }
        }

        public IImageSource CreateImageSource(object imageSource)
        {
            return new ImageSourceContainer(imageSource as System.Windows.Media.ImageSource);
        }

        /// <summary>
        /// Writes the translated "NotCameraImage" in red at the top left, its height the given part
        /// of the image's; a gray bitmap is drawn on as a 24-bit copy.
        /// </summary>
        public IBitmap DrawNotCameraText(IBitmap bmp, double ratio = 0.1)
        {
            var bitmap = (Bitmap)bmp.Control;
            if (bitmap.PixelFormat == GdiPixelFormat.Format8bppIndexed)
            {
                bitmap = Redraw(bitmap, GdiPixelFormat.Format24bppRgb);
                bmp = new BitmapContainer(bitmap) { FilePath = bmp.FilePath };
            }
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, (float)Math.Max(1, bitmap.Height * ratio), GraphicsUnit.Pixel))
            {
                graphics.DrawString(TranslateHelper.Translate("NotCameraImage"), font, Brushes.Red, 0, 0);
            }
            return bmp;
        }

        // No part converts bitmaps between pixel depths, or between image sources and bitmaps or
        // files, through the service.
        public IBitmap ImageSourceToBitmap(IImageSource imageSource) => throw new NotSupportedException();

        public void SaveImageSource(IImageSource imageSource, string path) => throw new NotSupportedException();

        public IImageSource LoadImageSource(string path) => throw new NotSupportedException();

        public IBitmap TransForm24to8(IBitmap bitmap) => throw new NotSupportedException();

        public IBitmap TransForm8to24(IBitmap bitmap) => throw new NotSupportedException();

        public IBitmap TransForm32to8(IBitmap bitmap) => throw new NotSupportedException();

        public IBitmap TransForm8to32(IBitmap bitmap) => throw new NotSupportedException();

        public IBitmap TransForm32to24(IBitmap bitmap) => throw new NotSupportedException();

        public IBitmap TransForm24to32(IBitmap bitmap) => throw new NotSupportedException();

        /// <summary>
        /// A copy of the bitmap's pixels, rows padded as in the bitmap; null for an empty container.
        /// </summary>
        public IVPImage BitmapToVPImage(IBitmap bm)
        {
            if (!(bm?.Control is Bitmap bitmap))
            {
                return null;
            }
            lock (bitmap)
            {
                var format = bitmap.PixelFormat;
                if (format != GdiPixelFormat.Format8bppIndexed && format != GdiPixelFormat.Format24bppRgb
                    && format != GdiPixelFormat.Format32bppArgb && format != GdiPixelFormat.Format16bppGrayScale)
                {
                    bitmap = Redraw(bitmap, GdiPixelFormat.Format24bppRgb);
                    format = bitmap.PixelFormat;
                }
                var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, format);
                try
                {
                    switch (format)
                    {
                        case GdiPixelFormat.Format8bppIndexed:
                            return new VPImage8Gray(data.Width, data.Height, data.Stride, data.Scan0);
                        case GdiPixelFormat.Format16bppGrayScale:
                            return new VPImage16Gray(data.Width, data.Height, data.Stride, data.Scan0);
                        case GdiPixelFormat.Format32bppArgb:
                            return new VPImage32Color(data.Width, data.Height, data.Stride, data.Scan0);
                        default:
                            return new VPImage24Color(data.Width, data.Height, data.Stride, data.Scan0);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }

        /// <summary>
        /// Gray images become 8-bit gray bitmaps (16-bit ones by each value's high byte), colour
        /// images 24- or 32-bit ones.
        /// </summary>
        public unsafe IBitmap VPImageToBitmap(IVPImage image)
        {
            GdiPixelFormat format = image is VPImage24Color ? GdiPixelFormat.Format24bppRgb
                : image is VPImage32Color ? GdiPixelFormat.Format32bppArgb
                : GdiPixelFormat.Format8bppIndexed;
            var bitmap = NewBitmap(image.Width, image.Height, format);
            var data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
            try
            {
                if (image.BytePerPixel == 2)
                {
                    var indices = HighBytes(image);
                    for (int y = 0; y < image.Height; y++)
                    {
                        Marshal.Copy(indices, y * image.Width, data.Scan0 + y * data.Stride, image.Width);
                    }
                }
                else
                {
                    int rowBytes = image.Width * image.BytePerPixel;
                    for (int y = 0; y < image.Height; y++)
                    {
                        Buffer.MemoryCopy((void*)(image.DataPtr + y * image.Stride), (void*)(data.Scan0 + y * data.Stride), data.Stride, rowBytes);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return new BitmapContainer(bitmap);
        }

        public IVPImage ImageDataToVPImage(IImageData imageData)
        {
            return BitmapToVPImage(ImageDataToBitmap(imageData));
        }

        /// <summary>
        /// A calibration's zip holds one "&lt;command&gt;.bmp" per step it saved. The image of the
        /// step with the given command's control word, index and P number is read, and the command
        /// it was saved under (with the stand position of that run) is given back; with none, null
        /// and the given command.
        /// </summary>
        public IBitmap LoadCalibBitmapFromZip(string filePath, string command, out string newCommandStr)
        {
            newCommandStr = command;
            using (var zip = new ZipFile(filePath))
            {
                foreach (ZipEntry entry in zip)
                {
                    string fileName = Path.GetFileName(entry.Name);
                    string savedCommand = Path.GetFileNameWithoutExtension(fileName);
                    if (!entry.IsFile || !fileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) || !IsSameStep(savedCommand, command))
                    {
                        continue;
                    }
                    var stream = new MemoryStream();
                    using (var input = zip.GetInputStream(entry))
                    {
                        input.CopyTo(stream);
                    }
                    newCommandStr = savedCommand;
                    return new BitmapContainer(ToSupportedFormat(new Bitmap(stream), true)) { FilePath = filePath };
                }
            }
            return null;
        }

        public bool IsBitmap(Type type)
        {
            return typeof(Bitmap).IsAssignableFrom(type);
        }

        public IZMapData CreateZMapData(ushort[] data, int width, int height, float xResolution, float yResolution, float zResolution)
        {
            return new ZMapData
            {
                Data = data,
                DataWidth = width,
                DataHeight = height,
                XResolution = xResolution,
                YResolution = yResolution,
                ZResolution = zResolution
            };
        }

        /// <summary>
        /// Fields 2 to 4 of a calibration command (control word, index, P number) name its step.
        /// </summary>
        private static bool IsSameStep(string savedCommand, string command)
        {
            var saved = savedCommand.Split(',');
            var asked = command.Split(',');
            if (saved.Length < 5 || asked.Length < 5)
            {
                return false;
            }
            for (int i = 2; i <= 4; i++)
            {
                if (saved[i].Trim() != asked[i].Trim())
                {
                    return false;
                }
            }
            return true;
        }

        private static Bitmap ToSupportedFormat(Bitmap bitmap, bool support32)
        {
            switch (bitmap.PixelFormat)
            {
                case GdiPixelFormat.Format8bppIndexed:
                case GdiPixelFormat.Format24bppRgb:
                    return bitmap;
                case GdiPixelFormat.Format32bppArgb:
                    return support32 ? bitmap : Redraw(bitmap, GdiPixelFormat.Format24bppRgb);
                case GdiPixelFormat.Format32bppRgb:
                case GdiPixelFormat.Format32bppPArgb:
                    return Redraw(bitmap, support32 ? GdiPixelFormat.Format32bppArgb : GdiPixelFormat.Format24bppRgb);
                default:
                    return Redraw(bitmap, GdiPixelFormat.Format24bppRgb);
            }
        }

        private static Bitmap Redraw(Bitmap bitmap, GdiPixelFormat format)
        {
            var result = new Bitmap(bitmap.Width, bitmap.Height, format);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
            return result;
        }

        private static Bitmap NewBitmap(int width, int height, GdiPixelFormat format)
        {
            var bitmap = new Bitmap(width, height, format);
            if (format == GdiPixelFormat.Format8bppIndexed)
            {
                var palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }
            return bitmap;
        }

        /// <summary>
        /// The high byte of each value of a 16-bit image, row by row without padding.
        /// </summary>
        private static unsafe byte[] HighBytes(IVPImage image)
        {
            var result = new byte[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                var row = (ushort*)(image.DataPtr + y * image.Stride);
                for (int x = 0; x < image.Width; x++)
                {
                    result[y * image.Width + x] = (byte)(row[x] >> 8);
                }
            }
            return result;
        }

        private static void FillWriteableBitmap(IImageSource imageSource, Bitmap bitmap, out bool isNewImage)
        {
            lock (bitmap)
            {
                var format = bitmap.PixelFormat;
                if (format != GdiPixelFormat.Format8bppIndexed && format != GdiPixelFormat.Format24bppRgb && format != GdiPixelFormat.Format32bppArgb)
                {
                    bitmap = Redraw(bitmap, GdiPixelFormat.Format32bppArgb);
                    format = bitmap.PixelFormat;
                }
                int bytesPerPixel = format == GdiPixelFormat.Format8bppIndexed ? 1 : format == GdiPixelFormat.Format24bppRgb ? 3 : 4;
                var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, format);
                try
                {
                    Fill(imageSource, bitmap.Width, bitmap.Height, bytesPerPixel, null, data.Scan0, data.Stride, false, out isNewImage);
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
            }
        }

        /// <summary>
        /// Writes the pixels into the container's writeable bitmap, which is replaced by a new one
        /// when asked, or when it is missing or of another size or format. One byte a pixel is
        /// drawn through the palette (gray without one), three as BGR, four as BGRA.
        /// </summary>
        private static void Fill(IImageSource imageSource, int width, int height, int bytesPerPixel, object palette,
            IntPtr pixels, int stride, bool needNewImage, out bool isNewImage)
        {
            var format = bytesPerPixel == 1 ? WpfPixelFormats.Indexed8 : bytesPerPixel == 3 ? WpfPixelFormats.Bgr24 : WpfPixelFormats.Bgra32;
            var bitmap = imageSource.Control as WriteableBitmap;
            isNewImage = needNewImage || bitmap == null || bitmap.PixelWidth != width || bitmap.PixelHeight != height || bitmap.Format != format;
            if (isNewImage)
            {
                bitmap = new WriteableBitmap(width, height, 96, 96, format,
                    bytesPerPixel == 1 ? palette as BitmapPalette ?? BitmapPalettes.Gray256 : null);
                imageSource.SetControl(bitmap);
            }
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride * height, stride);
        }
    }
}
