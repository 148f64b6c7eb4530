using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.RVC.Tests
{
    public class RVCTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsExposuresAndGains()
        {
            // Created as the plugin's creator lambda does.
            var setting = (RVC3DSetting)new Camera3DRVC().Setting;
            setting.CaptureMode = RVC_CSharp.CaptureMode.LaserBack;
            setting.ExposureNumber = RVC3DExposureNumber.Third;
            setting.Exposure3D_2nd = 40;
            setting.Gain3D_3rd = 2.5f;

            var loaded = (RVC3DSetting)new Camera3DRVC().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(RVC_CSharp.CaptureMode.LaserBack, loaded.CaptureMode);
            Assert.Equal(RVC3DExposureNumber.Third, loaded.ExposureNumber);
            Assert.Equal(40, loaded.Exposure3D_2nd);
            Assert.Equal(2.5f, loaded.Gain3D_3rd);

            // Attributes missing from an older file fall back to the defaults.
            var xml = setting.Serialize();
            xml.Attribute("Exposure3D_2nd").Remove();
            xml.Attribute("ExposureNumber").Remove();
            loaded.Deserialize(xml);
            Assert.Equal(100, loaded.Exposure3D_2nd);
            Assert.Equal(RVC3DExposureNumber.First, loaded.ExposureNumber);
        }

        [Fact]
        public void Open_WithoutCamera_FailsAndCameraParametersNeedConnection()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // As the factory creates it under the key the plugin registers.
            var camera = new Camera3DRVC { ToolInfo = new ToolInfo { GroupName = "3D", Name = "RVC" } };
            camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            // The exposure the set-3D-parameter atom writes for this camera.
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DExposure3D1, 50.0));
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DExposureNumber, 2));
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.GetParamValue(DeviceParameterEnum.Camera3DGain3D3D1, out object _));
        }
    }
}
