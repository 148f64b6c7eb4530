using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.Do3Think.Tests
{
    public class Do3ThinkTests
    {
        /// <summary>
        /// The plugin registers its camera under "Camera." + its name and the device factory
        /// creates it from that key, where the Do3Think driver is not installed: the camera SDK is
        /// never asked, no camera is listed, and opening by serial fails, stays closed and names
        /// the serial.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithoutDriver_ListsNoneAndDoesNotOpen()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new Do3ThinkPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Do3ThinkCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "Do3Think" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.False(Do3ThinkHelper.HasDriver);
            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);

            Assert.False(camera.Visitor.Open("SN42"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:SN42", message);
        }
    }
}
