/*
 * Reports whether the vendor driver program is installed, checking once and caching the answer.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

public static class Keyence3DHelper
{
    private static bool? _hasDriver;
    public static bool HasDriver
    {
        get
        {
            // The check runs only on the first read; later reads reuse the cached result.
            if (!_hasDriver.HasValue)
            {
                _hasDriver = DriverCheck.HasInstallProgram("Navigator");
            }
            return _hasDriver.Value;
        }
    }
}
