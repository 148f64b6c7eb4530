using System;
using DALMELIO.Core;
using DALMELIO.LeadShine.IOCard;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using Xunit;

namespace DALMELIO.LeadShine.Tests
{
    public class LeadShineTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsCardNoAndReverseFlags()
        {
            // Created as the plugin's creator lambda does.
            var setting = (LeadShineIOCardSetting)new LeadShineIOCard().Setting;
            setting.CardNo = 2;
            setting.leadShineSetting.IsInputReverse = true;

            var loaded = (LeadShineIOCardSetting)new LeadShineIOCard().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(IOCardModelEnum.LeadShineIOC0640, loaded.Model);
            Assert.Equal(2, loaded.CardNo);
            Assert.True(loaded.leadShineSetting.IsInputReverse);
            Assert.False(loaded.leadShineSetting.IsOutputReverse);
        }

        // The plugin registers its card under "IOCard.LeadShine" and the device factory creates
        // it from that key: with no card library, starting fails and reads need a connection.
        [Fact]
        public void Plugin_CardCreatedFromItsKey_StartWithoutCardLibrary_FailsAndReadsNeedConnection()
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            // The plugin class is internal: the program's start creates it from the assembly.
            var plugin = (IPlugin)Activator.CreateInstance(typeof(LeadShineIOCard).Assembly.GetType("DALMELIO.LeadShine.LeadShineIOPlugin"), true);
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var card = Assert.IsType<LeadShineIOCard>(factory.Create(new ToolInfo { GroupName = "IOCard", Name = "LeadShine" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(card));
            card.Visitor.SetParamValue(DeviceParameterEnum.IOCardProtocol, IOCardProtocolEnum.LeadShine);
            Assert.Equal(ParamResultEnum.ParamFailed, card.Visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            card.Visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.DeviceNotConnected, card.Visitor.GetParamValue(DeviceParameterEnum.ReadData, new IOInfo("X0", 0), out object _));
        }

        // Offline, the scanner's first group read comes before any single-line read or write.
        [Fact]
        public void Offline_GroupReadBeforeAnySingleLineCall_Succeeds()
        {
            var card = new LeadShineIOCard();
            var setting = (LeadShineIOCardSetting)card.Setting;
            setting.IsOffline = true;
            for (int i = 0; i < 8; i++)
                setting.Inputs.Add(new IOInfo("X" + i, i));

            Assert.True(card.ReadIOGroup(new LeadShineIOGroupIOInfo { GroupIndex = 0 }, out bool[] values));
            Assert.Equal(8, values.Length);
        }
    }
}
