using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.DorderixRobotPCIe.Tests
{
    public class DorderixRobotPCIeTests
    {
        // The plugin registers its frame-grabber camera under "Camera.DorderixRobotPCIe" and the
        // device factory creates it from that key: with no card or camera attached, opening by
        // serial fails, stays closed and names the serial.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndNamesTheSerial()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new DorderixRobotPCIePlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<DorderixCameraPCIe>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "DorderixRobotPCIe" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.False(camera.Visitor.Open("SN42"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:SN42", message);
        }

        // A trigger source the camera throws on (here a value of the wrong type) is not reported
        // as applied.
        [Fact]
        public void Visitor_TriggerSourceOfTheWrongType_IsNotReportedAsApplied()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var visitor = new ConnectedVisitor(new DorderixCameraPCIe { ToolInfo = new ToolInfo { GroupName = "Camera", Name = "DorderixRobotPCIe" } });
            visitor.CameraFeatures.HardTriggerSource.IsSupported = true;
            Assert.NotEqual(ParamResultEnum.Success,
                visitor.SetParamValue(DeviceParameterEnum.TriggerSource, "Line1"));
        }

        private class ConnectedVisitor : DorderixCameraPCIeVisitor
        {
            public ConnectedVisitor(DorderixCameraPCIe camera) : base(camera) { }

            public override bool IsConnected => true;
        }
    }
}
