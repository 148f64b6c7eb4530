using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using ThridLibray;
using Xunit;

namespace DALMELIO.TalvoDorCamera.Tests
{
    public class TalvoDorCameraTests
    {
        // The plugin registers its camera under "Camera.TalvoDorCamera" and the device factory
        // creates it from that key: with no camera attached, opening by serial fails, stays closed
        // and names the serial.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndNamesTheSerial()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new TalvoDorPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<TalvoDorCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "TalvoDorCamera" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.False(camera.Visitor.Open("SN42"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:SN42", message);
        }

        // With no camera attached, opening leaves the device closed and a snap ends in the
        // device's own timeout image instead of hanging or throwing.
        [Fact]
        public void OpenWithNoCamera_StaysClosed_AndSnapTimesOut()
        {
            var info = new TalvoDorCameraInfo(new FakeDeviceInfo { Key = "cam-1", SerialNumber = "SN1" });
            var device = new TalvoDorCameraDevice(new CameraFeatures(), info);
            device.Open();
            Assert.False(device.IsOpen);

            var image = device.GrabImage(50);
            Assert.False(image.IsSuccess);
            Assert.Equal("SnapImageTimeOut", image.ErrorMsg);
        }

        private class FakeDeviceInfo : IDeviceInfo
        {
            public string Name { get; set; }
            public string Key { get; set; }
            public string Vendor { get; set; }
            public string Model { get; set; }
            public string Version { get; set; }
            public string SerialNumber { get; set; }
            public int DeviceType { get; set; }
            public uint DeviceTypeEx { get; set; }
            public string ManufactureInfo { get; set; }
            public int Index { get; set; }
        }
    }
}
