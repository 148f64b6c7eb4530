using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.MindVision;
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
    }
}
