/*
 * Lets a 3D camera report its exposure count beside the parameter-enablement flags.
 */
namespace DALMELIO.Models.Base.Specific.Device
{

    public interface I3DEnumExposureCamera : IParameterControl
    {
        int ExposureNumber { get; }
    }
}
