using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.Basler.Tests
{
    public class BaslerTests
    {
        // The camera as the plugin's creator makes it: with no pylon camera attached, opening by
        // serial number fails, stays closed and leaves the reason for the user.
        [Fact]
        public void OpenWithNoCamera_FailsAndNamesTheSerialNumber()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var camera = new BaslerCamera();
            Assert.Equal(DeviceTypeEnum.CameraBasler, camera.DeviceType);

            var visitor = camera.Visitor;
            Assert.False(visitor.Open("24101234"));
            Assert.False(visitor.IsOpen);
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Contains("Sn:24101234", (string)message);
        }

        [Fact]
        public void CameraSetting_WithWhiteBalanceOn_KeepsItThroughSaveAndLoad()
        {
            var setting = new BaslerCameraSetting { IsWhiteBalance = true };
            var loaded = new BaslerCameraSetting();
            loaded.Deserialize(setting.Serialize());
            Assert.True(loaded.IsWhiteBalance);
        }

        // The plugin registers its camera, its view model (with no template selector) and its
        // driver check; the device factory then creates the camera from its key.
        [Fact]
        public void Plugin_RegistersItsCamera_WhichTheDeviceFactoryCreatesFromItsKey()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new BaslerPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var tool = new ToolInfo { GroupName = "Camera", Name = "Basler" };
            Assert.True(factory.IsRegistered(tool.Key));
            var camera = factory.Create(tool);
            Assert.IsType<BaslerCamera>(camera);
            Assert.Same(tool, camera.ToolInfo);
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.Null(factory.DeviceVMCreatorFactory.SelectTemplate(camera));
            // No pylon installed here, so the registered check finds no driver; an unregistered
            // device type has none either.
            Assert.False(factory.DeviceDriverManager.IsDriverInstalled(tool.Key));
            Assert.False(factory.DeviceDriverManager.IsDriverInstalled("Camera.Flir"));
        }

        // A setting the camera throws on (here a value of the wrong type) is not reported as applied.
        [Fact]
        public void Visitor_TriggerActivationOfTheWrongType_IsNotReportedAsApplied()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var visitor = new ConnectedVisitor(new BaslerCamera { ToolInfo = new ToolInfo { GroupName = "Camera", Name = "Basler" } });
            visitor.CameraFeatures.HardTriggerActivation.IsSupported = true;
            Assert.NotEqual(ParamResultEnum.Success,
                visitor.SetParamValue(DeviceParameterEnum.HardTriggerActivation, "RisingEdge"));
        }

        private class ConnectedVisitor : BaslerCameraVisitor
        {
            public ConnectedVisitor(BaslerCamera camera) : base(camera) { }

            public override bool IsConnected => true;
        }
    }
}
