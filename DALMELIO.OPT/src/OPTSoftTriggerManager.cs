/*
 * Switches an OPT device into software-triggered capture on demand and puts its trigger settings
 * back afterwards. While enabled, the first trigger call after a reset saves the device's selector
 * and source and forces FrameStart and Software, and every call fires a trigger; while disabled, a
 * trigger call stops grabbing instead. Reset restores the saved values only while enabled, so it
 * must run before Disable for them to return.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.OPT
{
    /// <summary>
    /// OPT Camera software trigger manager.
    /// </summary>
    class OPTSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        private bool _isSoftTrigger = false;
        /// <summary>
        /// Stays true until the first trigger of a session has recorded and overridden the camera's
        /// settings; only Reset sets it back.
        /// </summary>
        private bool _isFirstSnap = true;
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector = null;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource = null;

        /// <summary>
        /// Enable soft trigger.
        /// </summary>
        public void Enable()
        {
            _isSoftTrigger = true;
        }
        /// <summary>
        /// Disable soft trigger.
        /// </summary>
        public void Disable()
        {
            _isSoftTrigger = false;
        }

        /// <summary>
        /// Execute a camera software trigger.
        /// </summary>
        public void SoftTrigger(OPTDevice camera)
        {
            if (_isSoftTrigger)
            {
                if (this._isFirstSnap)
                {
                    this._firstSnapTriggerSelector = camera.TriggerSelector;
                    this._firstSnapTriggerSource = camera.TriggerSource;
                    // The selector is written only when it differs, while the source is always set
                    // to Software.
                    if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                        camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
                    this._isFirstSnap = false;
                }
                // Execute Software Trigger
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                // Stop grabbing.
                camera.StopGrabbing();
            }
        }

        /// <summary>
        /// Reset camera software trigger state.
        /// </summary>
        public void Reset(OPTDevice camera)
        {
            if (_isSoftTrigger && camera != null)
            {
                // The saved values are not cleared here, so they stay until the next first trigger
                // overwrites them.
                if (this._firstSnapTriggerSelector.HasValue && this._firstSnapTriggerSelector.Value != camera.TriggerSelector)
                {
                    camera.TriggerSelector = this._firstSnapTriggerSelector.Value;
                }
                if (this._firstSnapTriggerSource.HasValue)
                {
                    camera.TriggerSource = this._firstSnapTriggerSource.Value;
                }
            }
            this._isFirstSnap = true;
        }
        public void Reset(IVPCameraDevice cameraDevice)
        {
            OPTDevice deviceMVenum = cameraDevice as OPTDevice;
            if (deviceMVenum != null)
            {
                this.Reset(deviceMVenum);
            }
            else
            {
                // A device of any other type still re-arms the first-trigger state without
                // touching any camera.
                this.Reset((OPTDevice)null);
            }
        }
    }
}
