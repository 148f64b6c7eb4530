using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using Moq;
using IBitmap = DALMELIO.Core.IBitmap;
using DALMELIO.Windows.Infrastructure.FileSupportService;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using PixelFormat = DALMELIO.Core.PixelFormat;

namespace DALMELIO.Windows.Infrastructure.Tests
{
    public class ImageFileTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "WinInfraTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                bitmap.SetPixel(1, 1, Color.Red);
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        [Fact]
        public void BitmapIsReadFromZipByItsNameFields()
        {
            string folder = NewFolder();
            string zip = Path.Combine(folder, "images.zip");
            using (var zipStream = new ZipOutputStream(File.Create(zip)))
            {
                foreach (var (name, width) in new[] { ("cam1,0,top,3,4.png", 5), ("cam1,0,top,3,5.png", 7) })
                {
                    zipStream.PutNextEntry(new ZipEntry(name));
                    var bytes = Png(width, 2);
                    zipStream.Write(bytes, 0, bytes.Length);
                }
            }

            using (var bitmap = CompressHelper.ReadBitmap(zip, "cam1,9,top,3,5", out string command))
            {
                Assert.Equal(7, bitmap.Width);
                Assert.Equal("cam1,0,top,3,5", command);
            }
            Assert.Null(CompressHelper.ReadBitmap(zip, "cam2,0,top,3,4", out string none));
            Assert.Equal(string.Empty, none);
            Assert.Null(CompressHelper.ReadBitmap(zip, "cam1,0", out _));
            Assert.Null(CompressHelper.ReadBitmap(Path.Combine(folder, "missing.zip"), "cam1,0,top,3,4", out _));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PngBecomesASingleImageIcon()
        {
            var output = new MemoryStream();
            Assert.True(ImageHelper.ConvertPNGToIcon(new MemoryStream(Png(64, 32)), output, 32, true));

            var ico = output.ToArray();
            Assert.Equal(new byte[] { 0, 0, 1, 0, 1, 0, 32, 16 }, new ArraySegment<byte>(ico, 0, 8));
            Assert.Equal(ico.Length - 22, BitConverter.ToInt32(ico, 14));
            Assert.Equal(22, BitConverter.ToInt32(ico, 18));
            using (var embedded = new Bitmap(new MemoryStream(ico, 22, ico.Length - 22)))
            {
                Assert.Equal(new Size(32, 16), embedded.Size);
            }
        }

        [Fact]
        public void GdiBitmapIsWrappedWithFormatAndByteSize()
        {
            var container = new BitmapContainer(new Bitmap(4, 3, System.Drawing.Imaging.PixelFormat.Format8bppIndexed));
            Assert.Equal(PixelFormat.Gray, container.Format);
            Assert.Equal(12, container.Size);

            var argb = new Bitmap(5, 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            argb.SetPixel(4, 1, Color.FromArgb(200, 10, 20, 30));
            container.SetControl(argb);
            Assert.Equal(PixelFormat.RGB32, container.Format);
            Assert.Equal(40, container.Size);
            Assert.Equal(5, ((IBitmap)container).Width);
            Assert.Equal(new VPColor(200, 10, 20, 30), container.GetPixel(4, 1));
            container.Dispose();
        }

        [Fact]
        public void PortraitIconKeepsItsHeightAtTheSize()
        {
            var output = new MemoryStream();
            Assert.True(ImageHelper.ConvertPNGToIcon(new MemoryStream(Png(32, 64)), output, 32, true));
            Assert.Equal(new byte[] { 16, 32 }, new ArraySegment<byte>(output.ToArray(), 6, 2));
        }

        [Fact]
        public void Rgb32BitmapIsClonedAsRgb24()
        {
            var images = new Mock<IImageService>();
            images.Setup(s => s.CreateBitmap(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PixelFormat>()))
                .Returns((int w, int h, PixelFormat f) => new BitmapContainer(new Bitmap(w, h, f == PixelFormat.Gray8
                    ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed : System.Drawing.Imaging.PixelFormat.Format24bppRgb)));
            ServiceManager.Instance.RegisterService(typeof(IImageService), images.Object);
            var rgb32 = new Bitmap(5, 2, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            rgb32.SetPixel(4, 1, Color.FromArgb(10, 20, 30));
            using (var container = new BitmapContainer(rgb32))
            using (var clone = (BitmapContainer)container.Clone())
            {
                Assert.Equal(PixelFormat.RGB24, clone.Format);
                Assert.Equal(new VPColor(255, 10, 20, 30), clone.GetPixel(4, 1));
            }
        }

        [Fact]
        public void RenameCountsPastExistingFiles()
        {
            string folder = NewFolder();
            string path = Path.Combine(folder, "shot.bmp");
            var service = new FileSupportServiceImpl();
            Assert.Equal(path, service.Rename(path));

            File.WriteAllText(path, "");
            File.WriteAllText(Path.Combine(folder, "shot_1.bmp"), "");
            Assert.Equal(Path.Combine(folder, "shot_2.bmp"), service.Rename(path));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RenameGivesTheNewExtension()
        {
            string folder = NewFolder();
            var service = new FileSupportServiceImpl();
            Assert.Equal(Path.Combine(folder, "shot.png"), service.Rename(Path.Combine(folder, "shot.bmp"), ".png"));
            Directory.Delete(folder, true);
        }
    }
}
