using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.Do3Think.Tests
{
    public class Do3ThinkTests
    {
        /// <summary>
        /// The camera as the plugin creates it, where the Do3Think driver is not installed: the
        /// camera SDK is never asked, and no camera is listed.
        /// </summary>
        [Fact]
        public void Camera_WithoutDriver_ListsNoCamera()
        {
            var camera = new Do3ThinkCamera();

            Assert.False(Do3ThinkHelper.HasDriver);
            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);
        }
    }
}
