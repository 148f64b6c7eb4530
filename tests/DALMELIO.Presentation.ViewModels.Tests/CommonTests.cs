using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Common view models: sliders, the reference source filter and picked paths, numeric input
    /// fields and message boxes.
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void Slider_ClampsTheValueAndSendsItOnlyWhenTheDragEnds()
        {
            var vm = new Int32RangeViewModel { MinValue = 0, MaxValue = 255, IsDelayUploadValue = true };
            var sent = 0;
            vm.ValueChanged += (s, e) => sent++;

            vm.Value = 300;
            Assert.Equal(255, vm.Value);
            Assert.Equal(1, sent);

            vm.DragStartCommand.Execute(null);
            vm.Value = -5;
            Assert.Equal(0, vm.Value);
            Assert.Equal(1, sent);
            vm.DragCompleteCommand.Execute(null);
            Assert.Equal(2, sent);
        }

        [Fact]
        public void ReferenceFilter_AllowsEverySourceButTheExcludedOnes()
        {
            var all = RefItemControlViewModel.GetDataSourceFilterExcept();
            var noManual = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource> { DataSource.Manual });

            Assert.True(all.HasFlag(DataSource.Manual | DataSource.SystemVariable | DataSource.AlgoCntrFlowVariable));
            Assert.False(noManual.HasFlag(DataSource.Manual));
            Assert.Equal(all, noManual | DataSource.Manual);
        }

        private class PathPicker : OpenFileDialogRefItemManualContentViewModel
        {
            public string Stored(string root, string picked) => GetRelativeOrAbsolutePath(root, picked);
        }

        [Fact]
        public void PickedPath_IsRelativeOnlyUnderTheProjectFolder()
        {
            var root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "proj");
            var picker = new PathPicker();

            Assert.Equal(System.IO.Path.Combine("img", "a.bmp"), picker.Stored(root, System.IO.Path.Combine(root, "img", "a.bmp")));
            // A sibling folder whose name begins with the project folder's name stays absolute.
            var sibling = System.IO.Path.Combine(root + "2", "a.bmp");
            Assert.Equal(sibling, picker.Stored(root, sibling));
        }

        [Fact]
        public void NumericField_TakesDeviceRangesAsDoubleAndStoresThemInItsOwnType()
        {
            var stored = 0;
            INumbericInputTextBoxViewModel vm = new IntTextBoxHeaderViewModel("Camera.CropX", x => stored = x, () => stored);

            vm.MinValue = 16;
            vm.MaxValue = 4096.4;
            vm.Value = 2.5;

            Assert.Equal(4096, ((IntTextBoxHeaderViewModel)vm).MaxValue);
            Assert.Equal(2, stored);
            Assert.Equal(2d, vm.Value);
        }

        [Fact]
        public void MessageBox_ANoticeHasOneButton_AndItsCloseClosesTheWindow()
        {
            // The solution save's failure asks for RetryCancel, the calculator for Close | Save.
            foreach (var (buttons, result) in new[] { (MessageBoxButtonEnum.Warning, MessageBoxResultExtend.Ok), (MessageBoxButtonEnum.Error, MessageBoxResultExtend.Ok),
                (MessageBoxButtonEnum.RetryCancel, MessageBoxResultExtend.Cancel), (MessageBoxButtonEnum.Close | MessageBoxButtonEnum.Save, MessageBoxResultExtend.Ok) })
            {
                var window = new Mock<IDialogWindow>();
                var box = new MessageBoxViewModel("Title", "Info", buttons, window.Object, null);

                var button = Assert.Single(box.Commands);
                Assert.Same(button.Item1, box.CancelCommand);
                box.CancelCommand.Execute(null);
                window.Verify(w => w.Close());
                Assert.Equal(result, box.MessageBoxResult);
            }
        }
    }
}
