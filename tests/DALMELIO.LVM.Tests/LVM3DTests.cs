using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.LVM.Tests
{
    public class LVM3DTests
    {
        /// <summary>
        /// The camera as the plugin creates it, on a machine without the LVM capture software: it
        /// lists no camera and starting it fails without reaching the SDK.
        /// </summary>
        [Fact]
        public void Camera_WithoutDriver_ListsNoneAndDoesNotStart()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var camera = new Camera3DLVM();
            camera.ToolInfo = new ToolInfo { GroupName = "3D", Name = "LVM" };
            var visitor = camera.Visitor;

            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras));
            Assert.Empty((string[])cameras);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            Assert.Equal(ParamResultEnum.IllegalCondition, visitor.GetParamValue(DeviceParameterEnum.Camera3DCaptureMode, out object _));
        }
    }
}
