/*
 * Camera information that exposes a read-only IP address.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IGigECameraInfo
    {
        string IP { get; }
    }
}
