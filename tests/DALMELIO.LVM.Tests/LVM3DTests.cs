using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;

namespace DALMELIO.LVM.Tests
{
    public class LVM3DTests
    {
        /// <summary>
        /// The plugin registers its camera under "3D.LVM" and the device factory creates it from
        /// that key, on a machine without the LVM capture software: it lists no camera, starting
        /// fails and leaves it closed, and its capture mode is refused while not connected.
        /// </summary>
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_WithoutDriver_ListsNoneAndDoesNotStart()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            // The plugin class is internal: the program's start creates it from the assembly.
            var plugin = (IPlugin)Activator.CreateInstance(typeof(Camera3DLVM).Assembly.GetType("DALMELIO.LVM.LVM3DPlugin"), true);
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<Camera3DLVM>(factory.Create(new ToolInfo { GroupName = "3D", Name = "LVM" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.Camera3D_Cameras, out object cameras));
            Assert.Empty((string[])cameras);
            visitor.SetParamValue(DeviceParameterEnum.Camera3DIP, "127.0.0.1");
            Assert.Equal(ParamResultEnum.FAIL_UNKNOW, visitor.SetParamValue(DeviceParameterEnum.Camera3DStart, true));
            visitor.GetParamValue(DeviceParameterEnum.Camera3DStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.IllegalCondition, visitor.GetParamValue(DeviceParameterEnum.Camera3DCaptureMode, out object _));
        }
    }
}
