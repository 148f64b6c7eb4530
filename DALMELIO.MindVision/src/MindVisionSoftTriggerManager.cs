/*
 * Switches a MindVisionDevice into software triggering on the first snap after Enable and restores
 * its trigger settings on Reset. The first SoftTrigger call saves the selector and source, picks
 * FrameStart when the camera lists it and ExposureStart otherwise, sets source and mode to
 * Software and waits 30 ms. Later calls only fire the trigger until Reset re-arms the first-snap
 * setup. While disabled, SoftTrigger stops grabbing instead.
 */
using System.Threading;
using DALMELIO.Models.Base.Specific.Device;
using static DALMELIO.MindVision.MindVisionEnum;


namespace DALMELIO.MindVision
{
    /// <summary>
    /// 软触发管理
    /// </summary>
    public class MindVisionSoftTriggerManager : IVpCameraSoftTriggerManager
    {
        #region 成员变量。

        /// <summary>
        /// Set only by Enable and Disable; neither Reset overload changes it.
        /// </summary>
        private bool _isSoftTrigger;
        private bool _isFirstSnap = true;
        /// <summary>
        /// Captured on the first snap and used by Reset to put the selector and source back; they
        /// stay null until a first snap happens and are not cleared by Reset, so a later Reset
        /// without a new snap reapplies the values saved last.
        /// </summary>
        private CameraTiggerSelectorEnum? _firstSnapTriggerSelector;
        private CameraTriggerSourceEnum? _firstSnapTriggerSource;

        #endregion
        /// <summary>
        /// 禁用软触发
        /// </summary>
        public void Disable()
        {
            _isSoftTrigger = false;
        }

        /// <summary>
        /// 启用软触发
        /// </summary>
        public void Enable()
        {
            _isSoftTrigger = true;
        }

        /// <summary>
        /// 软件触发方法。
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// 做几个相关的设置：
        /// 1、如果支持FrameStart，则TriggerSelector=FrameStart，TriggerSource=Software, TriggerMode=Software
        /// 2、如果不支持FrameStart（有些支持FrameStart，有些不支持，需判断，如：MER-233支持，MER-231不支持)
        /// ，则TriggerSelector=ExposureStart, TriggerSource=Software, TriggerMode=Software
        public void SoftTrigger(MindVisionDevice camera)
        {
            if (_isSoftTrigger)
            {
                if (_isFirstSnap)
                {
                    // 软触发前提里记录下相关的状态，方便恢复
                    _firstSnapTriggerSelector = camera.TriggerSelector;
                    _firstSnapTriggerSource = camera.TriggerSource;

                    // 设置支持的选择器为FrameStart 或者ExposureStart触发
                    if (camera.Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.FrameStart)
                            camera.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                    }
                    else
                    {
                        if (camera.TriggerSelector != CameraTiggerSelectorEnum.ExposureStart)
                            camera.TriggerSelector = CameraTiggerSelectorEnum.ExposureStart;
                    }
                    // 设置支持触发源为软触发
                    camera.TriggerSource = CameraTriggerSourceEnum.Software;
                    // 设置对应TriggerMode 为对应触发方式
                    // 触发模式属性中人对应的说明
                    camera.TriggerMode = MVTriggerModeEnum.Software;
                    _isFirstSnap = false;
                    // Runs only on the first snap, so later triggers fire without this 30 ms
                    // pause.
                    Thread.Sleep(30);
                }
                camera.ExecuteSoftwareTrigger();
            }
            else
            {
                camera.StopGrabbing();
            }
        }

        /// <summary>
        /// 重置相机的采集方式为连续采集
        /// </summary>
        public void Reset(MindVisionDevice camera)
        {
            // Camera settings are restored only when software triggering is enabled and a device
            // is given, but the first-snap flag is re-armed in every case, including the null call
            // from the overload below.
            if (_isSoftTrigger && camera != null)
            {
                // 设置Mode为连续模式
                camera.TriggerMode = MVTriggerModeEnum.Continuous;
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

        /// <summary>
        /// 重置相机设备
        /// </summary>
        /// <param name="cameraDevice">The camera device.</param>
        public void Reset(IVPCameraDevice cameraDevice)
        {
            // Any device that is not a MindVisionDevice ends up in Reset(null), which only re-arms
            // the first-snap flag.
            if (cameraDevice is MindVisionDevice device)
            {
                Reset(device);
            }
            else
            {
                Reset(null);
            }
        }
    }
}
