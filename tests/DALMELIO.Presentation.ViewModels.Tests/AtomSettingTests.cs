using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Calculator;
using DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// AtomSetting (image acquisition preview, calculator keypad): what the user sees while setting
    /// up a snap or building an expression.
    /// </summary>
    public class AtomSettingTests
    {
        [Fact]
        public void SnapPreview_FileModeShowsOnlyTheLatestFile_FolderModeKeepsEight()
        {
            var preview = new AcqPreviewViewModel { SnapMode = SnapMode.File };
            preview.AddSnapResult("a.bmp");
            var latest = preview.AddSnapResult("b.bmp");
            Assert.Equal(new[] { "b.bmp" }, preview.ImageCollection.Cast<FileImageViewModel>().Select(x => x.FilePath));
            Assert.Same(latest, preview.CurrentImage);
            Assert.True(latest.IsCurrent);

            preview.SnapMode = SnapMode.Folder;
            for (int i = 0; i < 10; i++) preview.AddSnapResult($"{i}.bmp");
            Assert.Equal(8, preview.ImageCollection.Count);
            Assert.Equal("2.bmp", ((FileImageViewModel)preview.ImageCollection[0]).FilePath);

            // Stepping back from the first image wraps round to the last.
            preview.SelectImageIndex = 0;
            preview.OnPreviousCommandExecuted(null);
            Assert.Equal(7, preview.SelectImageIndex);
        }

        [Fact]
        public void SnapPreview_NextOnAnEmptyListDoesNothing()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                // A failing command reports its exception through the message box service.
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), new Mock<IMessageBoxService>(MockBehavior.Strict).Object);
                var preview = new AcqPreviewViewModel { SnapMode = SnapMode.Folder };

                preview.NextCommand.Execute(null);

                Assert.Empty(preview.ImageCollection);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void Calculator_KeysInsertTheirText_KeypadAndPopupDoNotOverlap()
        {
            var board = FunctionFactory.InitBoardFunctions();
            var popup = FunctionFactory.InitPopupFunctions();

            Assert.Empty(board.Select(x => x.MathFunction).Intersect(popup.Select(x => x.MathFunction)));
            Assert.Contains(board, x => x.MathFunction == MathFunction.Delete);
            Assert.Equal("Sin()", board.Single(x => x.MathFunction == MathFunction.Sin).Completion);
            Assert.Equal("Round(,)", popup.Single(x => x.MathFunction == MathFunction.Round).Completion);
        }

        [Fact]
        public void Calculator_ParameterRowWithoutASource_Cleans()
        {
            var row = new RefParameterViewModel(null, null);

            row.Clean();
        }

        [Fact]
        public void ReadData_FormatToggleOnInvalidHex_KeepsTheValueAndTheFormat()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var deviceService = new Mock<IDeviceService>();
                deviceService.SetupGet(s => s.Devices).Returns(new VPList<IDevice>());
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), deviceService.Object);
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
                ServiceManager.Instance.RegisterService(typeof(IFlowPageService), new Mock<IFlowPageService> { DefaultValue = DefaultValue.Mock }.Object);
                ServiceManager.Instance.RegisterService(typeof(IVariableService), new Mock<IVariableService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IRecipeService), new Mock<IRecipeService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
                var setting = new AtomReadDataSetting { CodeHex = "HEX" };
                setting.TargetValue.CustomValue = "zz";
                var atom = new Mock<IAtom> { DefaultValue = DefaultValue.Mock };
                atom.SetupGet(a => a.Setting).Returns(setting);
                var toggle = new AtomSettingReadDataViewModel(atom.Object).Items.OfType<ButtonRefItemControlViewModel>().Single();

                // "zz" is not hex, so it cannot be turned into text.
                ((Command)toggle.ClickCommand).ExecuteAction(null);

                Assert.Equal("HEX", setting.CodeHex);
                Assert.Equal("HEX", toggle.Value);
                Assert.Equal("zz", setting.TargetValue.CustomValue);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
