/*
 * Outcomes of creating a device: Success is 0 and each failure is negative, from -1 to -4, so a
 * sign check separates them; each failure carries a TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Models.Base.Specific
{
    public enum DeviceCreatedResultEnum
    {
        [TranslaterDescription("Device.CreateComponentNotInstalled")]
        ComponentNotInstalled = -4,
        [TranslaterDescription("Device.CreateNoLicesence")]
        NoLicesence = -3,
        [TranslaterDescription("Device.CreateDriverNotInstalled")]
        DriverNotInstalled = -2,
        [TranslaterDescription("Device.CreateFailed")]
        Failed = -1,
        Success = 0,
    }
}
