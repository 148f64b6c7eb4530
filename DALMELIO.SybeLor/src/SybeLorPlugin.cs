/*
 * Registers the card with the device framework when the plugin loads. It fetches the factory
 * manager from ServiceManager, then registers the device creator, view model creator, device-type
 * map and driver check before setting IsInitialized.
 */
using DALMELIO.Core;
using DALMELIO.SybeLor.IOCard;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.SybeLor
{
    public class SybeLorPlugin : IPlugin
    {
        private const string PluginName = "SybeLor";

        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            IDeviceFactoryManager factoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            IDeviceViewModelCreatorFactory deviceCreatorManager = factoryManager.DeviceVMCreatorFactory;
            IDeviceDriverManager deviceDriverManager = factoryManager.DeviceDriverManager;

            // The key "IOCard.SybeLor" links this creator to the device-type map built below, so
            // both places must use the same string.
            factoryManager.RegisterCreator("IOCard.SybeLor", x => new SybeLorCard());
            // Casts the incoming device to SybeLorCard, so this creator expects only devices made
            // by the creator registered above.
            deviceCreatorManager.RegisterViewModelCreator(typeof(SybeLorCard), (device) => new SybeLorCardViewModel((SybeLorCard)device), null);
            DeviceHelper.BuildMap(DeviceTypeEnum.IOCardSybeLor, "IOCard.SybeLor");
            // Driver availability for this device type is reported through Helper.HasDriver.
            deviceDriverManager.Register(DeviceTypeEnum.IOCardSybeLor, x => Helper.HasDriver);

            this.IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
