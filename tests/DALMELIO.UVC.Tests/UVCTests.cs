using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.UVC.Tests
{
    public class UVCTests
    {
        /// <summary>
        /// The plugin registers its camera under "Camera.UVC" and the device factory creates it
        /// from that key, on a machine with no USB camera (and no DirectShow device enumerator):
        /// the camera list is empty, and opening by name fails, stays closed and names it.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithNoUsbCamera_ListsNoneAndDoesNotOpen()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new UVCPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<UVCCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "UVC" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);

            Assert.False(camera.Visitor.Open("USB Camera"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:USB Camera", message);
        }

        [Fact]
        public void Setting_SavedAndLoaded_KeepsResolutionAndBrightness()
        {
            var setting = new UVCCameraSetting { Resolution = "1280X720", Brightness = 42 };
            XElement saved = setting.Serialize();

            var loaded = new UVCCameraSetting();
            loaded.Deserialize(XElement.Parse(saved.ToString()));
            Assert.Equal("1280X720", loaded.Resolution);
            Assert.Equal(42, loaded.Brightness);
        }
    }
}
