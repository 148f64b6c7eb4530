using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using Xunit;

namespace DALMELIO.Wonsor.Tests
{
    public class Wonsor3DTests
    {
        [Fact]
        public void Setting_SavedAndLoaded_KeepsTriggerSourceAndExposure()
        {
            var camera = new Camera3DWonsor();
            Assert.Equal(DeviceTypeEnum.Camera3DWonsor, camera.DeviceType);
            var setting = (Wonsor3DSetting)camera.Setting;
            setting.Wonsor3DTriggerSource = Wonsor3DTriggerSource.SoftwareTrigger;
            setting.Exposure = 250;
            setting.NetSettings.IP = "127.0.0.1";

            XElement saved = ((ISerialize)setting).Serialize();
            var loaded = (Wonsor3DSetting)new Camera3DWonsor().Setting;
            ((ISerialize)loaded).Deserialize(saved);

            Assert.Equal(Wonsor3DTriggerSource.SoftwareTrigger, loaded.Wonsor3DTriggerSource);
            Assert.Equal(2, loaded.TriggerMode);
            Assert.Equal(250, loaded.Exposure);
            Assert.Equal("127.0.0.1", loaded.NetSettings.IP);
        }

        [Fact]
        public void Open_WithoutScanner_FailsAndReportsNoRange()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // As the factory creates it under the key the plugin registers.
            var camera = new Camera3DWonsor { ToolInfo = new ToolInfo { GroupName = "3D", Name = "Wonsor3D" } };
            var visitor = camera.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            Assert.Equal(ParamResultEnum.Reconnecting, visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out var range));
            Assert.Null(range);
            Assert.Equal(ParamResultEnum.VISITOR_CONNECTED_ERROR, visitor.GetParamValue(DeviceParameterEnum.Camera3DExposure, out _));
        }
    }
}
