/*
 * Registers the ObvoToS 3D camera with the device factory manager taken from ServiceManager: a
 * device creator keyed "3D.ObvoToS", a view-model creator for Camera3DObvoToS, and a driver check
 * for DeviceTypeEnum.Camera3DObvoToS that reads Helper.HasDriver. IsInitialized turns true only
 * after all three registrations return without throwing.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.ObvoToSExt
{
    public class ObvoToSPlugin : IPlugin
    {
        private const string PluginName = "ObvoToS";

        public bool IsInitialized { get; private set; } = false;

        public int GetVersion() => 1;

        public void Initialize()
        {
            var manager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var deviceViewModelCreatorFactory = manager.DeviceVMCreatorFactory;
            var deviceDriverManager = manager.DeviceDriverManager;

            manager.RegisterCreator("3D.ObvoToS", x => new Camera3DObvoToS());

            deviceViewModelCreatorFactory.RegisterViewModelCreator(typeof(Camera3DObvoToS), device => new
                Camera3DObvoToSViewModel((ICamera3D)device), null);
            deviceDriverManager.Register(DeviceTypeEnum.Camera3DObvoToS, _ => Helper.HasDriver);
            this.IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
