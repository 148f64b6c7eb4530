/*
 * Case-insensitive substring test on a device's display name; a null device, an empty condition or
 * a null name all yield false.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public static class DeviceExtensions
    {
        public static bool MatchName(this IDevice device, string condition)
        {
            if (device == null || string.IsNullOrEmpty(condition))
            {
                return false;
            }

            return device.DisplayName?.IndexOf(condition, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
