using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using Xunit;

namespace DALMELIO.WonsorSL.Tests
{
    public class WonsorSLTests
    {
        [Fact]
        public void Setting_SavedAndLoaded_KeepsFractionsAndExposureCount()
        {
            var setting = (WonsorSL3DSetting)new WonsorSLCamera3D().Setting;
            setting.ExposureNumber = WonsorSL3DExposureNumber.Third;
            setting.Gain3D = 2.5;
            setting.DeNoisePixel = 12.5f;
            setting.MaxHeight = 4.25f;
            setting.MinHeight = -3.5f;
            setting.needFillHole = true;

            var loaded = (WonsorSL3DSetting)new WonsorSLCamera3D().Setting;
            ((ISerialize)loaded).Deserialize(((ISerialize)setting).Serialize());

            Assert.Equal(WonsorSL3DExposureNumber.Third, loaded.ExposureNumber);
            Assert.Equal(2.5, loaded.Gain3D);
            Assert.Equal(12.5f, loaded.DeNoisePixel);
            Assert.Equal(4.25f, loaded.MaxHeight);
            Assert.Equal(-3.5f, loaded.MinHeight);
            Assert.True(loaded.needFillHole);
        }

        [Fact]
        public void Open_WithoutCamera_FailsAndItsParametersReportDisconnected()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // As the factory creates it under the key the plugin registers.
            var camera = new WonsorSLCamera3D { ToolInfo = new ToolInfo { GroupName = "3D", Name = "WonsorSL" } };
            Assert.Equal(DeviceTypeEnum.Camera3DWonsorSL, camera.DeviceType);
            var visitor = camera.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "SL-M100-E 0001");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            Assert.Equal(ParamResultEnum.ERR_DEVICE_DISCONECT, visitor.SetParamValue(DeviceParameterEnum.Camera3DMaxHeight, 4.5f));
            Assert.Equal(ParamResultEnum.ERR_DEVICE_DISCONECT, visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure3D1, out _));
        }
    }
}
