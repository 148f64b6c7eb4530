using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.UVC.Tests
{
    public class UVCTests
    {
        /// <summary>
        /// The plugin registers its camera under "Camera.UVC" and the device factory creates it
        /// from that key, on a machine with no USB camera (and no DirectShow device enumerator):
        /// the camera list is empty, and opening by name fails, stays closed and names it.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithNoUsbCamera_ListsNoneAndDoesNotOpen()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new UVCPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<UVCCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "UVC" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);

            Assert.False(camera.Visitor.Open("USB Camera"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:USB Camera", message);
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

        /// <summary>
        /// A colour frame as the camera's grab loop reads it into a Mat is turned into the bitmap
        /// it hands on, pixel for pixel in the frame's BGR order, and back.
        /// </summary>
        [Fact]
        public void Frame_ConvertedFromMatToBitmapAndBack_KeepsItsPixels()
        {
            using (var frame = new OpenCvSharp.Mat(3, 4, OpenCvSharp.MatType.CV_8UC3, new OpenCvSharp.Scalar(10, 20, 30)))
            {
                frame.Set(1, 2, new OpenCvSharp.Vec3b(200, 100, 50));
                using (var bitmap = OpenCvSharp.Extensions.BitmapConverter.ToBitmap(frame))
                using (var back = OpenCvSharp.Extensions.BitmapConverter.ToMat(bitmap))
                {
                    Assert.Equal(System.Drawing.Imaging.PixelFormat.Format24bppRgb, bitmap.PixelFormat);
                    Assert.Equal(System.Drawing.Color.FromArgb(50, 100, 200), bitmap.GetPixel(2, 1));
                    Assert.Equal(System.Drawing.Color.FromArgb(30, 20, 10), bitmap.GetPixel(0, 0));
                    Assert.Equal(new OpenCvSharp.Vec3b(200, 100, 50), back.At<OpenCvSharp.Vec3b>(1, 2));
                    Assert.Equal(new OpenCvSharp.Vec3b(10, 20, 30), back.At<OpenCvSharp.Vec3b>(2, 3));
                }
            }
        }

        /// <summary>
        /// A grab on a camera that is not connected gives the error image, not an exception.
        /// </summary>
        [Fact]
        public void Grab_BeforeConnect_ReturnsTheErrorImage()
        {
            var device = new UVCCameraDevice(new CameraFeatures(), new UVCCameraInfo { SN = "USB Camera" });
            try
            {
                Assert.Equal("SnapImageFailed", device.GrabImage(2000).ErrorMsg);
            }
            finally
            {
                device.Destroy();
            }
        }
    }
}
