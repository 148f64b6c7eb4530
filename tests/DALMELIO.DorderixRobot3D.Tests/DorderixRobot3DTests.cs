using DALMELIO.Core;
using DALMELIO.DorderixRobot;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.DorderixRobot3D.Tests
{
    public class DorderixRobot3DTests
    {
        // The plugin registers its line-laser camera under "3D.DorderixRobot" and the device
        // factory creates it from that key: with no camera attached, none is listed, starting
        // fails and leaves it closed, and its own parameters answer that it is not connected.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_StartWithNoCamera_FailsAndParametersNeedConnection()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new DorderixRobot3DPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<CameraDorderixRobot3D>(factory.Create(new ToolInfo { GroupName = "3D", Name = "DorderixRobot" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras);
            Assert.Empty((string[])cameras);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.IsNotConnected, visitor.GetParamValue(DeviceParameterEnum.CameraDorderix3DTriggerMode, out object _));
            Assert.Equal(ParamResultEnum.IsNotConnected, visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure, out _));
        }
    }
}
