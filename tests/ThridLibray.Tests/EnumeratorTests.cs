using ThridLibray;
using Xunit;

namespace ThridLibray.Tests
{
    public class EnumeratorTests
    {
        // The camera plugin lists cameras and opens one by key; with no camera attached the lists
        // are empty and no device is handed out.
        [Fact]
        public void NoCameraAttachedGivesEmptyListsAndNoDevice()
        {
            Assert.Empty(Enumerator.EnumerateDevices());
            Assert.Empty(Enumerator.EnumerateDevices(DeviceType.DEVICE_TYPE_GIGE));
            Assert.Null(Enumerator.EnumerateDevicesArray());
            Assert.Null(Enumerator.GetDeviceByIndex(0));
            Assert.Null(Enumerator.GetDeviceByKey("cam-1"));
            Assert.Null(Enumerator.getDeviceInfoByKey("cam-1"));
        }

        // The plugin reads a GigE camera's address by list index; an index past the list gives an
        // empty record rather than null or an exception.
        [Fact]
        public void GigeInfoPastTheListIsAnEmptyRecord()
        {
            IGigeDeviceInfo info = Enumerator.GigeCameraInfo(3);
            Assert.Equal(string.Empty, info.IpAddress);
            Assert.Equal(string.Empty, info.MacAddress);
        }
    }

    public class ImageBufferTests
    {
        // A disposed buffer no longer holds its block, so a second Dispose frees nothing.
        [Fact]
        public void DisposeReleasesTheBlock()
        {
            var buffer = new ImageBuffer();
            buffer.PrepareBuffer(64);
            buffer.Dispose();
            Assert.False(buffer.Valid);
            buffer.Dispose();
        }
    }

    public class CameraPixelFormatTests
    {
        // Pixel format names as the camera's PixelFormat feature gives them pick the format that
        // RGBFactory converts from; case does not matter and unknown names are undefined.
        [Fact]
        public void FeatureNamesMapToPixelFormats()
        {
            Assert.Equal(GvspPixelFormatType.gvspPixelBayRG8, CameraPixelFormat.FromString("BayerRG8"));
            Assert.Equal(GvspPixelFormatType.gvspPixelMono8, CameraPixelFormat.FromString("mono8"));
            Assert.Equal(GvspPixelFormatType.gvspPixelRGB8, CameraPixelFormat.FromString("RGB8Packed"));
            Assert.Equal(GvspPixelFormatType.pixelTypeUndefined, CameraPixelFormat.FromString("Mono9"));
        }
    }
}
