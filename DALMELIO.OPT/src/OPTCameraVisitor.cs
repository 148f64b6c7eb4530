/*
 * Plugs OPT hardware into the generic camera visitor pipeline: cameras are listed through
 * OPTCameraHelper, each found camera info is wrapped in an OPTDevice, and a driver is always
 * reported present. Open resolves a serial key against the cached camera infos, rescanning once on
 * a miss and then trying a partial match on the part before '#'. The get and set overrides handle
 * trigger selector, mode, source and the hard-trigger flag directly on the OPTDevice and hand
 * every other parameter to the base class. Trigger state is shared through _isFrameStart,
 * _isLineStart and _triggerSource, which remembers the last real trigger source so it can be
 * restored when hard triggering is switched back on.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.OPT
{
    public class OPTCameraVisitor : CameraVistorBase
    {
        public OPTCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {

        }

        /// <summary>
        /// Typed view of the base _device; it is null when there is no device or it is not an
        /// OPTDevice, which is why every parameter branch checks it.
        /// </summary>
        public OPTDevice device
        {
            get
            {
                return _device as OPTDevice;
            }
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return OPTCameraHelper.GetCameraInfos();
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
        }

        protected override bool HasDriver()
        {
            // Returns true without probing; the plugin's registered driver check uses
            // OPTCameraHelper.HasDriver instead.
            return true;
        }

        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The cast assumes the info came from OPTCameraHelper.GetCameraInfos; any other
            // IVPCameraInfo type throws InvalidCastException.
            return new OPTDevice(CameraFeatures, (OPTCameraInfo)vPCameraInfo);
        }

        protected override void OnOpen(IVPCameraInfo cameraInfo)
        {
            base.OnOpen(cameraInfo);

        }

        public override bool Open(string sn)
        {
            // Null and empty serials are both rejected before any state is touched.
            if (string.IsNullOrEmpty(sn))
            {
                throw new ArgumentNullException("sn");
            }

            // The requested serial is recorded even when the open below fails.
            _currentSn = sn;
            // Camera infos are re-enumerated only on a cache miss, so a newly attached camera is
            // found without rescanning on every open.
            if (!_cameraInfos.ContainsKey(sn))
            {
                UpdateCameraInfos();
            }

            if (_cameraInfos.TryGetValue(sn, out var info))
            {
                return Open(info);
            }

            //明明找到两个相机 但是SN号的得到的两个相机SN号 不一致(乌龙)
            var strs = sn.Split('#');
            // Example: for "ABC#01" with no exact key, the first cached key containing "ABC" is
            // opened with a warning; keys are scanned in dictionary order, so with several matches
            // the first one wins.
            if (strs.Length == 2)
            {
                foreach (var key in _cameraInfos.Keys)
                {
                    if (key.Contains(strs[0]))
                    {
                        RunningLog.WriteWarning(VPModule.None, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn + ", but find SN match but serial number not match camera =" + key + ", use it.");
                        return Open(_cameraInfos[key]);
                    }
                }
            }

            RunningLog.WriteInfo(VPModule.None, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn);
            // Only at debug level are all cached serials and indexes listed, showing what was
            // actually found.
            if (InstanceLogBase.IsDebugEnable)
            {
                //debug all cameras
                foreach (var camInfo in _cameraInfos.Values)
                {
                    RunningLog.WriteDebug(VPModule.None, CameraBase.GetType().Name, $"Currect Camera is Sn:{camInfo.SN}, Index={camInfo.Index}");
                }
            }

            // The failure text is kept for the caller, and false is returned instead of throwing.
            _lastErrorMessage = "Cannot Find Camera. Sn:" + sn;
            return false;
        }


        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            // passOn marks parameters this class does not handle; they reach the base only after
            // the debug log line.
            bool passOn = false;
            var ret = ParamResultEnum.OK;

            switch (paramName)
            {
                case DeviceParameterEnum.TriggerSelector:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.TriggerSelector;
                    }
                    else
                    {
                        // Without a connection or device, trigger reads report NonSupported and
                        // leave paramValue null.
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                case DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.TriggerMode;

                    }
                    else
                    {
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                case DeviceParameterEnum.TriggerSource:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.TriggerSource;
                    }
                    else
                    {
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                case DeviceParameterEnum.HardTrigger:
                    if (IsConnected && device != null)
                    {
                        // Hard trigger reads as on when either frame-start or line-start
                        // triggering is active.
                        paramValue = _isFrameStart || _isLineStart;
                    }
                    else
                    {
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "OPT", $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }

            if (passOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }

            return ret;
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            var ret = ParamResultEnum.OK;

            switch (paramName)
            {
                case DeviceParameterEnum.TriggerSelector:
                    if (IsConnected && device != null)
                    {
                        device.TriggerSelector = (CameraTiggerSelectorEnum)paramValue;
                        // _isFrameStart is refreshed only when FrameStart is the selector just
                        // written.
                        if (device.TriggerSelector == CameraTiggerSelectorEnum.FrameStart)
                        {
                            _isFrameStart = device.TriggerMode == CameraTriggerModeEnum.On;
                        }
                    }
                    else
                    {
                        // When disconnected, the value is still stored on an existing device
                        // object, but the call reports NonSupported.
                        if (device != null)
                        {
                            device.TriggerSelector = (CameraTiggerSelectorEnum)paramValue;
                        }

                        ret = ParamResultEnum.NonSupported;
                    }
                    
                    break;
                case DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        device.TriggerMode = (CameraTriggerModeEnum)paramValue;
                        var select = device.TriggerSelector;
                        // AcquisitionStart is treated like FrameStart here, so switching trigger
                        // mode under either selector updates _isFrameStart.
                        if (select == CameraTiggerSelectorEnum.FrameStart || select == CameraTiggerSelectorEnum.AcquisitionStart)
                        {
                            _isFrameStart = device.TriggerMode == CameraTriggerModeEnum.On;
                        }
                    }
                    else
                    {
                        if (device != null)
                        {
                            device.TriggerMode = (CameraTriggerModeEnum)paramValue;
                        }
                        
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                case DeviceParameterEnum.TriggerSource:
                    if (IsConnected && device != null)
                    {
                        device.TriggerSource = (CameraTriggerSourceEnum)paramValue;

                    }
                    else
                    {
                        ret = ParamResultEnum.NonSupported;
                    }
                    break;
                case DeviceParameterEnum.HardTrigger:
                    if (IsConnected && device != null)
                    {
                        //opt相机拿到了硬触发选项 就说明硬触发能力 就可以走设置逻辑
                        if (IsConnected)
                        {
                            // Hard triggering is applied through the FrameStart selector only when
                            // the camera reports the feature as supported; otherwise the result is
                            // ParameterNotWritable, yet the trigger source below is still changed.
                            if (CameraFeatures.HardTrigger.IsSupported)
                            {
                                SetTriggerSelector(CameraTiggerSelectorEnum.FrameStart, (bool)paramValue);
                            }
                            else
                            {
                                ret = ParamResultEnum.ParameterNotWritable;
                            }
                        }
                        else
                        {
                            ret = ParamResultEnum.NonSupported;
                        }

                        //根据通透模式的状态 设置触发源 通透模式时 设置为None 否则设置为上一次的触发源 如果上一次的触发源也是None 则设置一个默认的值Line1
                        if ((bool)paramValue)
                        {
                            //启动触发源 如果上一次之前的触发源是None（通透模式）则设置为Line1， 如果上一次的触发源是情提模式之前的触发源则使用上一次的
                            device.TriggerSource = device.TriggerSource != CameraTriggerSourceEnum.None ? device.TriggerSource : (_triggerSource != CameraTriggerSourceEnum.None ? _triggerSource : CameraTriggerSourceEnum.Line1);
                        }
                        else
                        {
                            //关闭时记录触发源 并设置为None
                            if (device.TriggerSource != CameraTriggerSourceEnum.None)
                            {
                                // Example: disabling while the source is Line2 saves Line2 before
                                // setting None, so a later enable restores Line2; disabling while
                                // already None keeps the earlier saved value.
                                _triggerSource = device.TriggerSource;
                            }
                            device.TriggerSource = CameraTriggerSourceEnum.None;
                        }
                        // The last source other than None is kept so that a later enable can
                        // restore it.
                        if (device.TriggerSource != CameraTriggerSourceEnum.None)
                        {
                            _triggerSource = device.TriggerSource;
                        }
                    }
                    // Without a connection or device, the HardTrigger case changes nothing and
                    // returns OK.
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.None, "OPT", $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }

            if (passOn)
            {
                // Unhandled parameters return the base result, not the local ret.
                return base.OnSetParamValue(paramName, param, paramValue);
            }

            return ret;
        }
    }
}
