/*
 * License permission for devices, valued 0 to 2, with NoLicense as the default and LicenseOK at 2;
 * every value carries a TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Models.Base.Specific
{
    public enum DeviceLicensePermissionEnum
    {
        [TranslaterDescription("DeviceLicensePermission.NoLicense")]
        NoLicense = 0,
        [TranslaterDescription("DeviceLicensePermission.DeviceNumberReachLicenseLimit")]
        DeviceNumberReachLicenseLimit = 1,
        [TranslaterDescription("DeviceLicensePermission.LicenseOK")]
        LicenseOK = 2,
    }
}
