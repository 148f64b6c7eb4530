/*
 * Registers the LeadShine IO card with the host's device framework. It adds a device creator under
 * the key "IOCard.LeadShine", a view-model creator for that device type, a map from the
 * device-type enum to the same key, and a driver-availability check.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.LeadShine.IOCard;

namespace DALMELIO.LeadShine
{
    internal class LeadShineIOPlugin : IPlugin
    {
        private const string PluginName = "LeadShineIO";

        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            // Each registration below goes through this manager or objects it exposes, so the
            // service must already be registered with ServiceManager before Initialize is called.
            var deviceFactoryMgr = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var deviceVMFactory = deviceFactoryMgr.DeviceVMCreatorFactory;
            var deviceDriverMgr = deviceFactoryMgr.DeviceDriverManager;
            // 注册设备实例
            deviceFactoryMgr.RegisterCreator("IOCard.LeadShine", x => new LeadShineIOCard());
            deviceVMFactory.RegisterViewModelCreator(typeof(LeadShineIOCard), device => new LeadShineIOCardViewModel((LeadShineIOCard)device));
            DeviceHelper.BuildMap(Models.Base.Specific.Device.DeviceTypeEnum.IOCardLeadShineIO, "IOCard.LeadShine");
            // The predicate ignores its argument and returns Helper.HasDriver, which queries WMI
            // only the first time and then answers from its cache.
            deviceDriverMgr.Register(Models.Base.Specific.Device.DeviceTypeEnum.IOCardLeadShineIO, p => Helper.HasDriver);

            // This is set only after every registration above has returned, so an exception in any
            // of them leaves the plugin marked as not initialized.
            IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
