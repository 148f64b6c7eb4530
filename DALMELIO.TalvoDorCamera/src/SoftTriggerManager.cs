/*
 * Switches a camera between single-frame grabs and software triggering. Enable and Disable set the
 * mode. The first SoftTrigger in soft mode saves the camera's trigger selector and source, then
 * sets FrameStart, Software and trigger mode On. Later snaps only fire the trigger. Reset writes
 * the saved selector and source back and turns trigger mode off.
 */
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.TalvoDorCamera
{
    internal class SoftTriggerManager : IVpCameraSoftTriggerManager
    {
        /// <summary>
        /// True until the first triggered snap since the last Reset or Disable, which is when the
        /// trigger settings are saved and switched.
        /// </summary>
        bool _isFirstSnap = true;
        private bool _isSoftTrigger;
        /// <summary>
        /// Null until a triggered snap saves it, so Reset skips restoring a value that was never
        /// read.
        /// </summary>
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource;
        /// <summary>
        /// Kept so that Disable can restore the source without being handed a camera.
        /// </summary>
        private TalvoDorCameraDevice _firstSnapCamera;
        public void Enable()
        {
            _isSoftTrigger = true;
        }
        /// <summary>
        /// A snap taken since the last Reset left the camera on the software source; the saved
        /// source is put back here, as Reset restores only while soft trigger is on.
        /// </summary>
        public void Disable()
        {
            _isSoftTrigger = false;
            if (!_isFirstSnap && _firstSnapCamera != null && _firstSnapTriggerSource.HasValue)
            {
                _firstSnapCamera.TriggerSource = _firstSnapTriggerSource.Value;
                _isFirstSnap = true;
            }
        }
        public void SoftTrigger(TalvoDorCameraDevice camera)
        {
            // With soft trigger off, no settings are saved or changed.
            if (_isSoftTrigger)
            {
                if (_isFirstSnap)
                {
                    var parameters = camera._device;
                    _firstSnapCamera = camera;
                    _firstSnapTriggerSelector = camera.TriggerSelector;
                    _firstSnapTriggerSource = camera.TriggerSource;
                    if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                    {
                        camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                    }
                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
                    camera.TriggerMode = CameraTriggerModeEnum.On;
                    _isFirstSnap = false;
                    // The 30 ms pause runs only on this first snap, after the settings change and
                    // before the trigger fires.
                    Thread.Sleep(30);

                }
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                // Each snap starts the stream grabber with 1 instead of firing a trigger.
                camera._device.StreamGrabber.Start(1);
            }
        }

        public void Reset(TalvoDorCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                if (camera != null)
                {
                    // Trigger mode is set to Off rather than restored, since its earlier value is
                    // never saved.
                    camera.TriggerMode = CameraTriggerModeEnum.Off;
                    if (_firstSnapTriggerSelector.HasValue && _firstSnapTriggerSelector.Value != camera.TriggerSelector)
                    {
                        camera.TriggerSelector = _firstSnapTriggerSelector.Value;
                    }
                    if (_firstSnapTriggerSource.HasValue)
                    {
                        camera.TriggerSource = _firstSnapTriggerSource.Value;
                    }
                }
            }
            // Cleared even when soft trigger is off or the camera is null, so the next triggered
            // snap saves fresh settings.
            _isFirstSnap = true;
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
            if(cameraDevice is TalvoDorCameraDevice camera)
            {
                Reset(camera);
            }
            else
            {
                // Other device types still clear the first-snap flag, through the null path that
                // changes no camera settings.
                Reset((TalvoDorCameraDevice)null);
            }
        }
    }
}
