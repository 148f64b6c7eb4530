using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using Xunit;
using static DALMELIO.Ikap.Camera.IKapEnum;

namespace DALMELIO.IKap.Tests
{
    public class IKapTests
    {
        // The camera as the plugin's creator makes it; its IKap trigger settings are saved and
        // loaded back into a fresh camera.
        [Fact]
        public void SettingSavedAndLoadedBack_KeepsIKapTriggerSettings()
        {
            var setting = (IKapSetting)new IKapCamera().Setting;
            setting.IKapTriggerSelector = IKapEnumTriggerSelector.FrameStart;
            setting.IKapFrameStartTriggerMode = IKapEnumTriggerMode.On;
            setting.IKapTriggerSource = IKapEnumTriggerSource.rotaryEncoder1;
            setting.IKapAreaScanTriggerSource = "Software";
            var xml = setting.Serialize();

            var loaded = (IKapSetting)new IKapCamera().Setting;
            loaded.Deserialize(xml);
            Assert.Equal(IKapEnumTriggerSelector.FrameStart, loaded.IKapTriggerSelector);
            Assert.Equal(IKapEnumTriggerMode.On, loaded.IKapFrameStartTriggerMode);
            Assert.Equal(IKapEnumTriggerSource.rotaryEncoder1, loaded.IKapTriggerSource);
            Assert.Equal("Software", loaded.IKapAreaScanTriggerSource);
        }

        // A setting saved without the area-scan source gets "IO" back, not the value held before.
        [Fact]
        public void SettingWithoutAreaScanSource_LoadsIO()
        {
            var bare = new XElement(new IKapSetting().Serialize());
            bare.Attribute("IKapAreaScanTriggerSource").Remove();

            var loaded = new IKapSetting { IKapAreaScanTriggerSource = "Software" };
            loaded.Deserialize(bare);
            Assert.Equal("IO", loaded.IKapAreaScanTriggerSource);
        }

        // The plugin registers its camera under "Camera.IKap" and the device factory creates it
        // from that key. With no IKap camera present, opening by serial finds none, stays closed
        // and says so; trigger changes are refused as the camera is not connected, while the
        // area-scan source list still reads.
        [Fact]
        public void Plugin_CameraCreatedFromItsKey_OpenWithNoCamera_FailsAndTriggerChangesAreRefused()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new IKapPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var camera = Assert.IsType<IKapCamera>(factory.Create(new ToolInfo { GroupName = "Camera", Name = "IKap" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(camera));
            var visitor = camera.Visitor;
            Assert.False(visitor.Open("CXP_0_1_SN42"));
            Assert.False(visitor.IsOpen);
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out object message);
            Assert.Equal("Cannot Find Camera. Sn:CXP_0_1_SN42", message);

            Assert.Equal(ParamResultEnum.ErrorCameraNotConnected,
                visitor.SetParamValue(DeviceParameterEnum.TriggerSelector, IKapEnumTriggerSelector.LineStart));
            Assert.Equal(ParamResultEnum.ErrorCameraNotConnected, visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out _));
            Assert.Equal(ParamResultEnum.Success, visitor.GetParamValue(DeviceParameterEnum.IKapAreaScanTriggerSourceList, out object sources));
            Assert.Equal(new List<string> { "IO", "Software" }, sources);
        }
    }
}
