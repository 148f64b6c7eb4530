using DALMELIO.LeadShine.IOCard;
using DALMELIO.Models.Base.Specific.Device;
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

        [Fact]
        public void Start_WithoutCardLibrary_FailsAndReadsNeedConnection()
        {
            var card = new LeadShineIOCard();
            card.Visitor.SetParamValue(DeviceParameterEnum.IOCardProtocol, IOCardProtocolEnum.LeadShine);
            Assert.Equal(ParamResultEnum.ParamFailed, card.Visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            card.Visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.False(started);
            Assert.Equal(ParamResultEnum.DeviceNotConnected, card.Visitor.GetParamValue(DeviceParameterEnum.ReadData, new IOInfo("X0", 0), out object _));
        }
    }
}
