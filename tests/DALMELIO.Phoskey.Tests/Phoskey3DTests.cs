using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.Phoskey.Tests
{
    public class Phoskey3DTests
    {
        /// <summary>
        /// The plugin registers its sensor under "3D.Phoskey" and the device factory creates it
        /// from that key, where the line-laser SDK is not installed: loading the SDK fails inside
        /// the driver check, so no sensor is listed, starting fails and leaves it closed.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithoutSdk_ListsNoneAndDoesNotStart()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new Phoskey3DPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Camera3DPhoskey>(factory.Create(new ToolInfo { GroupName = "3D", Name = "Phoskey" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            Assert.False(Phoskey3DHelper.HasDriver);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras);
            Assert.Empty((string[])cameras);
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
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
