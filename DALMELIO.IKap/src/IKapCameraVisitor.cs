/*
 * Adapts a generic camera-access base class to IKap acquisition-card cameras, turning trigger
 * parameters into writes on an IKapDevice. It also tracks two flags, _isLineStart and
 * _isFrameStart, which report through the HardTrigger parameter whether hardware triggering is
 * active. Camera discovery and device creation go through IkapCameraHelper and the IKapDevice
 * constructor, and Open resolves a serial string to a camera entry with a prefix fallback. Trigger
 * selector and mode writes made while disconnected are still cached in ForInit fields, and OnOpen
 * replays them onto a line-scan device after the base open has run. LoadParamFromCamera,
 * SyncParamToDevice and the trigger setters each refresh the two flags.
 */
using System;
using System.Collections.Generic;
using static DALMELIO.Ikap.Camera.IKapEnum;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.IKap
{
    /// <summary>
    /// 相机设备访问服务类
    /// </summary>
    public class IKapCameraVisitor : CameraVistorBase
    {
        /// <summary>
        /// Always false for this camera type.
        /// </summary>
        protected override bool SupportMinGrabberInterval => false;

        /// <summary>
        /// The 'as' cast yields null when there is no device or it is not an IKapDevice, which is
        /// why the parameter handlers test device != null.
        /// </summary>
        public IKapDevice device => _device as IKapDevice;

        /// <summary>
        /// IKap加速卡相机访问类构造函数
        /// </summary>
        /// <param name="cameraBase">当前相机访问服务对象</param>
        public IKapCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        /// <summary>
        /// Always reports a driver as present, without checking anything.
        /// </summary>
        protected override bool HasDriver()
        {
            return true;
        }

        /// <summary>
        /// Enumeration is delegated entirely to IkapCameraHelper.
        /// </summary>
        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return IkapCameraHelper.GetCameraInfos();
        }

        /// <summary>
        /// Refreshes the trigger flags after the base load so HardTrigger reads match the device.
        /// For area scan, frame start is only ever set to true here and never cleared, so an
        /// earlier true value survives when the mode is off. For line scan, both flags end up
        /// copied from the device's stored per-selector modes.
        /// </summary>
        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();

            // When the camera is closed, the base value of the gain increment is left unchanged.
            if (IsOpen)
            {
                // 加速卡增益步长
                CameraFeatures.Gain.Increment = 0.1;
            }

            if (device.CameraScanType == CameraScanTypeEnum.Area)
            {
                if (device.TriggerMode == CameraTriggerModeEnum.On)
                {
                    _isFrameStart = true;
                }
            }
            else
            {
                // 缓存触发状态
                switch (device.IKapTriggerSelector)
                {
                    case IKapEnumTriggerSelector.LineStart:
                        _isLineStart = device.IKapTriggerMode == IKapEnumTriggerMode.On;
                        break;
                    case IKapEnumTriggerSelector.FrameStart:
                        _isFrameStart = device.IKapTriggerMode == IKapEnumTriggerMode.On;
                        break;
                }

                // These per-selector modes decide the final value of both flags, whichever
                // selector the switch above examined.
                if (device._IKapLineStartTriggerMode == IKapEnumTriggerMode.On)
                {
                    _isLineStart = true;
                }
                else
                {
                    _isLineStart = false;
                }

                if (device._IKapFrameStartTriggerMode == IKapEnumTriggerMode.On)
                {
                    _isFrameStart = true;
                }
                else
                {
                    _isFrameStart = false;
                }
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "IKap", "Load parameter from camera.");
            }
        }

        /// <summary>
        /// Selector to restore on open; it holds the enum's default value until a TriggerSelector
        /// write arrives.
        /// </summary>
        IKapEnumTriggerSelector _IKapTriggerSelectorForInit;

        /// <summary>
        /// 默认为 ON
        /// </summary>
        IKapEnumTriggerMode _IKapTriggerModeForInit = IKapEnumTriggerMode.On;

        /// <summary>
        /// Mode cached for the FrameStart selector; it starts at the enum default, while the
        /// LineStart cache below starts at On.
        /// </summary>
        IKapEnumTriggerMode _IKapFrameStartTriggerModeForInit;

        IKapEnumTriggerMode _IKapLineStartTriggerModeForInit = IKapEnumTriggerMode.On;

        /// <summary>
        /// Starts true and is set true by every disconnected selector or mode write; OnOpen replays
        /// the cached trigger state only while it is true.
        /// </summary>
        bool _isNeedResetParam = true;
        
        /// <summary>
        /// Handles five trigger parameters locally and passes every other parameter to the base. A
        /// connected write goes straight to the device. A disconnected selector or mode write still
        /// reaches the device object when it exists, and also the ForInit caches, yet returns
        /// ErrorCameraNotConnected.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var passOn = false;
            var status = ParamResultEnum.Success;

            switch (paramName)
            {
                case DeviceParameterEnum.TriggerSelector:
                    if(IsConnected && device != null)
                    {
                        // After the selector changes, both flags are re-read from the device's
                        // per-selector modes rather than from the new selector alone.
                        device.IKapTriggerSelector = (IKapEnumTriggerSelector)paramValue;
                        _isLineStart = device._IKapLineStartTriggerMode == IKapEnumTriggerMode.On; 
                        _isFrameStart = device._IKapFrameStartTriggerMode == IKapEnumTriggerMode.On;   

                    }
                    else 
                    { 
                        if(device != null) 
                        { 
                            // Without a connection, the underscore-prefixed member is written
                            // instead of the IKapTriggerSelector property.
                            device._IKapEnumTriggerSelector = (IKapEnumTriggerSelector)paramValue; 
                        }

                        _isNeedResetParam = true; 
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }

                    // Cached whether or not the write reached a camera, so OnOpen can restore it.
                    _IKapTriggerSelectorForInit= (IKapEnumTriggerSelector)paramValue;
                    break;
                case DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        // paramValue is cast to CameraTriggerModeEnum for area scan and to
                        // IKapEnumTriggerMode for line scan.
                        if (device.CameraScanType == CameraScanTypeEnum.Area)
                        {
                            device.TriggerMode = (CameraTriggerModeEnum)paramValue;
                            _isFrameStart = device.TriggerMode == CameraTriggerModeEnum.On;

                        }
                        else
                        {
                            device.IKapTriggerMode = (IKapEnumTriggerMode)paramValue;
                            _isLineStart = device._IKapLineStartTriggerMode == IKapEnumTriggerMode.On;
                            _isFrameStart = device._IKapFrameStartTriggerMode == IKapEnumTriggerMode.On;

                        }                    
                    }
                    else
                    {
                        if(device != null)
                        {
                            if(device.CameraScanType == CameraScanTypeEnum.Area)
                            {
                                device.TriggerMode = (CameraTriggerModeEnum)paramValue;

                            }
                            else
                            {
                                device.IKapTriggerMode = (IKapEnumTriggerMode)paramValue;

                            }
                        }

                        _isNeedResetParam = true;
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }

                    // The mode is filed under the selector chosen by the last TriggerSelector
                    // write. For example, after TriggerSelector = LineStart, TriggerMode = Off
                    // stores Off in _IKapLineStartTriggerModeForInit and leaves the FrameStart
                    // cache unchanged. Any other selector value updates neither per-selector
                    // cache.
                    _IKapTriggerModeForInit = (IKapEnumTriggerMode)paramValue;

                    switch (_IKapTriggerSelectorForInit)
                    {
                        case IKapEnumTriggerSelector.LineStart:
                            _IKapLineStartTriggerModeForInit = _IKapTriggerModeForInit;
                            break;
                        case IKapEnumTriggerSelector.FrameStart:
                            _IKapFrameStartTriggerModeForInit = _IKapTriggerModeForInit;
                            break;
                    }

                    break;
                case DeviceParameterEnum.TriggerSource:
                    if (IsConnected && device != null)
                    {
                        if (device.CameraScanType == CameraScanTypeEnum.Area)
                        {
                            // For area scan, paramValue must be a boxed Int32 index into
                            // IKapParams.AreaScanTriggerSourceList; the device receives the entry
                            // at that index, not the index itself.
                            device.IKapAreaScanTriggerSource = IKapParams.AreaScanTriggerSourceList[(Int32)paramValue];

                        }
                        else
                        {
                            device.IKapTriggerSource = (IKapEnumTriggerSource)paramValue;
                        }
                            
                    }
                    else
                    {
                        // Unlike selector and mode, source, delay and activation are not cached
                        // while disconnected; only the error status is returned.
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }
                    break;
                case DeviceParameterEnum.TriggerDelay:
                    if (IsConnected && device != null)
                    {
                        device.TriggerDelay = (Double)paramValue;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }
                    break;
                case DeviceParameterEnum.TriggerActivation:
                    if (IsConnected && device != null)
                    {
                        device.TriggerActivation = (CameraTriggerActivationEnum)paramValue;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "IKap", string.Format("OnSetParamValue param={0}, passOn={1}.", paramName, passOn));
            }

            // Parameters not handled above get the base class's result instead of the local
            // status.
            return passOn ? base.OnSetParamValue(paramName, param, paramValue) : status;
        }

        /// <summary>
        /// Mirrors OnSetParamValue for reads. Every handled parameter except the source list needs
        /// a connected device, and a failed read leaves paramValue null with
        /// ErrorCameraNotConnected.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            var passOn = false;
            var status = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.TriggerSelector:
                    if(IsConnected && device != null)
                    {
                        paramValue = device.IKapTriggerSelector;
                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.IKapTriggerMode;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.TriggerSource:
                    if (IsConnected && device != null)
                    {
                        // Area scan reads device.IKapAreaScanTriggerSource, which the setter fills
                        // with a list entry rather than an index; line scan returns the IKap
                        // trigger source enum.
                        paramValue = device.CameraScanType == CameraScanTypeEnum.Area ? (Object)device.IKapAreaScanTriggerSource : device.IKapTriggerSource;
                            
                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.HardTrigger:
                    if (IsConnected && device != null)
                    {
                        // Hardware triggering counts as active when either flag is set; for
                        // example, line start off and frame start on yields true.
                        paramValue = _isFrameStart || _isLineStart;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }
                    break;
                case DeviceParameterEnum.TriggerDelay:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.TriggerDelay;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;

                    }
                    break;
                case DeviceParameterEnum.TriggerActivation:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.TriggerActivation;

                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.IKapCameraScanType:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.CameraScanType;
                    }
                    else
                    {
                        status = ParamResultEnum.ErrorCameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.IKapAreaScanTriggerSourceList:
                    // Answered from the static list without a connection check, so it also works
                    // before a camera is opened.
                    paramValue = IKapParams.AreaScanTriggerSourceList;
                    break;
                default:
                    passOn = true;
                    break;
            }
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Device, "IKap", string.Format("OnGetParamValue param={0}, passOn={1}.", paramName, passOn));
            }

            // The base call assigns paramValue again through its own out parameter.
            return passOn ? base.OnGetParamValue(paramName, param, out paramValue) : status;
        }

        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The direct cast throws InvalidCastException if the info is not an IKCamera.
            return new IKapDevice(CameraFeatures, (IKCamera)vPCameraInfo);
        }

        protected override void OnOpen(IVPCameraInfo cameraInfo)
        {
            // Runs the base open first, then replays the cached trigger state for line-scan
            // devices while a reset is pending.
            base.OnOpen(cameraInfo);

            if(_device != null)
            {
                if (_isNeedResetParam && device.CameraScanType != CameraScanTypeEnum.Area)
                {
                    // Each per-selector cache is written under its own selector, then the last
                    // chosen selector and latest mode are written. Example: if only
                    // TriggerSelector = FrameStart was ever set, FrameStart first gets the
                    // enum-default mode, then the final write sets it to On, the initial
                    // _IKapTriggerModeForInit.
                    if (_IKapTriggerSelectorForInit == IKapEnumTriggerSelector.LineStart)
                    {
                        device.IKapTriggerSelector = IKapEnumTriggerSelector.LineStart;
                        device.IKapTriggerMode = _IKapLineStartTriggerModeForInit;
                    }

                    if (_IKapTriggerSelectorForInit == IKapEnumTriggerSelector.FrameStart)
                    {
                        device.IKapTriggerSelector = IKapEnumTriggerSelector.FrameStart;
                        device.IKapTriggerMode = _IKapFrameStartTriggerModeForInit;
                    }

                    // This final pair runs for any cached selector, including values other than
                    // LineStart and FrameStart, and leaves the device on the last chosen selector.
                    device.IKapTriggerSelector = _IKapTriggerSelectorForInit;
                    device.IKapTriggerMode = _IKapTriggerModeForInit;

                }
            }
        }
        /// <summary>
        /// Finds the camera entry for a serial, refreshing the list only on a miss, then falls back
        /// to a prefix match for serials of the form A#B.
        /// </summary>
        public override bool Open(string sn)
        {
            if (string.IsNullOrEmpty(sn)) throw new ArgumentNullException(nameof(sn));
            // Recorded before the lookup, so it holds the requested serial even when opening
            // fails.
            _currentSn = sn;
            if (!_cameraInfos.ContainsKey(sn))
            {
                UpdateCameraInfos();
            }

            if (_cameraInfos.TryGetValue(sn, out var info))
            {
                return Open(info);
            }

            // Example: "ABC#2" splits into "ABC" and "2"; if no key equals it but "ABC#1" exists,
            // that key contains "ABC" and is opened with a warning. A serial with no '#', or with
            // two or more, skips this fallback.
            var sns = sn.Split('#');
            if (sns.Length == 2)
            {
                // The first key containing the prefix, in the collection's key enumeration order,
                // wins; the part after '#' is never compared.
                foreach (var currentSn in _cameraInfos.Keys)
                {
                    if (currentSn.Contains(sns[0]))
                    {
                        RunningLog.WriteWarning(Core.Enums.VPModule.Device, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn + ", but find SN match but serial number not match camera =" + currentSn + ", use it.");
                        return Open(_cameraInfos[currentSn]);
                    }
                }
            }
            RunningLog.WriteInfo(Core.Enums.VPModule.Device, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn);
            if (RunningLog.IsDebugEnable)
            {
                foreach (var cameraInfo in _cameraInfos.Values)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Device, CameraBase.GetType().Name, string.Format("Currect Camera is Sn:{0}, Index={1}", cameraInfo.SN, cameraInfo.Index));

                }

            }
            // Failure is reported through the false return and this message, not through an
            // exception.
            _lastErrorMessage = "Cannot Find Camera. Sn:" + sn;
            return false;
        }

        /// <summary>
        /// Pushes the stored IKapSetting values to the device after the base sync and updates the
        /// trigger flags from what was written.
        /// </summary>
        protected override void SyncParamToDevice()
        {
            base.SyncParamToDevice();
            var camera = _device as IKapDevice;
            var setting = CameraSetting as IKapSetting;
            if (camera.CameraScanType == CameraScanTypeEnum.Area)
            {
                // Area scan triggering is on exactly when IsHardTrigger is set, and frame start
                // follows it; delay and activation are written only in this branch.
                camera.TriggerMode = setting.IsHardTrigger ? CameraTriggerModeEnum.On : CameraTriggerModeEnum.Off;
                camera.IKapAreaScanTriggerSource = setting.IKapAreaScanTriggerSource;
                camera.TriggerDelay = setting.HardTriggerDelay;
                camera.TriggerActivation = setting.HardTriggerActivation;
                _isFrameStart = camera.TriggerMode == CameraTriggerModeEnum.On;

            }
            else
            {
                // The selector is written before the mode, so the mode applies to the configured
                // selector.
                camera.IKapTriggerSelector = setting.IKapTriggerSelector;
                camera.IKapTriggerMode = setting.IKapTriggerMode;
                camera.IKapTriggerSource = setting.IKapTriggerSource;

                // The flag of the active selector follows its mode. The other flag is kept.
                if (camera.IKapTriggerSelector == IKapEnumTriggerSelector.LineStart)
                {
                    _isLineStart = camera.IKapTriggerMode == IKapEnumTriggerMode.On;
                }

                if (camera.IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
                {
                    _isFrameStart = camera.IKapTriggerMode == IKapEnumTriggerMode.On;
                }

            }
        }
    }
}
