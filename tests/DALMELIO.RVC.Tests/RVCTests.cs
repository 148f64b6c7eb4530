using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.RVC.Tests
{
    public class RVCTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsExposuresAndGains()
        {
            // Created as the plugin's creator lambda does.
            var setting = (RVC3DSetting)new Camera3DRVC().Setting;
            setting.CaptureMode = RVC_CSharp.CaptureMode.LaserBack;
            setting.ExposureNumber = RVC3DExposureNumber.Third;
            setting.Exposure3D_2nd = 40;
            setting.Gain3D_3rd = 2.5f;

            var loaded = (RVC3DSetting)new Camera3DRVC().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(RVC_CSharp.CaptureMode.LaserBack, loaded.CaptureMode);
            Assert.Equal(RVC3DExposureNumber.Third, loaded.ExposureNumber);
            Assert.Equal(40, loaded.Exposure3D_2nd);
            Assert.Equal(2.5f, loaded.Gain3D_3rd);

            // Attributes missing from an older file fall back to the defaults.
            var xml = setting.Serialize();
            xml.Attribute("Exposure3D_2nd").Remove();
            xml.Attribute("ExposureNumber").Remove();
            loaded.Deserialize(xml);
            Assert.Equal(100, loaded.Exposure3D_2nd);
            Assert.Equal(RVC3DExposureNumber.First, loaded.ExposureNumber);
        }

        /// <summary>
        /// The plugin registers its camera under "3D.RVC" and the device factory creates it from
        /// that key: with no camera attached, starting fails and leaves it closed, and the camera's
        /// parameters answer that it is not connected.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithoutCamera_FailsAndParametersNeedConnection()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            // The plugin class is internal: the program's start creates it from the assembly.
            var plugin = (IPlugin)Activator.CreateInstance(typeof(Camera3DRVC).Assembly.GetType("DALMELIO.RVC.RVC3DPlugin"), true);
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Camera3DRVC>(factory.Create(new ToolInfo { GroupName = "3D", Name = "RVC" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");

            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            camera.Visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
            // The exposure the set-3D-parameter atom writes for this camera.
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DExposure3D1, 50.0));
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.SetParamValue(DeviceParameterEnum.Camera3DExposureNumber, 2));
            Assert.Equal(ParamResultEnum.ParameterDeviceNotConnected, camera.Visitor.GetParamValue(DeviceParameterEnum.Camera3DGain3D3D1, out object _));
        }

        /// <summary>
        /// A camera whose open failed is closed as the visitor closes it: disconnect, then destroy.
        /// </summary>
        [Fact]
        public void Device_WhoseOpenFailed_IsDisconnectedAndDestroyedWithoutError()
        {
            var device = new RVC3DDevice(new RVC3DDeviceInfo { IP = "127.0.0.1", SN = "SN1", _device = new RVC_CSharp.Device() });
            device.Connect();
            Assert.False(device.IsConnected);

            device.DisConnect();
            device.Destroy();
        }
    }
}
