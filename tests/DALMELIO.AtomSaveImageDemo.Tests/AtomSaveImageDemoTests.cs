using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.AtomSaveImageDemo.Tests
{
    /// <summary>
    /// The save-image atom: picks the folder and file name for the input image from the run's
    /// result and its setting, hands the image to the image storage service and outputs the path.
    /// </summary>
    public class AtomSaveImageDemoTests : IDisposable
    {
        private static readonly IReferencedDataService RefData;

        /// <summary>What the atoms handed to the image storage service, with the sync flag.</summary>
        private static readonly List<(IStorageContext Context, bool Sync)> Saved = new List<(IStorageContext, bool)>();

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SaveImageDemo_" + Guid.NewGuid().ToString("N"));

        static AtomSaveImageDemoTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            // Time-consuming atoms ask for the cycle-time service after each run.
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
            // The program's image storage service is not part of this plugin; this one records.
            var storage = new Mock<IImageStorageService>();
            storage.Setup(s => s.Save(It.IsAny<IStorageContext>(), It.IsAny<bool>(), It.IsAny<bool>()))
                   .Callback<IStorageContext, bool, bool>((c, sync, _) => Saved.Add((c, sync)));
            ServiceManager.Instance.RegisterService(typeof(IImageStorageService), storage.Object);
        }

        /// <summary>
        /// A save-image atom whose image references the output "Image" of another atom holding a
        /// bitmap, saving by OK/NG result under the given folders with the name "img".
        /// </summary>
        private AtomSaveImageDemo NewAtom(object image, bool result, out AtomSaveImageDemoSetting setting)
        {
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Image", true, typeof(IBitmap), image);
            RefData.AddItem(source);
            var atom = new AtomSaveImageDemo();
            atom.InitAtom(null, 0);
            setting = (AtomSaveImageDemoSetting)atom.Setting;
            setting.SetReference(setting.Image, source.Id, "Image");
            setting.Image.IsReferenceMode = true;
            setting.SaveMode = SaveMode.OKNG;
            setting.Result.CustomValue = result;
            setting.OKFolder.CustomValue = Path.Combine(_folder, "OK");
            setting.NGFolder.CustomValue = Path.Combine(_folder, "NG");
            setting.FileName.CustomValue = "img";
            return atom;
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private static IBitmap NewBitmap() => new BitmapContainer(new Bitmap(4, 3));

        [Fact]
        public void Run_HandsTheImageToStorageInTheResultsFolder_AndOutputsThePath()
        {
            var bitmap = NewBitmap();
            var atom = NewAtom(bitmap, false, out var setting);
            setting.Format = ".jpg";
            Saved.Clear();

            Assert.True(atom.Run(false));

            var expected = Path.Combine(_folder, "NG", "img.jpg");
            var (context, sync) = Assert.Single(Saved);
            var info = Assert.IsType<ImageInfo>(context);
            Assert.Equal(expected, info.FilePath);
            Assert.Equal(ImageFormat.Jpg, info.ImageFormat);
            Assert.Same(bitmap, info.Bitmap);
            Assert.False(info.CanDisposeBitmap);
            Assert.Same(atom, info.Atom);
            Assert.True(sync);
            Assert.True(Directory.Exists(Path.Combine(_folder, "NG")));
            Assert.Equal(expected, atom.OutputItems.GetValueByName("FilePath"));
        }

        [Fact]
        public void SaveLoad_KeepsTheSetting()
        {
            var atom = NewAtom(NewBitmap(), true, out var setting);
            setting.Format = ".jpg";
            setting.CompressionRatio = 40;
            setting.FileNameMode = FileNameMode.Date;
            setting.AdaptionMode = ColorRangeSelfAdaptionMode.EveryTime;
            setting.ColorRangeMaxValue.CustomValue = 1000;

            var loaded = new AtomSaveImageDemo();
            loaded.InitAtom(null, 0);
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));
            var copy = (AtomSaveImageDemoSetting)loaded.Setting;

            Assert.Equal(SaveMode.OKNG, copy.SaveMode);
            Assert.Equal(".jpg", copy.Format);
            Assert.Equal(40, copy.CompressionRatio);
            Assert.Equal(FileNameMode.Date, copy.FileNameMode);
            Assert.Equal(ColorRangeSelfAdaptionMode.EveryTime, copy.AdaptionMode);
            Assert.Equal(1000, copy.ColorRangeMaxValue.CustomValue);
            Assert.Equal(Path.Combine(_folder, "OK"), copy.OKFolder.CustomValue);
            Assert.True(copy.ContainsReference(copy.Image));
            Assert.True(loaded.Validate());
        }

        [Fact]
        public void FileNameAndFolder_FollowModeAndResult()
        {
            // OK result with saving OK images off: nothing is saved, the run still succeeds.
            var atom = NewAtom(NewBitmap(), true, out var setting);
            setting.SaveOK.CustomValue = false;
            Saved.Clear();
            Assert.True(atom.Run(false));
            Assert.Empty(Saved);
            Assert.Equal("", atom.OutputItems.GetValueByName("FilePath"));

            // Date mode names the file by the date format; save-all mode ignores the result.
            setting.SaveMode = SaveMode.All;
            setting.AllFolder.CustomValue = _folder;
            setting.FileNameMode = FileNameMode.Date;
            setting.DateFormat = "yyyy";
            Assert.True(atom.Run(false));
            Assert.Equal(Path.Combine(_folder, DateTime.Now.Year + ".bmp"), ((ImageInfo)Assert.Single(Saved).Context).FilePath);
        }

        [Fact]
        public void MissingImage_FailsTheRun_AndUnsetImageOrNameFailsValidation()
        {
            var atom = NewAtom(null, true, out var setting);
            Saved.Clear();
            Assert.False(atom.Run(false));
            Assert.Empty(Saved);

            var unset = new AtomSaveImageDemo();
            unset.InitAtom(null, 0);
            Assert.False(unset.Validate());

            // A manual file name set to come from a reference that is not linked.
            setting.FileName.IsReferenceMode = true;
            Assert.False(atom.Validate());
            setting.FileNameMode = FileNameMode.Date;
            Assert.True(atom.Validate());
        }
    }
}
