using System.IO;
using System.Linq;
using DALMELIO.Advantech.IOCard;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using Xunit;

namespace DALMELIO.Advantech.Tests
{
    public class AdvantechTests
    {
        // The card catalogue the program reads from ../etc/Device/IOCardConfig.xml under its root.
        static AdvantechTests()
        {
            var root = Path.Combine(Path.GetTempPath(), "advantech-tests", "bin");
            Directory.CreateDirectory(Path.Combine(root, "../etc/Device"));
            File.WriteAllText(Path.Combine(root, "../etc/Device/IOCardConfig.xml"),
                "<IOCardConfig><Vendors><Vendor Name=\"Advantech\">" +
                "<Item Name=\"AdvantechPci1750\" BitNum=\"16\" Protocol=\"Advantech1\" />" +
                "</Vendor></Vendors></IOCardConfig>");
            ServiceManager.AssignRootPath(root);
        }

        [Fact]
        public void Setting_SavedAndLoadedBack_KeepsBothConnectionModes()
        {
            // Created as the plugin's creator lambda does.
            var setting = (AdvantechIOCardSetting)new AdvantechIOCard().Setting;
            setting.IsOffline = true;
            setting.Advantech1Setting.ModuleIndex = ModuleIndexEnum.Index2;
            setting.Advantech1Setting.IsUseProfile = true;
            setting.Advantech1Setting.Profile = "card.xml";
            setting.Advantech2Setting.DeviceDescription = "PCI-1756,BID#1";
            setting.Advantech2Setting.OutputMode = AccessModeEnum.ModeWriteShared;

            var loaded = (AdvantechIOCardSetting)new AdvantechIOCard().Setting;
            loaded.Deserialize(setting.Serialize());
            Assert.Equal(IOCardModelEnum.AdvantechPci1750, loaded.Model);
            Assert.True(loaded.IsOffline);
            Assert.Equal(ModuleIndexEnum.Index2, loaded.Advantech1Setting.ModuleIndex);
            Assert.True(loaded.Advantech1Setting.IsUseProfile);
            Assert.Equal("card.xml", loaded.Advantech1Setting.Profile);
            Assert.Equal("PCI-1756,BID#1", loaded.Advantech2Setting.DeviceDescription);
            Assert.Equal(AccessModeEnum.ModeWriteShared, loaded.Advantech2Setting.OutputMode);
        }

        // The plugin registers its card under "IOCard.AdvantechIO" and the device factory creates
        // it from that key: with no card driver, starting fails, no device is listed and reads
        // answer that the card is not connected.
        [Fact]
        public void Plugin_CardCreatedFromItsKey_StartWithoutDriver_FailsAndListsNoDevices()
        {
            var factory = new DeviceFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IDeviceFactoryManager), factory);
            var plugin = new AdvantechPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var card = Assert.IsType<AdvantechIOCard>(factory.Create(new ToolInfo { GroupName = "IOCard", Name = "AdvantechIO" }));
            Assert.True(factory.DeviceVMCreatorFactory.IsRegister(card));
            Assert.Equal(ParamResultEnum.ParamFailed, card.Visitor.SetParamValue(DeviceParameterEnum.IOCardStart, true));
            card.Visitor.GetParamValue(DeviceParameterEnum.IOCardStart, out bool started);
            Assert.False(started);
            card.Visitor.GetParamValue(DeviceParameterEnum.AdvantechIOCardDeviceDescriptionList, out string[] devices);
            Assert.Empty(devices);
            Assert.Equal(ParamResultEnum.NotConnected, card.Visitor.GetParamValue(DeviceParameterEnum.ReadData, new IOInfo("X0", 0), out object _));
        }

        [Fact]
        public void Offline_WrittenBitReadsBackWithoutTouchingTheCard()
        {
            var card = new AdvantechIOCard();
            card.UpdateInputsOutputs();
            Assert.Equal(16, card.Inputs.Count);
            ((AdvantechIOCardSetting)card.Setting).IsOffline = true;

            Assert.True(card.WriteIO(card.Outputs.First(x => x.BitIndex == 3), true));
            Assert.True(card.ReadIO(card.Inputs.First(x => x.BitIndex == 3)));
            Assert.False(card.ReadIO(card.Inputs.First(x => x.BitIndex == 4)));
        }
    }
}
