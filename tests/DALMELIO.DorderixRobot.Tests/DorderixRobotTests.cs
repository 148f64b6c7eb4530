using System;
using DALMELIO.Core;
using DALMELIO.DorderixRobot.ELLEVEL;
using DALMELIO.DorderixRobot.LinkHou;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.DorderixRobot.Tests
{
    public class DorderixRobotTests
    {
        // The plugin registers its three cameras, one key each, and the device factory creates
        // each from its key: with no camera attached, opening by serial fails, stays closed and
        // names the serial.
        [Fact]
        public void Plugin_CamerasCreatedFromTheirKeys_OpenWithNoCamera_FailsAndNamesTheSerial()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new DorderixRobotPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            foreach (var (name, type) in new[] { ("DorderixRobot", typeof(DorderixCamera)), ("ELLEVEL", typeof(EllevelCamera)), ("LinkHou", typeof(LinkHouCamera)) })
            {
                var camera = (DorderixCamera)factory.Create(new ToolInfo { GroupName = "Camera", Name = name });
                Assert.IsType(type, camera);
                Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
                Assert.False(camera.Visitor.Open("SN42"));
                Assert.False(camera.Visitor.IsOpen);
                camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
                Assert.Equal("Cannot Find Camera. Sn:SN42", message);
            }
        }

        // A trigger source the camera throws on (here a value of the wrong type) is not reported
        // as applied.
        [Fact]
        public void Visitor_TriggerSourceOfTheWrongType_IsNotReportedAsApplied()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var visitor = new ConnectedVisitor(new DorderixCamera { ToolInfo = new ToolInfo { GroupName = "Camera", Name = "DorderixRobot" } });
            visitor.CameraFeatures.HardTriggerSource.IsSupported = true;
            Assert.NotEqual(ParamResultEnum.Success,
                visitor.SetParamValue(DeviceParameterEnum.TriggerSource, "Line1"));
        }

        private class ConnectedVisitor : DorderixCameraVisitor
        {
            public ConnectedVisitor(DorderixCamera camera) : base(camera) { }

            public override bool IsConnected => true;
        }
    }
}
