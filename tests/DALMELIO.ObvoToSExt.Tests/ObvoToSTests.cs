using System.Reflection;
using BraveTro;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.ObvoToSExt.Tests
{
    public class ObvoToSTests
    {
        /// <summary>
        /// The plugin registers its camera under "3D.ObvoToS" and the device factory creates it
        /// from that key, on a machine without the camera's USB driver: no camera is listed,
        /// starting fails and leaves it closed, and the camera's own parameters answer "not
        /// connected" while its last-error message stays empty for the engine to fill.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithoutCamera_FailsAndParametersNeedConnection()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new ObvoToSPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Camera3DObvoToS>(factory.Create(new ToolInfo { GroupName = "3D", Name = "ObvoToS" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;

            visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras);
            Assert.Empty((string[])cameras);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "SN0001");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.DeviceNotConnected, visitor.SetParamValue(DeviceParameterEnum.Camera3DObvoToTriggerSource, ObvoToSTriggerSource.HardTriggerI0));
            Assert.Equal(ParamResultEnum.DeviceNotConnected, visitor.SetParamValue(DeviceParameterEnum.Camera3DObvoToExposureMode, MPExposureModeType.AutoNHDR));
            Assert.Equal(ParamResultEnum.DeviceNotConnected, visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure2D, out _));
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out string message));
            Assert.Equal(string.Empty, message);
        }

        /// <summary>
        /// The device's exposure and trigger settings arrive in the SDK as its own values, and the
        /// intensities are held to 0.1 to 100.
        /// </summary>
        [Fact]
        public void DeviceSettings_ReachTheSdkAsItsOwnValues()
        {
            var device = new SizectorSDevice(new SizectorSInfo(default(DeviceInfoStructType)));
            var sensor = (BraveTro.ObvoToS)typeof(SizectorSDevice).GetField("_sensor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);

            device.MPTriggerSource = ObvoToSTriggerSource.HardTriggerI1;
            Assert.Equal(TriggerSourceType.HardTriggerI1, sensor.TriggerSource);
            // The engine's generic trigger mode is the same setting, by number.
            device.TriggerMode = (int)ObvoToSTriggerSource.KeepRunning;
            Assert.Equal(TriggerSourceType.KeepRunning, sensor.TriggerSource);
            Assert.Equal(ObvoToSTriggerSource.KeepRunning, device.MPTriggerSource);

            device.ExposureMode = MPExposureModeType.AutoPHDR;
            device.ExposureNumber = 3;
            Assert.Equal(ExposureModeType.AutoPHDR, sensor.ExposureBasicSetting.ExposureMode);
            Assert.Equal(3, sensor.ExposureBasicSetting.ExposureNumber);
            Assert.Equal(MPExposureModeType.AutoPHDR, device.ExposureMode);

            device.Exposure = 150;
            Assert.Equal(100f, sensor.ExposureIntensity2D);
            device.ExposureIntensity3D_2nd = 0;
            Assert.Equal(0.1f, sensor.ExposureIntensity3D_2nd);
            device.ExposureIntensity3D_3rd = 42.5f;
            Assert.Equal(42.5f, sensor.ExposureIntensity3D_3rd);
        }
    }
}
