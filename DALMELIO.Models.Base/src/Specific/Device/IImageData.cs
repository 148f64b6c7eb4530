/*
 * Image result built on IDeviceRunResult, so one snap returns success, error text, size, type and
 * a control object together.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IImageData : IDeviceRunResult
    {
        object Control { get; }
        int Width { get; }
        int Height { get; }
        ImageType Type { get; }
    }
}
