/*
 * Plugin entry point that registers the Advantech I/O card with the device factory manager. It
 * adds a device creator keyed "IOCard.AdvantechIO", a view-model creator with a fixed data
 * template key, and a driver check for DeviceTypeEnum.IOCardAdvantechIO, and sets IsInitialized
 * only after all three have run.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Advantech
{
    public class AdvantechPlugin : IPlugin
    {
        private const string PluginName = "Advantech";

        public bool IsInitialized { get; set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            // IDeviceFactoryManager has to be available from the ServiceManager at this point,
            // because its members are used below without a null check.
            var factoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var viewModelCreatorFactory = factoryManager.DeviceVMCreatorFactory;
            var driverManager = factoryManager.DeviceDriverManager;

            Func<IDevice, string> dataTemplateKeyCreator = device => "Device.IOCard.CommonOperaction.DataTemplate";

            ((IValueFactory<string, IDevice>)factoryManager).RegisterCreator("IOCard.AdvantechIO", s => new AdvantechIOCard());
            viewModelCreatorFactory.RegisterViewModelCreator(typeof(AdvantechIOCard), device => new IOCard.AdvantechIOCardViewModel(device), dataTemplateKeyCreator);
            driverManager.Register(DeviceTypeEnum.IOCardAdvantechIO, x => IOCard.Helper.HasDriver);
            IsInitialized = true;
        }

        /// <summary>
        /// Nothing is unregistered here, and IsInitialized stays true.
        /// </summary>
        public void Uinitialize()
        {

        }
    }
}
