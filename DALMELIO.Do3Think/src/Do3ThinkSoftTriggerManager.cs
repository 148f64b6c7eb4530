/*
 * Switches a Do3Think camera to software triggering on the first snap after Enable, fires a
 * software trigger on each snap, and restores the saved trigger settings on Reset. Enable and
 * Disable only flip a flag that SoftTrigger reads, so while disabled a snap stops grabbing
 * instead. The first-snap flag and the two saved values are shared state: SoftTrigger saves and
 * overwrites the camera settings once, and Reset puts them back and re-arms the save.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        bool _isFirstSnap = true;
        bool _isSoftTrigger = false;

        CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        CameraTriggerSourceEnum? _firstSnapTriggerSource;

        public void Disable()
        {
            _isSoftTrigger = false;
        }

        public void Enable()
        {
            _isSoftTrigger = true;
        }

        public void SoftTrigger(Do3ThinkCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                // The camera's selector and source are saved only on the first snap, before they
                // are overwritten, so Reset can restore what the camera had.
                if (_isFirstSnap)
                {
                    this._firstSnapTriggerSelector = camera.TriggerSelector;
                    this._firstSnapTriggerSource = camera.TriggerSource;

                    // FrameStart is used when the camera lists it as a selector; otherwise
                    // AcquisitionStart is used.
                    if (camera.Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                        {
                            camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                        }
                    }
                    else
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.AcquisitionStart)
                        {
                            camera.TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
                        }
                    }

                    camera.TriggerSource = CameraTriggerSourceEnum.TriggerBySoftware;
                    camera.TriggerMode = CameraTriggerModeEnum.On;

                    _isFirstSnap = false;
                    // Waits 30 ms after the settings change, only on the first snap, before the
                    // trigger is sent.
                    System.Threading.Thread.Sleep(30);
                }
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                // When software triggering is disabled, a snap request stops grabbing instead of
                // triggering.
                camera.StopGrabbing();
            }
        }

        public void Reset(Do3ThinkCameraDevice camera)
        {
            if (_isSoftTrigger)
            {
                if (camera != null)
                {
                    camera.TriggerMode = CameraTriggerModeEnum.Off;

                    // The selector is restored only when one was saved and it differs; the source
                    // is restored whenever one was saved. The saved values are not cleared, so a
                    // later Reset without a new first snap reuses them.
                    if (this._firstSnapTriggerSelector.HasValue && this._firstSnapTriggerSelector.Value != camera.TriggerSelector)
                    {
                        camera.TriggerSelector = this._firstSnapTriggerSelector.Value;

                    }

                    if (this._firstSnapTriggerSource.HasValue)
                    {
                        camera.TriggerSource = this._firstSnapTriggerSource.Value;
                    }
                }
            }
            // Runs even for a null camera or when disabled, so the next snap saves settings again.
            _isFirstSnap = true;
        }

        /// <summary>
        /// A device of any other type is treated like null: no settings change, but the first-snap
        /// flag is still re-armed.
        /// </summary>
        public void Reset(IVPCameraDevice cameraDevice)
        {
            var camera = cameraDevice as Do3ThinkCameraDevice;
            if (camera != null)
            {
                this.Reset(camera);
            }
            else
            {
                this.Reset(null as Do3ThinkCameraDevice);
            }
        }
    }
}
