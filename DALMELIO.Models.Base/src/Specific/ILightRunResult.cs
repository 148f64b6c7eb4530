/*
 * Extends a device run result with an untyped Result object.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.Specific
{
    public interface ILightRunResult : IDeviceRunResult
    {
        object Result { get; }
    }
}
