/*
 * Flags that tell which settings apply: sampling cycle, batch point and pixel format.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IParameterControl
    {
        bool IsSamplingCycleEnabled { get; }
        bool IsBatchPointEnabled { get; }
        bool IsPixelFormatEnabled { get; }
    }
}
