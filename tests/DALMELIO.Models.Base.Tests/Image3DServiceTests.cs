using System.Drawing;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    /// <summary>
    /// The 3D image service as the 3D snap atom calls it for its intensity output and its view model
    /// for the height preview (the 16-bit bitmaps need 16-bit gray GDI+ bitmaps, which Mono lacks).
    /// </summary>
    public class Image3DServiceTests
    {
        [Fact]
        public void SnappedScanBecomesGrey8AndColourBitmaps_ZeroLeftOutOfTheRangeAndBlack()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<IImageService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IImageService), new ImageService());
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            var service = new Image3DService();
            ServiceManager.Instance.RegisterService(typeof(IImage3DService), service);

            var heights = new ushort[] { 0, 1000, 2000, 3000, 3000, 2000, 1000, 0 };
            var intensity = new ushort[] { 0, 10, 40, 70, 70, 40, 10, 0 };
            var path = Path.Combine(Path.GetTempPath(), "Image3DServiceTests.dczmap");
            new DCZMapData { DataWidth = 4, DataHeight = 2, XResolution = 0.01f, YResolution = 0.01f, ZResolution = 0.001f, Data = heights, Intensity = intensity }
                .Save(path, ZMapDataSaveMode.Data | ZMapDataSaveMode.Intensity);
            var atom = new Atom3DSnap();
            atom.InitAtom("Atom_1", 1);
            var setting = (Atom3DSnapSetting)atom.Setting;
            setting.SnapMode = Snap3DMode.File;
            setting.FilePath.CustomValue = path;

            Assert.True(atom.Run(true));
            File.Delete(path);
            var grey = (Bitmap)((IBitmap)atom.OutputItems.GetItemByName(Atom3DSnap.SegOutputIntensityData).Value).Control;
            Assert.Equal(System.Drawing.Imaging.PixelFormat.Format8bppIndexed, grey.PixelFormat);
            Assert.Equal(new[] { 0, 0, 127, 255 }, new[] { R(grey, 0, 0), R(grey, 1, 0), R(grey, 2, 0), R(grey, 3, 0) });
            Assert.Equal(0, R((Bitmap)service.ToGrey8Image2(intensity, 4, 2).Control, 3, 0));

            var scan = (IImage3DData)atom.OutputItems.GetItemByName(Atom3DSnap.SegOutput3DImageData).Value;
            var colour = (Bitmap)service.ToColorImage(scan.Data, scan.Width, scan.Height).Control;
            Assert.Equal(Color.Black.ToArgb(), colour.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), colour.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), colour.GetPixel(3, 0).ToArgb());
            var fixedRange = ((Bitmap)service.ToColorImage2(scan.Data, 4, 2).Control).GetPixel(3, 0);
            Assert.True(fixedRange.R == 0 && fixedRange.G < 64 && fixedRange.B == 255);
        }

        private static int R(Bitmap bitmap, int x, int y) => bitmap.GetPixel(x, y).R;
    }
}
