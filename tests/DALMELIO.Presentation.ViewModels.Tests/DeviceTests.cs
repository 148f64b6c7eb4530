using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Presentation.ViewModels.Response;
using DALMELIO.Services.Zalnovio.Response;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    // Device, response and MPA view models (the parts that run without WPF).
    public class DeviceTests
    {
        [Fact]
        public void OfflineModelChecklist_EditsTheCloneAndSavesToTheSource()
        {
            var source = new OfflineSetting();
            var clone = new OfflineSetting();
            clone.ResponseModels.Add(new ResponseModel { ModelID = "A", ModelType = ModelType.Teach });

            var a = new ResponseModelViewModel(clone.ResponseModels, "A", "Atom A");
            var b = new ResponseModelViewModel(clone.ResponseModels, "B", "Atom B");
            bool? raised = null;
            b.CheckedChanged += (s, e) => raised = e;
            Assert.True(a.IsChecked);
            Assert.False(b.IsChecked);

            b.IsChecked = true;
            a.IsChecked = false;

            Assert.True(raised);
            Assert.Empty(source.ResponseModels);
            source.Save(clone);
            var saved = Assert.Single(source.ResponseModels);
            Assert.Equal("B", saved.ModelID);
            Assert.Equal(ModelType.Normal, saved.ModelType);
        }

        [Fact]
        public void PlcStringReadBack_KeepsOnlyPrintableAscii()
        {
            Assert.Equal("AB C~", PlcDeviceAbstractViewModelBase.RemoveNonPrintable("\u0002AB C~\0\r\n\u00e9"));
        }
    }
}
