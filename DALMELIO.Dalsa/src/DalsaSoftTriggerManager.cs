using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Dalsa
{
    /// <summary>
    /// Software triggering for a DALSA camera. The device starts the transfer itself (Grab or Snap)
    /// before it asks for a shot, so a shot only fires the camera's software trigger, and only while
    /// software triggering is enabled.
    /// </summary>
    public class DalsaSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        private bool _isSoftTrigger;

        public void Enable()
        {
            _isSoftTrigger = true;
        }

        public void Disable()
        {
            _isSoftTrigger = false;
        }

        public void SoftTrigger(DalsaCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                camera.ExecuteSoftwareTrigger();
            }
        }

        /// <summary>
        /// Nothing of the camera's trigger settings is changed for a shot, so there is nothing to
        /// put back.
        /// </summary>
        public void Reset(IVPCameraDevice cameraDevice)
        {
        }
    }
}
