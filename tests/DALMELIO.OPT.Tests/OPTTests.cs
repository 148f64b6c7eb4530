using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.OPT.Tests
{
    public class OPTTests
    {
        // The camera as the plugin's creator makes it; its OPT trigger settings are saved and
        // loaded back into a fresh camera.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsOptTriggerSettings()
        {
            var setting = (OPTSetting)new OPTCamera().Setting;
            setting.OPTTriggerMode = OPTEnum.OPTEnumTriggerMode.On;
            setting.OPTLineStartTriggerMode = OPTEnum.OPTEnumTriggerMode.Off;
            setting.OPTFrameStartTriggerMode = OPTEnum.OPTEnumTriggerMode.On;
            var xml = setting.Serialize();

            var loaded = (OPTSetting)new OPTCamera().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(OPTEnum.OPTEnumTriggerMode.On, loaded.OPTTriggerMode);
            Assert.Equal(OPTEnum.OPTEnumTriggerMode.Off, loaded.OPTLineStartTriggerMode);
            Assert.Equal(OPTEnum.OPTEnumTriggerMode.On, loaded.OPTFrameStartTriggerMode);
        }

        // With no OPT camera found, opening by serial fails and says so; trigger parameters are
        // refused while no camera is connected.
        [Fact]
        public void OpenWithNoCamera_FailsAndTriggerParametersAreRefused()
        {
            var visitor = new OPTCamera().Visitor;
            Assert.False(visitor.Open("[0] U3V: OPT-CC500(SN42)"));
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:[0] U3V: OPT-CC500(SN42)", message);

            Assert.Equal(ParamResultEnum.NonSupported, visitor.SetParamValue(DeviceParameterEnum.TriggerSelector, CameraTiggerSelectorEnum.FrameStart));
            Assert.Equal(ParamResultEnum.NonSupported, visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out _));
        }
    }
}
