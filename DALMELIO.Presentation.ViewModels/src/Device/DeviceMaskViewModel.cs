/*
 * Decides whether a device view shows a blocking overlay and what text it carries. The constructor
 * checks once whether the device's tool driver is installed and then calls UpdateMaskState, which
 * callers can run again later to refresh the overlays. A missing driver takes priority: the main
 * overlay shows a translated message naming the device, and the authorization overlay is hidden.
 * With a driver present, the device service's permission check decides whether both overlays show
 * or both hide.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Core.Enums;
using System.Dynamic;
using System.Windows.Threading;
using System.Windows.Input;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device.Factory;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class DeviceMaskViewModel : ViewModel
    {
        private readonly IDevice _device;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Set once in the constructor, so the driver check is not repeated when the mask state is
        /// refreshed.
        /// </summary>
        private readonly bool _hasDriver;

        public bool HasDriver
        {
            get
            {
                return _hasDriver;
            }
        }

        public AuthorizeMaskViewModel AuthorizeMaskVm { get; }

        public DeviceMaskViewModel(IDevice device)
        {
            AuthorizeMaskVm = new AuthorizeMaskViewModel();
            _hasDriver = DeviceToolViewModel.CheckDriver(device.ToolInfo.Key);
            _device = device;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            IsVisible = false;
            UpdateMaskState();
        }

        public void UpdateMaskState()
        {
            // The permission check is only reached when a driver exists, so a device lacking both
            // a driver and permission shows just the driver message.
            if (!HasDriver)
            {
                IsVisible = true;
                string message = TranslateHelper.Translate(
                    EnumDescriptionHelper.GetTranslaterDescription(DeviceCreatedResultEnum.DriverNotInstalled));
                // The translated text is used as a format string, with the device display name as
                // argument {0}.
                Description = string.Format(message, _device.DisplayName);
                AuthorizeMaskVm.IsVisible = false;
            }
            else
            {
                var permissionResult = _deviceService.CheckDevicePermission(_device);
                // Any result other than LicenseOK shows both overlays, with the group name and the
                // reason joined by a space.
                if (permissionResult != DeviceLicensePermissionEnum.LicenseOK)
                {
                    // Description is not touched in this branch, so whatever text it held before
                    // stays on the main overlay.
                    IsVisible = true;
                    AuthorizeMaskVm.IsVisible = true;
                    AuthorizeMaskVm.PermissionText =TranslateHelper.Translate(_device.ToolInfo.GroupName) +" "+ TranslateHelper.Translate(EnumDescriptionHelper.GetTranslaterDescription(permissionResult));
                }
                else
                {
                    AuthorizeMaskVm.IsVisible = false;
                    IsVisible = false;
                    Description = string.Empty;
                }
            }
        }
    }
}
