/*
 * Switches a Basler camera between free-run grabbing and software-triggered snaps. Enable and
 * Disable only set a flag. While the flag is set, the first SoftTrigger call saves the camera's
 * trigger selector and source, then sets software triggering on acquisition start; that call and
 * each later one fires a trigger. Reset stops grabbing, turns trigger mode off, puts back the
 * saved settings and arms the first-snap setup again.
 */
using System.Threading;
using Basler.Pylon;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Basler
{
    class SoftTriggerManager : IVpCameraSoftTriggerManager
    {
       
        /// <summary>
        /// Stays false from the first soft-triggered snap until Reset, so the camera is set up only
        /// once per cycle.
        /// </summary>
        private bool _isFirstSnap = true;
        private bool _isSoftTrigger;
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource;
        public void Enable()
        {
            _isSoftTrigger = true;
        }
        

        public void Disable()
        {
            _isSoftTrigger = false;
        }

        public void SoftTrigger(BaslerCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                if (_isFirstSnap)
                {
                    var cam = camera._device; 
                    

                    // Captured only on the first snap, so Reset restores the settings from before
                    // soft triggering began.
                    _firstSnapTriggerSelector = camera.TriggerSelector;
                    _firstSnapTriggerSource=camera.TriggerSource;

                    if (camera.TriggerSelector != CameraTiggerSelectorEnum.AcquisitionStart)
                    {
                        camera.TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
                    }

                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
                    camera.TriggerMode = CameraTriggerModeEnum.On;

                    _isFirstSnap = false;
                    Thread.Sleep(30);
                }
                
                camera.ExecuteSoftwareTrigger();             
                
            }
            else
            {

                // With soft triggering off, each call starts the grabber for a single image, using
                // the grabber's own loop.
                camera._device.StreamGrabber.Start(1, GrabStrategy.OneByOne, GrabLoop.ProvidedByStreamGrabber);

            }
        }


        public void Reset(BaslerCameraDevice camera)
        {
            // Only stops grabbing once a first snap has put the camera into software trigger mode.
            if (_isSoftTrigger && !_isFirstSnap)
            {
                if (camera != null)
                {
                    if (camera._device.StreamGrabber.IsGrabbing)
                    {
                        camera._device.StreamGrabber.Stop();
                    }
                }
            }

            if (_isSoftTrigger )
            {
                if (camera != null)
                {
                    camera.TriggerMode = CameraTriggerModeEnum.Off;

                    // The saved values are never cleared, so a Reset with no snap in this cycle
                    // restores those from an earlier cycle.
                    if (_firstSnapTriggerSelector.HasValue)
                    {
                        if (_firstSnapTriggerSelector.Value != camera.TriggerSelector)
                        {
                            camera.TriggerSelector = _firstSnapTriggerSelector.Value;
                        }
                    }

                    if (_firstSnapTriggerSource.HasValue)
                    {
                        camera.TriggerSource = _firstSnapTriggerSource.Value;
                    }
                }            
            }
            _isFirstSnap = true;
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
            if (cameraDevice is BaslerCameraDevice baslerCameraDevice)
            {
                Reset(baslerCameraDevice);
            }
            else
            {
                // A device of another type passes null, which skips all camera changes but still
                // re-arms the first-snap setup.
                Reset((BaslerCameraDevice)null);
            }
        }
    }
}
