using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.UVC.Tests
{
    public class UVCTests
    {
        /// <summary>
        /// The camera as the plugin creates it, on a machine with no USB camera (and no DirectShow
        /// device enumerator): the camera list is empty.
        /// </summary>
        [Fact]
        public void Camera_WithNoUsbCamera_ListsNone()
        {
            var camera = new UVCCamera("UVC");

            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);
        }

        [Fact]
        public void Setting_SavedAndLoaded_KeepsResolutionAndBrightness()
        {
            var setting = new UVCCameraSetting { Resolution = "1280X720", Brightness = 42 };
            XElement saved = setting.Serialize();

            var loaded = new UVCCameraSetting();
            loaded.Deserialize(XElement.Parse(saved.ToString()));
            Assert.Equal("1280X720", loaded.Resolution);
            Assert.Equal(42, loaded.Brightness);
        }
    }
}
