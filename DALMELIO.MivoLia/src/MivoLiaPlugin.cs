/*
 * Registers the MivoLia card with the device factory, its view model creator and a driver check,
 * then marks the plugin initialised.
 */
using DALMELIO.MivoLia.IOCard;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.MivoLia
{
    public class MivoLiaPlugin : IPlugin
    {
        private const string PluginName = "MivoLia";

        public bool IsInitialized { get; set; } = false;

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {

            IDeviceFactoryManager DeviceFactory = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory vmCreatorManager = DeviceFactory.DeviceVMCreatorFactory;
            IDeviceDriverManager deviceDriverMgr = DeviceFactory.DeviceDriverManager;

            // The creator ignores its argument and builds a new card on every call.
            DeviceFactory.RegisterCreator("IOCard.MivoLia", (s) => new MivoLiaIOCard());
            vmCreatorManager.RegisterViewModelCreator(typeof(MivoLiaIOCard),
                 device => new MivoLiaIOCardViewModel(device), device => "Device.IOCard.CommonOperaction.DataTemplate");
            // Driver presence is read from Helper.HasDriver each time the check is called.
            deviceDriverMgr.Register(DeviceTypeEnum.IOCardMivoLia, x => Helper.HasDriver);

            // Reached only if every registration above completed without throwing.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
