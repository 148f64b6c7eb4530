/*
 * Plugin entry point that wires OPC UA support into the host's factory registries when Initialize
 * runs. It registers a device creator with its view model and data template key, a driver check,
 * an address validator, and a subscription signal atom with its settings view model. The device
 * and atom factory services must already be available from the service manager when it is called.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.OPC.Atom;
using DALMELIO.OPC.Device;
using DALMELIO.OPC.ViewModels;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC
{
    public class OpcPlugin : IPlugin
    {
        private const string PluginName = "OpcUA";

        public bool IsInitialized { get; private set; }

        public int GetVersion() => 1;

        public void Initialize()
        {
            IDeviceFactoryManager deviceManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();

            IDeviceViewModelCreatorFactory devVmFactory = deviceManager.DeviceVMCreatorFactory;
            IDeviceDriverManager devDriverCreator = deviceManager.DeviceDriverManager;

            // The "PLC.OpcUA" key maps to a new OpcDevice on each call.
            deviceManager.RegisterCreator("PLC.OpcUA", (s) => new OpcDevice());
            devVmFactory.RegisterViewModelCreator(typeof(OpcDevice), (device) => new OpcViewModel(device as OpcDevice), (device) => "Device.PLC.OpcUAOperaction.DataTemplate");

            // The driver predicate returns true for whatever device type it is given.
            devDriverCreator.Register(DeviceTypeEnum.OpcUA, (DeviceTypeEnum d) => { return true; });
            
            PlcAddressValidatorManager.Register(PLCProfinetEnum.Opc_UA, new OpcAddressValidator());

            IAtomFactoryManager atomManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            IAtomSettingViewModelCreatorFactory atomVmFactory = atomManager.AtomSettingVMCreatorFactory;
            atomManager.RegisterCreator("Signal.OpcSubscription", (atom) => new AtomOpcSubscription());
            atomVmFactory.RegisterViewModelCreator(typeof(AtomOpcSubscription), (atom) => new AtomSettingOpcSubscriptionViewModel(atom));

            // Set only once every registration above has returned, so an exception earlier leaves
            // it false.
            IsInitialized = true;
        }

        /// <summary>
        /// Leaves all registrations made by Initialize in place.
        /// </summary>
        public void Uinitialize()
        {
        }
    }
}
