using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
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

        // The plugin registers its camera under "Camera.OPT" and the device factory creates it
        // from that key. With no OPT camera found, opening by serial fails, stays closed and says
        // so; trigger parameters are refused while no camera is connected.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndTriggerParametersAreRefused()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new OPTPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<OPTCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "OPT" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            Assert.False(visitor.Open("[0] U3V: OPT-CC500(SN42)"));
            Assert.False(visitor.IsOpen);
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:[0] U3V: OPT-CC500(SN42)", message);

            Assert.Equal(ParamResultEnum.NonSupported, visitor.SetParamValue(DeviceParameterEnum.TriggerSelector, CameraTiggerSelectorEnum.FrameStart));
            Assert.Equal(ParamResultEnum.NonSupported, visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out _));
        }
    }
}
