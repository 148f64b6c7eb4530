using DALMELIO.Models.Base.Specific.Device;
using ThridLibray;
using Xunit;

namespace DALMELIO.TalvoDorCamera.Tests
{
    public class TalvoDorCameraTests
    {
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
