/*
 * Adapts a Sapera camera to the shared camera base. It finds cameras through DalsaCameraHelper,
 * opens one by its name#serial key and builds a DalsaCameraDevice. Trigger, encoder, line and
 * timeout parameters are routed to that device, and every other parameter goes to the base class.
 * Trigger selector and mode values are also kept in per-selector fields, so settings made while
 * the camera is offline can be written back by OnOpen after the next open. The inherited
 * _isLineStart and _isFrameStart flags are refreshed from the trigger settings on load and on each
 * trigger set, and the HardTrigger query reads these flags instead of the device.
 */
using DALSA.SaperaLT.SapClassBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Dalsa
{
    /// <summary>
    /// DalsaCamera的訪問者模式
    /// </summary>
    public class DalsaCameraVisitor : CameraVistorBase
    {
        /// <summary>
        /// Dalsa camera的触发变量
        /// </summary>
        private DalsaEnum.DalsaEnumTriggerSelector _dalsaTriggerSelectorForInit;

        /// <summary>
        /// Dalsa camera帧模式开关
        /// </summary>
        private DalsaEnum.DalsaEnumTriggerMode _dalsaFrameStartTriggerModeForInit;

        /// <summary>
        /// 一组帧模式
        /// </summary>
        private DalsaEnum.DalsaEnumTriggerMode _dalsaFrameBurstStartTriggerModeForInit;

        /// <summary>
        /// Gets 返回真正的Dalsa相机的实例.
        /// </summary>
        public DalsaCameraDevice device
        {
            // The cast gives null when the base holds no device or a device of another type, which
            // is why the parameter handlers test device for null.
            get
            {
                return _device as DalsaCameraDevice;
            }
        }

        /// <summary>
        /// Dalsa camera的触发开关
        /// </summary>
        private DalsaEnum.DalsaEnumTriggerMode _dalsaTriggerModeForInit = DalsaEnum.DalsaEnumTriggerMode.On;

        /// <summary>
        /// Dalsa camera行模式开关
        /// </summary>
        private DalsaEnum.DalsaEnumTriggerMode _dalsaLineStartTriggerModeForInit = DalsaEnum.DalsaEnumTriggerMode.On;

        /// <summary>
        /// 是否需要重设参数
        /// </summary>
        private bool _isNeedResetParam = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DalsaCameraVisitor"/> class.
        /// </summary>
        /// <param name="cameraBase">相机基类.</param>
        public DalsaCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        /// <summary>
        /// 检查是否存在驱动程序
        /// </summary>
        /// <returns>返回对应指示.</returns>
        protected override bool HasDriver()
        {
            return DalsaCameraHelper.HasDriver;
        }

        /// <summary>
        /// 通過Manager獲取相機的信息列表
        /// </summary>
        /// <returns>集合</returns>
        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return DalsaCameraHelper.GetCameraInfos();
        }

        /// <summary>
        /// 实际的打开相机动作
        /// </summary>
        /// <param name="cameraInfo">相机信息.</param>
        protected override void OnOpen(IVPCameraInfo cameraInfo)
        {
            // The base open runs first so _device exists before the stored trigger settings are
            // replayed; the replay is skipped when no device was created.
            base.OnOpen(cameraInfo);
            if (_device != null && _isNeedResetParam)
            {
                #region 首先检测是否为0，若不为0，写入
                // The per-selector modes are written in turn, each right after setting the
                // selector it belongs to, skipping the selector currently chosen; comparing with 0
                // is the same test as comparing with LineStart. Example: with FrameStart chosen,
                // LineStart and FrameBurstStart get their stored modes, then FrameStart is
                // selected last.
                if (_dalsaTriggerSelectorForInit != 0)
                {
                    device.DalsaTriggerSelector = DalsaEnum.DalsaEnumTriggerSelector.LineStart;
                    device.DalsaTriggerMode = _dalsaLineStartTriggerModeForInit;
                }

                #endregion
                #region 检测设置是否为1，若不为1，写入
                if (_dalsaTriggerSelectorForInit != DalsaEnum.DalsaEnumTriggerSelector.FrameStart)
                {
                    device.DalsaTriggerSelector = DalsaEnum.DalsaEnumTriggerSelector.FrameStart;
                    device.DalsaTriggerMode = _dalsaFrameStartTriggerModeForInit;
                }
                #endregion
                #region 检测设置是否为2，若不为2，写入
                if (_dalsaTriggerSelectorForInit != DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart)
                {
                    device.DalsaTriggerSelector = DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart;
                    device.DalsaTriggerMode = _dalsaFrameBurstStartTriggerModeForInit;
                }

                // The device is left on the chosen selector with _dalsaTriggerModeForInit, the
                // mode from the latest TriggerMode set, whichever selector was current when that
                // set arrived.
                device.DalsaTriggerSelector = _dalsaTriggerSelectorForInit;
                device.DalsaTriggerMode = _dalsaTriggerModeForInit;
                #endregion
            }
        }

        /// <summary>
        /// 通過sn,獲取相機的實例.然後进行初始化操作
        /// </summary>
        /// <param name="sn">The sn.</param>
        /// <returns>
        /// 是否打开相机
        /// </returns>
        public override bool Open(string sn)
        {
            // A null or empty key is rejected with ArgumentNullException rather than a false
            // return.
            if (string.IsNullOrEmpty(sn))
            {
                throw new ArgumentNullException(nameof(sn));
            }

            // The requested key is recorded in _currentSn even when the open later fails.
            _currentSn = sn;
            // The camera list is refreshed only when the key is missing, so a camera already known
            // opens without a new scan.
            if (!_cameraInfos.ContainsKey(sn))
            {
                UpdateCameraInfos();
            }

            if (_cameraInfos.TryGetValue(sn, out IVPCameraInfo cameraInfo))
            {
                return base.Open(cameraInfo);
            }
            else
            {
                // Fallback match: only when the key splits at '#' into exactly two parts, the
                // first listed camera whose key contains the first part is opened, with a warning.
                // Example: "CamA#111" is missing but "CamA#222" is listed, so "CamA#222" is
                // opened. The test is a substring test, so "Cam#1" would also match "CamA#222".
                string[] splits = sn.Split('#');
                if (splits.Length == 2)
                {
                    foreach (string key in _cameraInfos.Keys)
                    {
                        if (key.Contains(splits[0]))
                        {
                            RunningLog.WriteWarning(VPModule.HARDWARE, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn + ", but find SN match but serial number not match camera =" + key + ", use it.");
                            return base.Open(_cameraInfos[key]);
                        }
                    }
                }

                // When nothing matches, the miss is logged at info level and the known cameras are
                // listed in debug mode. The message is kept in _lastErrorMessage and the method
                // returns false.
                RunningLog.WriteInfo(VPModule.HARDWARE, CameraBase.GetType().Name, "Not Find Camera. Sn:" + sn);
                if (InstanceLogBase.IsDebugEnable)
                {
                    foreach (IVPCameraInfo item in _cameraInfos.Values)
                    {
                        RunningLog.WriteDebug(VPModule.HARDWARE, CameraBase.GetType().Name, string.Format("Currect Camera is Sn:{0}, Index={1}", item.SN, item.Index));
                    }
                }

                _lastErrorMessage = "Cannot Find Camera. Sn:" + sn;
                return false;
            }
        }

        /// <summary>
        /// 获取最新的参数属性.子类从相机设备加载.
        /// </summary>
        protected override void LoadParamFromCamera()
        {
            // The base load runs first, and the Dalsa-specific flags are then derived from the
            // device.
            base.LoadParamFromCamera();
            if (IsOpen)
            {
                // The gain step is set to 0.1 only while the camera is open.
                CameraFeatures.Gain.Increment = 0.1;
            }

            // This switch sets a flag from the selector and mode the device properties report, but
            // both flags are then set again below from the device's stored per-selector mode
            // fields, so those fields decide the final values.
            switch (device.DalsaTriggerSelector)
            {
                case DalsaEnum.DalsaEnumTriggerSelector.LineStart:
                    _isLineStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                    break;

                case DalsaEnum.DalsaEnumTriggerSelector.FrameStart:
                case DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart:
                    _isFrameStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                    break;
            }

            // _isLineStart follows the LineStart mode alone: On gives true and anything else gives
            // false.
            if (device._dalsaLineStartTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On)
            {
                _isLineStart = true;
            }
            else
            {
                _isLineStart = false;
            }

            // _isFrameStart is true when either the FrameStart or the FrameBurstStart mode is On,
            // and false when both are Off.
            if (device._dalsaFrameStartTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On || device._dalsaFrameBurstStartTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On)
            {
                _isFrameStart = true;
            }
            else
            {
                _isFrameStart = false;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HARDWARE, "Dalsa", "Load parameter from camera.");
            }
        }

        /// <summary>
        /// 创建相机装备实体.
        /// </summary>
        /// <param name="vPCameraInfo">相机信息.</param>
        /// <returns>取得相机的实例.</returns>
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HARDWARE, "Dalsa", "Create camera " + vPCameraInfo.SN + ".");
            }

            // The cast requires a DalsaCameraInfo, which is what GetCameraInfos produces; any
            // other IVPCameraInfo type throws InvalidCastException here.
            return new DalsaCameraDevice(CameraFeatures, (DalsaCameraInfo)vPCameraInfo);
        }

        /// <summary>
        /// 设置参数到相机的具体实现.
        /// </summary>
        /// <param name="paramName">参数名字.</param>
        /// <param name="param">额外参数.</param>
        /// <param name="paramValue">参数.</param>
        /// <returns>取得相机设置的结果.</returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            // passOn marks parameters this class does not handle. error keeps its zero value when
            // the write reaches the device and becomes DeviceNotOnline otherwise.
            bool passOn = false;
            ParamResultEnum error = 0;

            // Each case unboxes paramValue to a fixed type, so callers must box int for FrameCount
            // and LineDebouncingPeriod and double for ImageTimeout; a boxed long or float throws
            // InvalidCastException.
            switch ((int)paramName)
            {
                case (int)DeviceParameterEnum.TriggerSelector:
                    if (IsConnected && device != null)
                    {
                        // After the selector is written, only the flag for the selected group is
                        // refreshed from the mode the device now reports; the other flag keeps its
                        // value.
                        device.DalsaTriggerSelector = (DalsaEnum.DalsaEnumTriggerSelector)paramValue;

                        switch (device.DalsaTriggerSelector)
                        {
                            case DalsaEnum.DalsaEnumTriggerSelector.LineStart:
                                _isLineStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                                break;

                            case DalsaEnum.DalsaEnumTriggerSelector.FrameStart:
                            case DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart:
                                _isFrameStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                                break;
                        }
                    }
                    else
                    {
                        // While offline, the selector is written to the device's backing field
                        // instead of through its property. The replay flag is set for the next
                        // OnOpen, and DeviceNotOnline is returned.
                        if (device != null)
                        {
                            device._dalsaEnumTriggerSelector = (DalsaEnum.DalsaEnumTriggerSelector)paramValue;
                        }

                        _isNeedResetParam = true;
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    // The selector is remembered whether the camera is online or offline, and
                    // later TriggerMode sets use it to choose which per-selector field to fill.
                    _dalsaTriggerSelectorForInit = (DalsaEnum.DalsaEnumTriggerSelector)paramValue;
                    break;

                case (int)DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        device.DalsaTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)paramValue;

                        // The selector is read back from the device, so the flag that changes
                        // belongs to the group the new mode applies to.
                        DalsaEnum.DalsaEnumTriggerSelector selectorType = device.DalsaTriggerSelector;
                        switch (selectorType)
                        {
                            case DalsaEnum.DalsaEnumTriggerSelector.LineStart:
                                _isLineStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                                break;

                            case DalsaEnum.DalsaEnumTriggerSelector.FrameStart:
                            case DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart:
                                _isFrameStart = device.DalsaTriggerMode == DalsaEnum.DalsaEnumTriggerMode.On;
                                break;
                        }
                    }
                    else
                    {
                        // While offline, the mode goes through the device property, unlike the
                        // selector branch above; the replay flag is still set and DeviceNotOnline
                        // is returned.
                        if (device != null)
                        {
                            device.DalsaTriggerMode = (DalsaEnum.DalsaEnumTriggerMode)paramValue;
                        }

                        _isNeedResetParam = true;
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    _dalsaTriggerModeForInit = (DalsaEnum.DalsaEnumTriggerMode)paramValue;

                    // The new mode is filed under the remembered selector, not the device's.
                    // Example: TriggerSelector set to FrameBurstStart and then TriggerMode set to
                    // On stores On in _dalsaFrameBurstStartTriggerModeForInit, which OnOpen writes
                    // back with FrameBurstStart selected.
                    DalsaEnum.DalsaEnumTriggerSelector selectorTypeInit = _dalsaTriggerSelectorForInit;
                    switch (selectorTypeInit)
                    {
                        case DalsaEnum.DalsaEnumTriggerSelector.LineStart:
                            _dalsaLineStartTriggerModeForInit = _dalsaTriggerModeForInit;
                            break;

                        case DalsaEnum.DalsaEnumTriggerSelector.FrameStart:
                            _dalsaFrameStartTriggerModeForInit = _dalsaTriggerModeForInit;
                            break;

                        case DalsaEnum.DalsaEnumTriggerSelector.FrameBurstStart:
                            _dalsaFrameBurstStartTriggerModeForInit = _dalsaTriggerModeForInit;
                            break;
                    }

                    break;

                case (int)DeviceParameterEnum.TriggerSource:
                    // This case and the ones after it write straight to the device when connected.
                    // Otherwise they return DeviceNotOnline without keeping the value, so these
                    // settings are not replayed on the next open.
                    if (IsConnected && device != null)
                    {
                        device.DalsaTriggerSource = (DalsaEnum.DalsaEnumTriggerSource)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.EncoderInputA:
                    if (IsConnected && device != null)
                    {
                        device.DalsaEncoderInputA = (DalsaEnum.DalsaEnumEncoderInputA)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.EncoderInputB:
                    if (IsConnected && device != null)
                    {
                        device.DalsaEncoderInputB = (DalsaEnum.DalsaEnumEncoderInputB)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.EncoderSourceActivation:
                    if (IsConnected && device != null)
                    {
                        device.DalsaEncoderSourceActivation = (DalsaEnum.DalsaEnumEncoderSourceActivation)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.FrameCount:
                    if (IsConnected && device != null)
                    {
                        device.DalsaFrameCount = (int)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.LineSelector:
                    if (IsConnected && device != null)
                    {
                        device.DalsaLineSelector = (DalsaEnum.DalsaEnumLineSelector)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.LineDebouncingPeriod:
                    if (IsConnected && device != null)
                    {
                        device.DalsaLineDebouncingPeriod = (int)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.ImageTimeout:
                    if (IsConnected && device != null)
                    {
                        device.DalsaImageTimeout = (double)paramValue;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HARDWARE, "Dalsa", string.Format("OnSetParamValue param={0}, passOn={1}.", paramName, passOn));
            }

            // Parameters not handled above get the base class result; the debug line is written in
            // either case.
            if (passOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }

            return error;
        }

        /// <summary>
        /// 从相机获取具体的参数属性.
        /// </summary>
        /// <param name="paramName">参数名字.</param>
        /// <param name="param">额外参数.</param>
        /// <param name="paramValue">参数.</param>
        /// <returns>获取的结果.</returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // paramValue starts as null and stays null whenever DeviceNotOnline is returned.
            paramValue = null;
            bool passOn = false;
            ParamResultEnum error = 0;

            switch ((int)paramName)
            {
                case (int)DeviceParameterEnum.TriggerSelector:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaTriggerSelector;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.TriggerMode:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaTriggerMode;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.TriggerSource:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaTriggerSource;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.EncoderInputA:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaEncoderInputA;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.EncoderInputB:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaEncoderInputB;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                case (int)DeviceParameterEnum.EncoderSourceActivation:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaEncoderSourceActivation;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;

                // HardTrigger has no device property of its own. It is true when either the frame
                // or the line trigger flag is set, using the values from the last load or trigger
                // set.
                case (int)DeviceParameterEnum.HardTrigger:
                    if (IsConnected && device != null)
                    {
                        paramValue = _isFrameStart || _isLineStart;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.FrameCount:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaFrameCount;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.LineSelector:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaLineSelector;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.LineDebouncingPeriod:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaLineDebouncingPeriod;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                case (int)DeviceParameterEnum.ImageTimeout:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.DalsaImageTimeout;
                    }
                    else
                    {
                        error = ParamResultEnum.DeviceNotOnline;
                    }

                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HARDWARE, "Dalsa", string.Format("OnGetParamValue param={0}, passOn={1}.", paramName, passOn));
            }

            if (passOn)
            {
                // Parameters not handled above are answered by the base class, which also supplies
                // paramValue.
                return base.OnGetParamValue(paramName, param, out paramValue);
            }

            return error;
        }
    }

    /// <summary>
    /// DALSA COG相机信息的实现，实现该接口以使用DALSA设备.
    /// </summary>
    internal class DalsaCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DalsaCameraInfo"/> class.
        /// </summary>
        /// <param name="name">相机的名字.</param>
        /// <param name="serialNumber">序列号.</param>
        public DalsaCameraInfo(string name, string serialNumber)
        {
            // SN joins name and serial with '#', the form Open looks up and splits. A camera found
            // present passes its serial as both arguments, giving serial#serial. IP is empty and
            // DeviceNumber stays -1. The other IGigECameraInfo properties are never assigned, so
            // they keep their default values.
            SN = name + "#" + serialNumber;
            IP = string.Empty;
            DeviceName = name;
            SerialNumber = serialNumber;
        }

        #region IVPCameraInfo

        /// <summary>
        /// Gets or sets the sn of device. display as camera name.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the index of active devices.
        /// </summary>
        public int Index { get; set; }
        #endregion

        #region IGigECameraInfo

        /// <summary>
        /// Gets 为未设定值的相机的编号.
        /// </summary>
        public int DeviceNumber { get; } = -1;

        /// <summary>
        /// Gets 用户定义的名字，如果未设置时为设备类型 E8500-51-00.
        /// </summary>
        public DalsaCameraTypeEnum DeviceType { get; }

        /// <summary>
        /// Gets IP地址.
        /// </summary>
        public string IP { get; }

        /// <summary>
        /// Gets 用户定义的名字.
        /// </summary>
        public string UserDefineName { get; }

        /// <summary>
        /// Gets 制造商的名字.
        /// </summary>
        public string ManufacturerName { get; }

        /// <summary>
        /// Gets 型号，为设备类型.
        /// </summary>
        public string ModelName { get; }

        /// <summary>
        /// Gets or sets 序列号，在Dalsa中，表示制造商号.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets 设备名，DALSA中为 制造商#序列号.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets version of device.
        /// </summary>
        public string DeviceVersion { get; }

        /// <summary>
        /// Gets 当前接口的物理连接接口号.
        /// </summary>
        public string PortID { get; }
        #endregion

        /// <summary>
        /// 打印设备信息.
        /// </summary>
        /// <returns>返回字符串.</returns>
        public override string ToString()
        {
            // Properties left null print as empty text in this string.
            return "Dalsa DeviceInfo:Model=" + ModelName + ", ManufactureInfo=" + ManufacturerName
                + ",Sn=" + SN
                + "," + string.Format("DeviceVersion={0},DeviceType={1},IP={2},PortId={3},SerialNumber={4}UserDefineName={5}",
                DeviceVersion,
                DeviceType,
                IP,
                PortID,
                SerialNumber,
                UserDefineName);
        }

        /// <summary>
        /// 将uint类型的数据转换为字符串数据，即表示IP.
        /// </summary>
        /// <param name="ip">IP的整形数.</param>
        /// <returns>返回字符串.</returns>
        private static string ConvertIP(uint ip)
        {
            uint n1 = (ip & 0xff000000) >> 24;
            uint n2 = (ip & 0x00ff0000) >> 16;
            uint n3 = (ip & 0x0000ff00) >> 8;
            uint n4 = (ip & 0x000000ff);
            return string.Format("{0}.{1}.{2}.{3}", n1, n2, n3, n4);
        }
    }
}
