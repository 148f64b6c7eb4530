/*
 * Registers the Wonsor 3D camera with the application's device factories when Initialize is
 * called. It adds a device creator and a view-model creator, maps the device type to the same key,
 * and adds a driver check. IsInitialized becomes true only after every registration completes, and
 * Uinitialize undoes none of them.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;


namespace DALMELIO.Wonsor
{
    public class Wonsor3DPlugin : IPlugin
    {
        private const string PluginName = "Wonsor3D";

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var deviceFactoryManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var deviceVMCreatorFactory = deviceFactoryManager.DeviceVMCreatorFactory;
            var deviceDriverManager = deviceFactoryManager.DeviceDriverManager;

            // This literal key must equal the one built from PluginName below ("3D." +
            // "Wonsor3D"), or the device type would map to a key with no creator.
            deviceFactoryManager.RegisterCreator("3D.Wonsor3D", _ =>
            {
                return new Camera3DWonsor();
            });
            
            deviceVMCreatorFactory.RegisterViewModelCreator(typeof(Camera3DWonsor), device =>
                    {
                        return new Camera3DWonsorViewModel((ICamera3D)device);
                    }, null);
                    
            DeviceHelper.BuildMap(DeviceTypeEnum.Camera3DWonsor, $"3D.{PluginName}");

            // Driver availability is read from Wonsor3DHelper each time the check runs; the
            // argument is ignored.
            deviceDriverManager.Register(DeviceTypeEnum.Camera3DWonsor, (_) => Wonsor3DHelper.HasDriver);
            
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
