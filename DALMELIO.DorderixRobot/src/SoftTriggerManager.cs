using System.Threading;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobot
{
    /// <summary>
    /// Switches a camera to software triggering on the first shot and puts its trigger settings
    /// back on Reset (its source also on Disable); without software triggering the frame comes
    /// from the camera's own trigger.
    /// </summary>
    internal class SoftTriggerManager : IVpCameraSoftTriggerManager
    {
        private bool _isFirstSnap = true;
        private bool _isSoftTrigger;
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        private DorderixCameraTriggerSourceEnum? _firstSnapTriggerSource;
        private DorderixCameraDevice _firstSnapCamera;

        public void Enable()
        {
            _isSoftTrigger = true;
        }

        /// <summary>
        /// A shot taken since the last Reset left the camera on the software source; the saved
        /// source is put back here, as Reset restores only while soft trigger is on.
        /// </summary>
        public void Disable()
        {
            _isSoftTrigger = false;
            if (!_isFirstSnap && _firstSnapCamera != null && _firstSnapTriggerSource.HasValue)
            {
                _firstSnapCamera.DorderixTriggerSource = _firstSnapTriggerSource.Value;
                _isFirstSnap = true;
            }
        }

        public void SoftTrigger(DorderixCameraDevice camera)
        {
            if (!_isSoftTrigger)
            {
                return;
            }

            if (_isFirstSnap)
            {
                // Saved once per cycle so Reset can put them back.
                _firstSnapCamera = camera;
                _firstSnapTriggerSelector = camera.TriggerSelector;
                _firstSnapTriggerSource = camera.DorderixTriggerSource;
                if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                {
                    camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                }

                camera.DorderixTriggerSource = DorderixCameraTriggerSourceEnum.Software;
                // Trigger mode on registers the image callback and starts grabbing.
                camera.TriggerMode = CameraTriggerModeEnum.On;
                _isFirstSnap = false;
                Thread.Sleep(30);
            }

            camera.ExecuteSoftwareTrigger();
        }

        public void Reset(DorderixCameraDevice camera)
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
                    camera.DorderixTriggerSource = _firstSnapTriggerSource.Value;
                }
            }

            _isFirstSnap = true;
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
            Reset(cameraDevice as DorderixCameraDevice);
        }
    }
}
