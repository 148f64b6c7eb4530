using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.Devices.Camera;
using DALMELIO.Models.Base.Specific.Device;
using Moq;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// A camera of the vision library, as the engine drives it, with no camera connected.
    /// </summary>
    public class CameraDeviceTests
    {
        [Fact]
        public void GrabImage_WhileNotConnected_GivesAFailedImage()
        {
            _ = Engine.Instance;
            var device = new CognexCameraDevice(new CameraFeatures(), new CognexCameraInfo(new Mock<ICogFrameGrabber>().Object));

            var image = device.GrabImage(50);

            Assert.False(image.IsSuccess);
            Assert.Equal("GrabImage Failed Since CogAcqFifo is null", image.ErrorMsg);
        }

        [Fact]
        public void DisConnect_BeforeAnyOpen_LeavesTheCameraClosed()
        {
            _ = Engine.Instance;
            var camera = new CognexCamera();
            var visitor = new CognexCameraVisitor(camera);

            visitor.DisConnect();

            Assert.False(visitor.IsConnected);
            Assert.Equal(DeviceStatus.Closed, camera.Status);
        }

        [Fact]
        public void TriggerMode_WhileNotConnected_IsNotReportedAsApplied()
        {
            _ = Engine.Instance;
            var visitor = new CognexCameraVisitor(new CognexCamera());

            Assert.NotEqual(ParamResultEnum.Success, visitor.SetParamValue(DeviceParameterEnum.TriggerMode, true));
        }
    }
}
