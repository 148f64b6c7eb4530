/*
 * Enables or disables software triggering and resets it against a camera device.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IVpCameraSoftTriggerManager
    {
        void Enable();

        void Disable();

        void Reset(IVPCameraDevice cameraDevice);
    }
}
