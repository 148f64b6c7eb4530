using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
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
    }
}
