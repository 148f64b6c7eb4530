using System;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Microsoft.Win32;
using Xunit;

namespace DALMELIO.Do3Think.Tests
{
    public class Do3ThinkTests
    {
        /// <summary>
        /// The plugin registers its camera under "Camera." + its name and the device factory
        /// creates it from that key, where the Do3Think driver is not installed: the camera SDK is
        /// never asked, no camera is listed, and opening by serial fails, stays closed and names
        /// the serial.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithoutDriver_ListsNoneAndDoesNotOpen()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new Do3ThinkPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Do3ThinkCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "Do3Think" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            Assert.False(Do3ThinkHelper.HasDriver);
            Assert.Equal(ParamResultEnum.Success, camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos));
            Assert.Empty((IVPCameraInfo[])infos);

            Assert.False(camera.Visitor.Open("SN42"));
            Assert.False(camera.Visitor.IsOpen);
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:SN42", message);
        }

        /// <summary>
        /// Where the driver is installed (an installed program of that name, here in a registry of
        /// the test's own), creating the camera from its key lists the cameras through the camera
        /// SDK, which finds none, and opening by serial fails. Run in a domain of its own, whose
        /// driver check has not run.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithDriver_ListsTheSdksCameras_NoneHere()
        {
            string store = Path.Combine(Path.GetTempPath(), "Do3ThinkRegistry_" + Guid.NewGuid().ToString("N"));
            string oldStore = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", store);
            var domain = AppDomain.CreateDomain("Do3ThinkDriver", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(CreateAndOpenWithDriver);
                Assert.Equal((true, 0, false, "Cannot Find Camera. Sn:SN42"),
                    ((bool)domain.GetData("HasDriver"), (int)domain.GetData("Cameras"), (bool)domain.GetData("Opened"), (string)domain.GetData("Message")));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", oldStore);
                if (Directory.Exists(store))
                    Directory.Delete(store, true);
            }
        }

        private static void CreateAndOpenWithDriver()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Do3Think"))
                key.SetValue("DisplayName", "Do3Think Camera SDK");
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            new Do3ThinkPlugin().Initialize();

            var camera = (Do3ThinkCamera)factory.Create(new ToolInfo { GroupName = "Camera", Name = "Do3Think" });
            camera.Visitor.GetParamValue(DeviceParameterEnum.AllCameraInfo, out object infos);
            AppDomain.CurrentDomain.SetData("HasDriver", Do3ThinkHelper.HasDriver);
            AppDomain.CurrentDomain.SetData("Cameras", ((IVPCameraInfo[])infos).Length);
            AppDomain.CurrentDomain.SetData("Opened", camera.Visitor.Open("SN42"));
            camera.Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            AppDomain.CurrentDomain.SetData("Message", message);
        }
    }
}
