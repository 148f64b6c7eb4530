/*
 * Drives software triggering of a DorderixCameraPCIeDevice, with a first-snap setup and a later
 * restore. Enable and Disable gate everything. While enabled, the first SoftTrigger saves the
 * camera's trigger selector and device trigger source. It then switches to FrameStart
 * (ExposureStart when FrameStart is not offered), a software source and trigger mode ON, and
 * fires. Later calls only set the mode ON again before firing. Reset turns the trigger mode OFF,
 * restores the saved selector and source, and re-arms the first-snap path, so the expected order
 * is Enable, SoftTrigger one or more times, then Reset.
 */
using System.Linq;
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// 软触发管理类
    /// </summary>
    internal class DorderixCameraPCIeSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        /// <summary>
        /// 是否软触发
        /// </summary>
        private bool _isSoftTrigger = false;

        /// <summary>
        /// Does not re-arm _isFirstSnap; only Reset does that.
        /// </summary>
        public void Enable()
        {

            _isSoftTrigger = true;
        }

        public void Disable()
        {
            _isSoftTrigger = false;
        }

        /// <summary> 
        /// 软触发一次
        /// </summary>
        public void SoftTrigger(DorderixCameraPCIeDevice camera)
        {
            // While disabled, the call returns without touching the camera and fires no trigger.
            if (_isSoftTrigger)
            {
                if (_isFirstSnap)
                {
                    // Saved only on the first snap, so Reset restores the values from before that
                    // snap, even if they change between later snaps.
                    _firstSnapTriggerSelector = camera.TriggerSelector;
                    _firstSnapTriggerSource = camera.DorderixCameraPCIeTriggerSource;

                    if (camera.Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                        {
                            camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                        }
                    }
					else
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.ExposureStart)
                        {
                            camera.TriggerSelector = CameraTiggerSelectorEnum.ExposureStart;
                        }
                    }                   

                    //软触发方式
                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
					camera.TriggerMode = CameraTriggerModeEnum.ON;                    
                    _isFirstSnap = false;

                    Thread.Sleep(30);
                }
                else
                {
					// Trigger mode is set ON before every later trigger as well, not just on the
					// first.
					camera.TriggerMode = CameraTriggerModeEnum.ON;
                    //方便客户端参数设置在临拍的情况下亦能刷卡拍到最新的图：软触发前切触发模式能强制把当前流flush掉
                    Thread.Sleep(10);
                }
                

                // Reached on both paths, after the camera is set up.
                camera.ExecuteSoftwareTrigger();
            }
        }

        public void Reset(DorderixCameraPCIeDevice camera)
        {
            // With a null camera or while disabled, nothing is restored, but _isFirstSnap is still
            // set back to true below. The saved fields are never cleared, so HasValue stays true
            // from an earlier run.
            if (_isSoftTrigger && camera != null)
            {
                //恢复Trigger
                camera.TriggerMode = CameraTriggerModeEnum.OFF;

                //恢复Trigger选择器
                if (_firstSnapTriggerSelector.HasValue &&
                    _firstSnapTriggerSelector.Value != camera.TriggerSelector)
                {
                    // Written only when it differs from the current selector, so an unchanged
                    // selector is not set again.
                    camera.TriggerSelector = _firstSnapTriggerSelector.Value;
                }

                //恢复Trigger源
                if (_firstSnapTriggerSource.HasValue)
                {
                    camera.DorderixCameraPCIeTriggerSource = _firstSnapTriggerSource.Value;
                }                
            }

            _isFirstSnap = true;
        }

        /// <summary>
        /// 重置成未软触发状态
        /// </summary>
        public void Reset(IVPCameraDevice cameraDevice)
        {
            // A device of another type, or null, still re-arms the first-snap path through the
            // null overload.
            if (cameraDevice is DorderixCameraPCIeDevice cam)
            {
                Reset(cam);
                return;
            }
            Reset((DorderixCameraPCIeDevice)null);
        }

        /// <summary>
        /// 第一次拍照
        /// </summary>
        private bool _isFirstSnap = true;

       
        /// <summary>
        /// 第一次拍照之前的触发模式
        /// </summary>
        CameraTiggerSelectorEnum? _firstSnapTriggerSelector;

        /// <summary>
        /// 第一次拍照之前的触发源
        /// </summary>
        DorderixCameraPCIeTriggerSourceEnum? _firstSnapTriggerSource;


    }
}
