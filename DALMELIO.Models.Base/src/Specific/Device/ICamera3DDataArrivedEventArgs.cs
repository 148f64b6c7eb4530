/*
 * Untyped payload of a 3D camera data event, with its width and height.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface ICamera3DDataArrivedEventArgs
    {
        object Data { get; }

        int Width { get; }

        int Height { get; }
    }
}
