using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.ZendaDex;
using Xunit;
using Zendadex.Sample;

namespace DALMELIO.ZendaDex.Tests
{
    public class ZendaDexTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsImageTypeAndProfile()
        {
            var setting = new ZendaDex3DSetting { ImageType = ZendaDexImageTypeEnum.Height, Profile = "line.par", Exposure = 250 };
            var loaded = new ZendaDex3DSetting();
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(ZendaDexImageTypeEnum.Height, loaded.ImageType);
            Assert.Equal("line.par", loaded.Profile);
            Assert.Equal(250, loaded.Exposure);

            // Attributes missing from an older file fall back to the defaults.
            var xml = setting.Serialize();
            xml.Attribute("ImageType").Remove();
            xml.Attribute("Profile").Remove();
            loaded.Deserialize(xml);
            Assert.Equal(ZendaDexImageTypeEnum.Height_Intensity, loaded.ImageType);
            Assert.Equal("../../profile/_3D_Snapshot.par", loaded.Profile);
        }

        [Fact]
        public void Open_WithoutSensor_FailsAndParametersNeedConnection()
        {
            // Created as the plugin's creator lambda does.
            var camera = new Camera3DZendaDex();
            camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            camera.Visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.VISITOR_CONNECTED_ERROR, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DImageType, ZendaDexImageTypeEnum.Height));
            Assert.Equal(ParamResultEnum.VISITOR_CONNECTED_ERROR, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DExposure, 100.0));
        }

        [Fact]
        public void ReadZMap_BeforeAnyConnect_ReturnsNoImageInsteadOfThrowing()
        {
            // The default timeout is the one that refreshes the batch count from the sensor.
            var result = new ZendaDex3DDevice(null).ReadZMap(100);
            Assert.Null(result.Result);
        }

        [Fact]
        public void ImageData_JoinsPackagesUntilRequestedRowsArrive()
        {
            var image = new SensorImageData(3);
            image.AddPackage(2, 2, new ushort[] { 1, 2, 3, 4 }, new ushort[] { 5, 6, 7, 8 });
            Assert.False(image.ContainsFullImages());

            // Only width * height values of a package count; a missing intensity array is skipped.
            image.AddPackage(2, 1, new ushort[] { 9, 10, 99 }, null);
            Assert.True(image.ContainsFullImages());
            Assert.Equal(3, image.CurrentHeight);
            Assert.Equal(new ushort[] { 1, 2, 3, 4, 9, 10 }, image.ZMapImage.GetImage());
            Assert.Equal(new ushort[] { 5, 6, 7, 8 }, image.ZMapIntensityImage.GetImage());
        }
    }
}
