using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;
using static DALMELIO.Dalsa.DalsaEnum;

namespace DALMELIO.Dalsa.Tests
{
    public class DalsaTests
    {
        // The camera as the plugin's creator makes it; its DALSA trigger and line settings are
        // saved and loaded back into a fresh camera.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsDalsaTriggerSettings()
        {
            var setting = (DalsaCameraSetting)new DalsaCamera().Setting;
            setting.DalsaTriggerSelector = DalsaEnumTriggerSelector.FrameBurstStart;
            setting.DalsaTriggerSource = DalsaEnumTriggerSource.rotaryEncoder1;
            setting.DalsaFrameCount = 100;
            setting.DalsaLineDebouncingPeriod = 25;
            setting.DalsaImageTimeout = 2.5;
            var xml = setting.Serialize();

            var loaded = (DalsaCameraSetting)new DalsaCamera().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(DalsaEnumTriggerSelector.FrameBurstStart, loaded.DalsaTriggerSelector);
            Assert.Equal(DalsaEnumTriggerSource.rotaryEncoder1, loaded.DalsaTriggerSource);
            Assert.Equal(100, loaded.DalsaFrameCount);
            Assert.Equal(25, loaded.DalsaLineDebouncingPeriod);
            Assert.Equal(2.5, loaded.DalsaImageTimeout);
        }

        // A setting saved before the DALSA attributes existed loads the numeric defaults, not the
        // values the object held before.
        [Fact]
        public void SettingWithoutDalsaAttributes_LoadsNumericDefaults()
        {
            var bare = new XElement(new DalsaCameraSetting().Serialize());
            bare.Attribute("DalsaFrameCount").Remove();
            bare.Attribute("DalsaImageTimeout").Remove();

            var loaded = new DalsaCameraSetting { DalsaFrameCount = 7, DalsaImageTimeout = 9 };
            loaded.Deserialize(bare);
            Assert.Equal(1, loaded.DalsaFrameCount);
            Assert.Equal(60.0, loaded.DalsaImageTimeout);
        }

        // With no DALSA server installed, opening by "model#serial" finds no camera and says so,
        // and trigger changes are refused as the camera is not online.
        [Fact]
        public void OpenWithNoCamera_FailsAndTriggerChangesAreRefused()
        {
            var visitor = new DalsaCamera().Visitor;
            Assert.False(visitor.Open("Nano-M2590#S1234"));
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:Nano-M2590#S1234", message);

            Assert.Equal(ParamResultEnum.DeviceNotOnline,
                visitor.SetParamValue(DeviceParameterEnum.TriggerSelector, DalsaEnumTriggerSelector.FrameStart));
            Assert.Equal(ParamResultEnum.DeviceNotOnline, visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out _));
        }
    }
}
