using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Device;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// The image service's bitmap and image conversions, which the snap atoms and the hand-eye
    /// calibration run through (System.Drawing runs under Mono).
    /// </summary>
    public class ImageServiceTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ImageServiceTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static Bitmap ColourBitmap()
        {
            var bitmap = new Bitmap(3, 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bitmap.SetPixel(2, 1, Color.FromArgb(10, 20, 30));
            return bitmap;
        }

        [Fact]
        public void ImageFileLoadsAndConvertsToThePlatformsImageAndBack()
        {
            var service = new ImageService();
            string file = Path.Combine(NewFolder(), "part.bmp");
            ColourBitmap().Save(file, System.Drawing.Imaging.ImageFormat.Bmp);

            var bitmap = service.LoadBitmapFromFile(file);
            Assert.Equal(DALMELIO.Core.PixelFormat.RGB24, bitmap.Format);
            Assert.Equal(file, bitmap.FilePath);

            var image = Assert.IsType<VPImage24Color>(service.BitmapToVPImage(bitmap));
            Assert.Equal(((byte)30, (byte)20, (byte)10), image.GetPixel(2, 1));
            var back = (Bitmap)service.VPImageToBitmap(image).Control;
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), back.GetPixel(2, 1).ToArgb());

            var camera = new ImageDataImpl(service.CreateBitmap(4, 4, DALMELIO.Core.PixelFormat.Gray8).Control, 4, 4, ImageType.Gray);
            var gray = Assert.IsType<VPImage8Gray>(service.ImageDataToVPImage(camera));
            Assert.Equal(System.Drawing.Imaging.PixelFormat.Format8bppIndexed, ((Bitmap)service.VPImageToBitmap(gray).Control).PixelFormat);
        }

        [Fact]
        public void CalibrationImageIsReadFromItsZipByStep()
        {
            var service = new ImageService();
            string folder = NewFolder();
            string zipFile = Path.Combine(folder, "Calib_20240101.zip");
            using (var zip = new ZipOutputStream(File.Create(zipFile)))
            {
                foreach (var command in new[] { "Calib,1,HNM,1,1,0,0,0", "Calib,1,HNM,1,2,10.5,20,0.5" })
                {
                    zip.PutNextEntry(new ZipEntry(command + ".bmp"));
                    var stream = new MemoryStream();
                    ColourBitmap().Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                    stream.WriteTo(zip);
                }
            }

            var bitmap = service.LoadCalibBitmapFromZip(zipFile, "Calib,1,HNM,1,2,0,0,0", out string saved);
            Assert.Equal("Calib,1,HNM,1,2,10.5,20,0.5", saved);
            Assert.Equal(3, bitmap.Width);

            Assert.Null(service.LoadCalibBitmapFromZip(zipFile, "Calib,1,HNM,1,3,0,0,0", out saved));
            Assert.Equal("Calib,1,HNM,1,3,0,0,0", saved);
        }
    }
}
