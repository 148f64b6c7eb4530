/*
 * Decides what a software trigger request does with a camera. While enabled it fires a software
 * trigger; while disabled, which is the starting state, it stops grabbing instead.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.UVC
{
    class UVCSoftTrigger : IVpCameraSoftTriggerManager
    {
        private bool _isSoftTrigger = false;

        public void SoftTrigger(UVCCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                camera.StopGrabbing();
            }
        }

        public void Disable()
        {
            this._isSoftTrigger = false;
        }

        public void Enable()
        {
            this._isSoftTrigger = true;
        }

        public void Reset(UVCCameraDevice camera)
        {

        }

        /// <summary>
        /// Passes UVC devices to the typed overload, and null for any other device.
        /// </summary>
        public void Reset(IVPCameraDevice cameraDevice)
        {
            if (cameraDevice is UVCCameraDevice camera)
            {
                this.Reset(camera);
            }
            else
            {
                this.Reset((UVCCameraDevice)null);
            }
        }
    }

}
