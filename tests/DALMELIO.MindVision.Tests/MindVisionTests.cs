using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.MindVision;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;
using static DALMELIO.MindVision.MindVisionEnum;

namespace DALMELIO.MindVision.Tests
{
    public class MindVisionTests
    {
        // The camera as the plugin's creator makes it; its trigger settings are saved and loaded
        // back into a fresh camera.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsTriggerModeAndActivation()
        {
            var setting = (MindVisionSetting)new MindVisionCamera().Setting;
            setting.TriggerMode = MVTriggerModeEnum.FrameStart;
            setting.TriggerActivation = MVTriggerActivationEnum.FallingEdge;
            var xml = setting.Serialize();

            var loaded = (MindVisionSetting)new MindVisionCamera().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(MVTriggerModeEnum.FrameStart, loaded.TriggerMode);
            Assert.Equal(MVTriggerActivationEnum.FallingEdge, loaded.TriggerActivation);
        }

        // Resetting the camera setting brings back the plugin's trigger defaults.
        [Fact]
        public void SettingReset_RestoresContinuousTrigger()
        {
            var setting = (MindVisionSetting)new MindVisionCamera().Setting;
            setting.TriggerMode = MVTriggerModeEnum.FrameStart;
            setting.Reset();
            Assert.Equal(MVTriggerModeEnum.Continuous, setting.TriggerMode);
        }

        // The plugin registers its camera under "Camera.MindVision" and the device factory
        // creates it from that key: with no camera attached, opening by serial fails, stays closed
        // and names the serial.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndNamesTheSerial()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new MindVisionPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<MindVisionCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "MindVision" }));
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
            var device = new MindVisionDevice(new CameraFeatures(), new MindVisionCameraInfo { SN = "SN1" });
            device.Open();
            Assert.False(device.IsOpen);
            Assert.False(device.IsConnected);

            var image = device.GrabImage(50);
            Assert.False(image.IsSuccess);
            Assert.Equal("SnapImageTimeOut", image.ErrorMsg);
        }

        // The visitor reports hard trigger only in FrameStart mode and refuses trigger changes
        // while no camera is connected.
        [Fact]
        public void Visitor_NoHardTriggerByDefault_AndRefusesTriggerModeWhileDisconnected()
        {
            var visitor = new MindVisionCamera().Visitor;
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out object hard));
            Assert.Equal(false, hard);
            Assert.Equal(ParamResultEnum.CameraDontConnected,
                visitor.SetParamValue(DeviceParameterEnum.TriggerMode, MVTriggerModeEnum.FrameStart));
        }

        // A connected camera given a trigger mode of the wrong type: the mode is not applied, so
        // the caller must not be told it was.
        [Fact]
        public void Visitor_TriggerModeOfTheWrongType_IsNotReportedAsApplied()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var visitor = new ConnectedVisitor();
            visitor.CameraFeatures.TriggerMode.IsSupported = true;
            Assert.NotEqual(ParamResultEnum.Success,
                visitor.SetParamValue(DeviceParameterEnum.TriggerMode, "FrameStart"));
        }

        private class ConnectedVisitor : MindVisionVisitor
        {
            public ConnectedVisitor()
                : base(new MindVisionCamera { ToolInfo = new ToolInfo { GroupName = "Camera", Name = "MindVision" } }) { }

            public override bool IsConnected => true;
        }
    }
}
