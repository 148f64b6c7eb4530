using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.HalconTools.Models;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using HalconDotNet;
using Moq;
using Xunit;

namespace DALMELIO.HalconTools.Tests
{
    /// <summary>
    /// The Halcon tools: the engine executor runs a procedure of an HDevelop program file, the
    /// record creator builds records to display, the service converts images.
    /// </summary>
    public class HalconToolsTests
    {
        private const string Program = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<hdevelop file_version=""1.2"" halcon_version=""24.11.1.0"">
<procedure name=""main""><interface/><body><l>threshold_area(Image, Region, 128, Area)</l></body></procedure>
<procedure name=""threshold_area"">
<interface>
<io><par name=""Image"" base_type=""iconic"" dimension=""0""/></io>
<oo><par name=""Region"" base_type=""iconic"" dimension=""0""/></oo>
<ic><par name=""MinGray"" base_type=""ctrl"" dimension=""0""/></ic>
<oc><par name=""Area"" base_type=""ctrl"" dimension=""0""/></oc>
</interface>
<body><l>threshold(Image, Region, MinGray, 255)</l><l>area_center(Region, Area, Row, Column)</l></body>
</procedure>
</hdevelop>";

        private static readonly IReferencedDataService RefData;
        private static readonly string Solution;

        static HalconToolsTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);

