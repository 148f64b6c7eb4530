/*
 * Registers the WonsorSL 3D camera with the host: Initialize adds a creator for WonsorSLCamera3D
 * under the key "3D.WonsorSL", a view-model creator for that type, the mapping from the device
 * type enum to the same key, and a driver check, then sets IsInitialized.
 */
#region

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Device;

#endregion

namespace DALMELIO.WonsorSL
{
    internal class WonsorSL3DPlugin : IPlugin
    {
        private const string PlugingName = "WonsorSL";
        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            var themeManager = ServiceManager.Instance.GetService<IThemeManager>();
            var vm = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            var vmCreatorFactory = vm.DeviceVMCreatorFactory;
            var driverManager = vm.DeviceDriverManager;
            vm.RegisterCreator("3D.WonsorSL", name => new WonsorSLCamera3D());
            vmCreatorFactory.RegisterViewModelCreator(typeof (WonsorSLCamera3D),
                device => new WonsorSLCamera3DViewModel((ICamera3D) device));
            // Uses the same key as RegisterCreator so that the enum and the creator line up.
            DeviceHelper.BuildMap(DeviceTypeEnum.Camera3DWonsorSL, "3D.WonsorSL");
            // The check passed here returns true for any argument.
            driverManager.Register(DeviceTypeEnum.Camera3DWonsorSL, d => true);
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
