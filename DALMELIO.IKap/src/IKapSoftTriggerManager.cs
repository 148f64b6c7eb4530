/*
 * Switches an IKap camera into software-triggered frame capture on the first SoftTrigger call and
 * restores its earlier trigger settings on Reset. Enable and Disable set a flag that both
 * SoftTrigger and Reset read; the first triggered snap records the camera's selector and source,
 * and Reset puts them back and re-arms that first-snap step.
 */
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.IKap
{
    /// <summary>
    /// 软触发管理类
    /// </summary>
    internal class IKapSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        private bool _isFirstSnap = true;
        private bool _isSoftTrigger = false;
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector = null;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource = null;
        public void Enable()
        {
            _isSoftTrigger = true;
        }

        public void Disable()
        {
            _isSoftTrigger = false;
        }

        public void SoftTrigger(IKapDevice camera)
        {
            if (_isSoftTrigger)
            {
                // Settings are saved and changed only once per cycle; later calls just fire the
                // trigger until Reset sets _isFirstSnap back to true.
                if (_isFirstSnap)
                {
                    _firstSnapTriggerSelector = camera.TriggerSelector;
                    _firstSnapTriggerSource = camera.TriggerSource;

                    if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                    {
                        camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                    }
                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
                    camera.TriggerMode = CameraTriggerModeEnum.On;
                    _isFirstSnap = false;
                    // A 30 ms pause follows the reconfiguration before the first trigger is fired.
                    Thread.Sleep(30);
                }
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                // With soft triggering disabled, a call stops grabbing instead of triggering.
                camera.StopGrabbing();
            }

        }

        public void Reset(IKapDevice camera)
        {
            if (_isSoftTrigger&&camera!=null)
            {                
                camera.TriggerMode = CameraTriggerModeEnum.Off;
                // The saved values are not cleared here, so a later Reset without a new first snap
                // restores the same ones again.
                if (_firstSnapTriggerSelector.HasValue && _firstSnapTriggerSelector != camera.TriggerSelector)
                {
                    camera.TriggerSelector = _firstSnapTriggerSelector.Value;
                }
                if (_firstSnapTriggerSource.HasValue)
                {
                    camera.TriggerSource= _firstSnapTriggerSource.Value;
                }
            }
            _isFirstSnap = true;
        }

        public void Reset(IVPCameraDevice cameraDevice)
        {
            if(cameraDevice is IKapDevice ikap)
            {
                Reset(ikap);
            }
            else
            {
                // Any other device type is passed on as null, which skips restoring settings but
                // still re-arms the first-snap step.
                Reset((IKapDevice)null);
            }
        }
    }
}