            Solution = Path.Combine(Path.GetTempPath(), "HalconToolsTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Solution, "hdev"));
            File.WriteAllText(Path.Combine(Solution, "hdev", "threshold.hdev"), Program);
            ServiceManager.AssignRootPath(Solution);
            var zalnovio = new Mock<IZalnovioService>();
            zalnovio.Setup(z => z.ZalnovioFolder).Returns(Solution);
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), zalnovio.Object);
        }

        private static OutputItem Source(Type type, object value)
        {
            var item = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Value", true, type, value);
            RefData.AddItem(item);
            return item;
        }

        private static void Bind(AtomInputSettingBase setting, RefItemBase item, OutputItem source)
        {
            setting.SetReference(item, source.Id, "Value");
            item.IsReferenceMode = true;
        }

        private static VPImage Gray(params byte[] pixels)
        {
            var image = new VPImage8Gray(3, 2);
            Marshal.Copy(pixels, 0, image.DataPtr, pixels.Length);
            return image;
        }

        /// <summary>
        /// An engine executor on the procedure threshold_area of the test's program file, as its
        /// setting page sets it up, with its inputs bound to an image and a number.
        /// </summary>
        private static AtomHalconEngineExcutor NewExecutor()
        {
            var atom = new AtomHalconEngineExcutor();
            atom.InitAtom(null, 0);
            var setting = (AtomHalconEngineExcutorSetting)atom.Setting;
            setting.HdevFileName = Path.Combine("hdev", "threshold.hdev");
            setting.SelectedProcdureName = "threshold_area";
            Assert.True(setting.InitHdevProgram());
            Assert.True(setting.InitHProcedure());
            setting.SyncProcdureInputOutput();
            Bind(setting, setting.InputObjectItemConfigs[0].Item, Source(typeof(IVPImage), Gray(1, 2, 3, 4, 5, 6)));
            Bind(setting, setting.InputTupleItemConfigs[0].Item, Source(typeof(int), 128));
            return atom;
        }

        [Fact]
        public void EngineExecutorSetting_SavesAndLoadsBack_WithItsProcedureParametersAndOutputs()
        {
            var atom = NewExecutor();
            var loaded = new AtomHalconEngineExcutor();
            loaded.InitAtom(null, 0);
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));
            var setting = (AtomHalconEngineExcutorSetting)loaded.Setting;

            Assert.Equal(Path.Combine("hdev", "threshold.hdev"), setting.HdevFileName);
            Assert.True(setting.hdevFileLoadStatus);
            Assert.True(setting.hProcdureLoadStatus);
            Assert.Equal("threshold_area(Image : Region : MinGray : Area)", setting.SelectedProcdureContent.ProcdureDeclaration);
            Assert.Equal("Image", Assert.Single(setting.InputObjectItemConfigs).Name);
            Assert.Equal("MinGray", Assert.Single(setting.InputTupleItemConfigs).Name);
            Assert.Equal(typeof(HObject), Assert.Single(setting.OutputObjectItemConfigs).DataType);
            Assert.Equal(typeof(HTuple), Assert.Single(setting.OutputTupleItemConfigs).DataType);
            Assert.Equal(typeof(HTuple), loaded.OutputItems.GetItemByName("Area").Type);
            Assert.True(loaded.Validate());
        }

        /// <summary>
        /// A missing program file fails the build with the atom's message; with the file, the run
        /// reaches the engine, which cannot execute the procedure, and the atom ends in error.
        /// </summary>
        [Fact]
        public void EngineExecutor_MissingFileFailsValidation_AndARunEndsInErrorWhenTheEngineCannotExecute()
        {
            var missing = new AtomHalconEngineExcutor();
            missing.InitAtom(null, 0);
            ((AtomHalconEngineExcutorSetting)missing.Setting).HdevFileName = "none.hdev";
            Assert.False(missing.Validate());

            var atom = NewExecutor();
            Assert.True(atom.Validate());
            Assert.False(atom.Run(true));
            Assert.Equal(AtomStatus.Error, atom.Status);
            Assert.Contains("cannot be executed", (string)atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));
        }

        [Fact]
        public void RecordCreator_Run_GivesARecordOfTheBackgroundImageWithTheReferencedShapesAndTexts()
        {
            var image = (HImage)new HalconService().VPImageToHalconImage(Gray(1, 2, 3, 4, 5, 6));
            HOperatorSet.GenEmptyObj(out HObject region);
            var atom = new AtomHalconRecordCreator();
            atom.InitAtom(null, 0);
            var setting = atom.mySetting;
            setting.SelectedBackgroundMode = BackgroundMode.HImageMode;
            Bind(setting, setting.RefBackgroundHImage, Source(typeof(HObject), image));
            var shape = setting.CreateRefHObject();
            shape.Color = "red";
            Bind(setting, shape.RefObjectItem, Source(typeof(HObject), region));
            var text = setting.CreateRefText();
            Bind(setting, text.RefTextContent, Source(typeof(string), "OK"));
            Bind(setting, text.RefRow, Source(typeof(double), 10.0));
            Bind(setting, text.RefCol, Source(typeof(double), 20.0));

            Assert.True(atom.Run(true));
            var record = Assert.IsAssignableFrom<IHalconRecord>(atom.OutputItems.GetValueByName(AtomHalconRecordCreator.CONST_OUTPUT_RESULT_RECORD));
            Assert.Same(image, record.Image);
            Assert.Same(region, Assert.Single(record.DisplayObjects).DispHObject);
            Assert.Equal("red", record.DisplayObjects[0].Color);
            var shown = Assert.Single(record.DisplayTexts);
            Assert.Equal(("OK", 10.0, 20.0), (shown.Text, shown.Row, shown.Column));
        }

        /// <summary>
        /// Gray and colour images cross to Halcon and come back as bitmaps with their pixels; the
        /// colour channels keep their order.
        /// </summary>
        [Fact]
        public void Service_ConvertsGrayAndColourImagesToHalconAndBackToBitmaps()
        {
            var service = new HalconService();
            var gray = (Bitmap)service.HalconImageToBitmap(service.VPImageToHalconImage(Gray(1, 2, 3, 4, 5, 6))).Control;
            Assert.Equal((3, 2), (gray.Width, gray.Height));
            Assert.Equal(6, gray.GetPixel(2, 1).R);

            var colour = new VPImage24Color(2, 1);
            Marshal.Copy(new byte[] { 10, 20, 30, 40, 50, 60 }, 0, colour.DataPtr, 6);
            var bitmap = (Bitmap)service.HalconImageToBitmap(service.VPImageToHalconImage(colour)).Control;
            Assert.Equal(Color.FromArgb(30, 20, 10).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(60, 50, 40).ToArgb(), bitmap.GetPixel(1, 0).ToArgb());
            Assert.True(service.IsHalconImage(typeof(HImage)));
        }
    }
}
