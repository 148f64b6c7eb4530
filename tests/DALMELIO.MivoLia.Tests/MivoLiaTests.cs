using DALMELIO.Core;
using DALMELIO.MivoLia.IOCard;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using Xunit;

namespace DALMELIO.MivoLia.Tests
{
    public class MivoLiaTests
    {
        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsCardNoAndReverseFlags()
        {
            // Created as the plugin's creator lambda does.
            var setting = (MivoLiaIOCardSetting)new MivoLiaIOCard().Setting;
            setting.CardNo = 3;
            setting.MivoLiaSetting.IsOutputReverse = true;

            var loaded = (MivoLiaIOCardSetting)new MivoLiaIOCard().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(IOCardModelEnum.MivoLiaPCIe_N1616, loaded.Model);
            Assert.Equal(3, loaded.CardNo);
            Assert.True(loaded.MivoLiaSetting.IsOutputReverse);
            Assert.False(loaded.MivoLiaSetting.IsInputReverse);
        }

        // The plugin registers its card under "IOCard.MivoLia" and the device factory creates it
        // from that key: with no card driver, starting fails and reads need a connection.
        [Fact]
        public void Plugin_CardCreatedFromItsKey_StartWithoutDriver_FailsAndReadsNeedConnection()
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new MivoLiaPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var card = Assert.IsType<MivoLiaIOCard>(factory.Create(new ToolInfo { GroupName = "IOCard", Name = "MivoLia" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(card));
            Assert.Equal(ParamResultEnum.OK, card.Visitor.SetParamValue(DeviceParameterEnum.MivoLiaIOCardIsInputReverse, true));
            Assert.Equal(ParamResultEnum.ParamFailed, card.Visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            card.Visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.ErrDeviceNotConnected, card.Visitor.GetParamValue(DeviceParameterEnum.ReadData, new IOInfo("X0", 0), out object _));
        }

        [Fact]
        public void AccessModes_MapToTheCardsInputAndOutputModes()
        {
            Assert.Equal(0, Helper.ConvertToMivoLiaMode(AccessModeEnum.ModeRead));
            Assert.Equal(1, Helper.ConvertToMivoLiaMode(AccessModeEnum.ModeWriteShared));
            Assert.Equal(AccessModeEnum.ModeWrite, Helper.ConvertFromMivoLiaMode(1));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => Helper.ConvertFromMivoLiaMode(2));
        }
    }
}
