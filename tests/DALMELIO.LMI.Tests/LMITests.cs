using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.LMI.Models.Device;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.LMI.Tests
{
    public class LMITests
    {
        // The sensor as the plugin's creator makes it; its trigger source is saved and loaded back
        // into a fresh one.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsTriggerSource()
        {
            var setting = (LMI3DSetting)new Camera3DLMI().Setting;
            setting.LMITriggerSource = LMITriggerSource.Encoder;
            var xml = setting.Serialize();

            var loaded = (LMI3DSetting)new Camera3DLMI().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(LMITriggerSource.Encoder, loaded.LMITriggerSource);
        }

        // The plugin registers its sensor under "3D.LMI" and the device factory creates it from
        // that key: with no sensor on the network, starting fails and leaves it closed, and the LMI
        // parameters answer that the device is not ready.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_StartWithNoSensor_FailsAndLmiParametersAreNotReady()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new LMIPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Camera3DLMI>(factory.Create(new ToolInfo { GroupName = "3D", Name = "LMI" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);

            Assert.Equal(ParamResultEnum.LMIDeviceNotReady, visitor.GetParamValue(DeviceParameterEnum.CameraLmi3DTriggerSource, out _));
            Assert.Equal(ParamResultEnum.LMIDeviceNotReady, visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure, out _));
        }
    }
}
