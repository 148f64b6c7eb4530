using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.SybeLor.IOCard;
using Xunit;

namespace DALMELIO.SybeLor.Tests
{
    public class SybeLorTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsCardNoAndBothProtocols()
        {
            // Created as the plugin's creator lambda does.
            var setting = (SybeLorCardSetting)new SybeLorCard().Setting;
            setting.CardNo = 2;
            setting.SybeLor1Setting.ModuleIndex = ModuleIndexEnum.Asterisk;
            setting.SybeLor1Setting.IsInputReverse = true;
            setting.SybeLor1Setting.Profile = "card.xml";
            setting.SybeLor2Setting.OutputMode = AccessModeEnum.ModeWriteShared;
            setting.SybeLor2Setting.ModuleIndex = 3;

            var loaded = (SybeLorCardSetting)new SybeLorCard().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(IOCardModelEnum.SybeLor32M01, loaded.Model);
            Assert.Equal(2, loaded.CardNo);
            Assert.Equal(ModuleIndexEnum.Asterisk, loaded.SybeLor1Setting.ModuleIndex);
            Assert.True(loaded.SybeLor1Setting.IsInputReverse);
            Assert.False(loaded.SybeLor1Setting.IsOutputReverse);
            Assert.Equal("card.xml", loaded.SybeLor1Setting.Profile);
            Assert.Equal(AccessModeEnum.ModeWriteShared, loaded.SybeLor2Setting.OutputMode);
            Assert.Equal(3, loaded.SybeLor2Setting.ModuleIndex);
        }

        // The plugin registers its card under "IOCard.SybeLor" and the device factory creates it
        // from that key: with no card present, starting fails and reads need a connection.
        [Fact]
        public void Plugin_CardCreatedFromItsKey_StartWithNoCard_FailsAndReadsNeedConnection()
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new SybeLorPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var card = Assert.IsType<SybeLorCard>(factory.Create(new ToolInfo { GroupName = "IOCard", Name = "SybeLor" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(card));
            var visitor = card.Visitor;
            visitor.SetParamValue(DeviceParameterEnum.IOCardProtocol, IOCardProtocolEnum.SybeLor1);
            Assert.Equal(ParamResultEnum.ParamFailed, visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.NotConnect, visitor.GetParamValue(DeviceParameterEnum.ReadData, new IOInfo("X0", 0), out object _));
        }

        [Fact]
        public void SecondProtocol_OffersItsDeviceAndAccessModes()
        {
            var visitor = new SybeLorCard().Visitor;
            visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardDeviceDescriptionList, out string[] devices);
            Assert.Equal(new[] { "Usb001,BID#0" }, devices);
            visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardDeviceNodeList, out SybeLorDeviceNode[] nodes);
            Assert.Equal(new[] { 0, 1, 2, 3 }, nodes[0].ModulesIndex);
            visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardInputModeList, out AccessModeEnum[] inputs);
            Assert.Equal(new[] { AccessModeEnum.ModeRead }, inputs);
            visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardOutputModeList, out AccessModeEnum[] outputs);
            Assert.Equal(new[] { AccessModeEnum.ModeWrite, AccessModeEnum.ModeWriteWithReset, AccessModeEnum.ModeWriteShared }, outputs);
        }
    }
}
