using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using ThridLibray;
using Xunit;

namespace DALMELIO.TalvoDor.Tests
{
    public class TalvoDorTests
    {
        // The camera as the plugin's creator makes it; its white balance and demosaic settings
        // are saved and loaded back into a fresh camera.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsWhiteBalanceAndDemosaic()
        {
            var setting = (TalvoDorCameraSetting)new TalvoDorCamera().Setting;
            setting.AutoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Once;
            setting.WhiteBalanceRatioR = 1.25f;
            setting.WhiteBalanceRatioB = 2.5f;
            setting.Demosaic = TalvoDorEnum.DemosaicEnum.Bilinear;
            var xml = setting.Serialize();

            var loaded = (TalvoDorCameraSetting)new TalvoDorCamera().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(TalvoDorEnum.AutoWhiteBalanceEnum.Once, loaded.AutoWhiteBalance);
            Assert.Equal(1.25f, loaded.WhiteBalanceRatioR);
            Assert.Equal(1.0f, loaded.WhiteBalanceRatioG);
            Assert.Equal(2.5f, loaded.WhiteBalanceRatioB);
            Assert.Equal(TalvoDorEnum.DemosaicEnum.Bilinear, loaded.Demosaic);
        }

        // The plugin registers its camera under "Camera.Huaray" and the device factory creates it
        // from that key: with no camera attached, opening by serial fails, stays closed and names
        // the serial.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndNamesTheSerial()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new TalvoDorPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<TalvoDorCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "Huaray" }));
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

        // The visitor answers the cached defaults while no camera is open and refuses white
        // balance changes while disconnected.
        [Fact]
        public void Visitor_AnswersDefaults_AndRefusesWhiteBalanceWhileDisconnected()
        {
            var visitor = new TalvoDorCamera().Visitor;
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.DemosaicEnum, out object demosaic));
            Assert.Equal(TalvoDorEnum.DemosaicEnum.NotSupport, demosaic);
            Assert.Equal(ParamResultEnum.NOT_CONNECTED,
                visitor.SetParamValue(DeviceParameterEnum.AutoWhiteBanlance, TalvoDorEnum.AutoWhiteBalanceEnum.Once));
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
