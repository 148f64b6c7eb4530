using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using Xunit;

namespace DALMELIO.Wonsor3DLaser.Tests
{
    public class Wonsor3DLaserTests
    {
        [Fact]
        public void Setting_SavedAndLoaded_KeepsTriggerSource()
        {
            var setting = (Wonsor3DSetting)new Camera3DWonsor().Setting;
            setting.Wonsor3DTriggerSource = Wonsor3DTriggerSource.ExternalTrigger;

            var loaded = (Wonsor3DSetting)new Camera3DWonsor().Setting;
            ((ISerialize)loaded).Deserialize(((ISerialize)setting).Serialize());

            Assert.Equal(Wonsor3DTriggerSource.ExternalTrigger, loaded.Wonsor3DTriggerSource);
        }

        [Fact]
        public void Open_WithoutScanner_Fails()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // As the factory creates it under the key the plugin registers.
            var camera = new Camera3DWonsor { ToolInfo = new ToolInfo { GroupName = "3D", Name = "Wonsor3DLaser" } };
            Assert.Equal(DeviceTypeEnum.Camera3DWonsor, camera.DeviceType);
            var visitor = camera.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            Assert.Equal(ParamResultEnum.Reconnecting, visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out _));
        }
    }
}
