/*
 * Identifies a camera by serial number and index.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IVPCameraInfo
    {
        string SN { get; }
        int Index { get; }
    }
}
