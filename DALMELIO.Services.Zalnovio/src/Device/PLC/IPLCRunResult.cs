/*
 * Extends the device run result with an untyped PLC result object.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public interface IPLCRunResult : IDeviceRunResult
    {
        object Result { get; }
    }
}
