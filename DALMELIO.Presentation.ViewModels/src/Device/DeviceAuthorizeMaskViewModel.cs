/*
 * Shows or hides a licence mask over one device's view. The constructor resolves the device
 * service and checks the permission at once, and UpdateAuthorize can be called again later to
 * re-check it.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;

using ToolInfo = DALMELIO.Models.Base.Specific.ToolInfo;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class DeviceAuthorizeMaskViewModel : AuthorizeMaskViewModel
    {
        private readonly IDevice _device;
        private readonly IDeviceService _deviceService;

        public DeviceAuthorizeMaskViewModel(IDevice device)
        {
            _device = device;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            UpdateAuthorize();
        }

        public void UpdateAuthorize()
        {
            var permission = _deviceService.CheckDevicePermission(_device);
            if (permission == DeviceLicensePermissionEnum.LicenseOK)
            {
                IsVisible = false;
                PermissionText = string.Empty;
            }
            else
            {
                IsVisible = true;
                // The message joins the translated tool group name and the translated description
                // of the failing permission value, with a space between them.
                PermissionText = TranslateHelper.Translate(_device.ToolInfo.GroupName) + " " + TranslateHelper.Translate(EnumDescriptionHelper.GetTranslaterDescription(permission));
            }


        }
    }
}
