using DALMELIO.Infrastructure.Utilities;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.Phoskey.Tests
{
    public class Phoskey3DTests
    {
        /// <summary>
        /// The sensor as the plugin creates it, where the line-laser SDK is not installed: loading
        /// the SDK fails inside the driver check, so no sensor is listed and starting fails.
        /// </summary>
        [Fact]
        public void Camera_WithoutSdk_ListsNoneAndDoesNotStart()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var camera = new Camera3DPhoskey();
            camera.ToolInfo = new ToolInfo { GroupName = "3D", Name = "Phoskey" };
            var visitor = camera.Visitor;

            Assert.False(Phoskey3DHelper.HasDriver);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras);
            Assert.Empty((string[])cameras);
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            Assert.Equal(ParamResultEnum.Exception, visitor.SetParamValue(DeviceParameterEnum.Camera3DExposureEnum, PhoskeyExposureEnum.ExposureTime_5));
        }

        [Fact]
        public void Setting_SavedAndLoaded_KeepsExposureAndImageType()
        {
            var setting = new Phoskey3DSetting { PhoskeyImageType = PhoskeyImageTypeEnum.Height, BatchPoint = 1200 };
            setting.ExposurePhoskey = (PhoskeyExposureEnum)2;
            XElement saved = setting.Serialize();

            var loaded = new Phoskey3DSetting();
            loaded.Deserialize(XElement.Parse(saved.ToString()));
            Assert.Equal((PhoskeyExposureEnum)2, loaded.ExposurePhoskey);
            Assert.Equal(PhoskeyImageTypeEnum.Height, loaded.PhoskeyImageType);
            Assert.Equal(1200, loaded.BatchPoint);
        }
    }
}
