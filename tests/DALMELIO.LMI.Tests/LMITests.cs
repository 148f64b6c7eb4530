using DALMELIO.Infrastructure.Utilities;
using DALMELIO.LMI.Models.Device;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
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

        // With no sensor on the network, starting the camera fails and the LMI parameters answer
        // that the device is not ready.
        [Fact]
        public void StartWithNoSensor_FailsAndLmiParametersAreNotReady()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // The toolbox entry the host gives the camera it creates for "3D.LMI".
            var visitor = new Camera3DLMI { ToolInfo = new ToolInfo { GroupName = "3D", Name = "LMI" } }.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "192.0.2.7");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));

            Assert.Equal(ParamResultEnum.LMIDeviceNotReady, visitor.GetParamValue(DeviceParameterEnum.CameraLmi3DTriggerSource, out _));
            Assert.Equal(ParamResultEnum.LMIDeviceNotReady, visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure, out _));
        }
    }
}
