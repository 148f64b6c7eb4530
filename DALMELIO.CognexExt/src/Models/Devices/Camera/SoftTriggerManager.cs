/*
 * Implements IVpCameraSoftTriggerManager for Cognex cameras, with one Reset overload for the
 * concrete CognexCameraDevice and another for any IVPCameraDevice.
 */
using DALMELIO.Models.Base.Specific.Device;
namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    internal class SoftTriggerManager : IVpCameraSoftTriggerManager
    {
        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public void SoftTrigger(CognexCameraDevice camera)
        {
        }

        public void Reset(CognexCameraDevice camera)
        {
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
        }
    }
}
