using System.Threading;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.TalvoDor
{
    /// <summary>
    /// Single-image capture of the camera: by software trigger while enabled, otherwise by
    /// starting the stream grabber for one frame.
    /// </summary>
    internal class SoftTriggerManager : IVpCameraSoftTriggerManager
    {
        /// <summary>
        /// True until the first triggered snap since the last Reset or Disable, which saves the
        /// trigger settings and switches them to software.
        /// </summary>
        private bool _isFirstSnap = true;
        private bool _isSoftTrigger;
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource;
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
            if (_isSoftTrigger)
            {
                if (_isFirstSnap)
                {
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
                    // Lets the trigger settings take effect before the first trigger fires.
                    Thread.Sleep(30);
                }
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                camera._device.StreamGrabber.Start(1);
            }
        }

        public void Reset(TalvoDorCameraDevice camera)
        {
            if (_isSoftTrigger && camera != null)
            {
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
            _isFirstSnap = true;
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
            Reset(cameraDevice as TalvoDorCameraDevice);
        }
    }
}
