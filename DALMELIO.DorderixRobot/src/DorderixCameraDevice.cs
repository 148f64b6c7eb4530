/*
 * Drives one MvCamCtrl.NET camera through the IVPCameraDevice interface. It opens and closes the
 * SDK handle, reads feature values and ranges into cached fields and a CameraFeatures object,
 * writes parameters back with range clamping, and turns frames into IImageData. There are two ways
 * to get a frame. After StartGrabbing the camera streams with trigger mode off, and GrabImage
 * pulls frames from the SDK buffer under _bufferlock. Otherwise GrabImage asks the soft trigger
 * manager to trigger and waits on _snapImageWaitEvent, which ImageCallbackFunc sets; that callback
 * is registered by the TriggerMode setter when the mode turns on. Every Try* helper fails with a
 * warning unless IsOpen, so Open must succeed before any parameter access.
 */
using static WelmeFen.BasicFunctions;
using MvCamCtrl.NET;
using MvCamCtrl.NET.CameraParams;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using ELLEVELPixelFormat = DALMELIO.Core.PixelFormat;

namespace DALMELIO.DorderixRobot
{
    /// <summary>
    /// Keeps the open CCamera in _device and mirrors most camera settings in private fields.
    /// Property getters return these cached values without querying the device, so the values
    /// change only through the setters, Open and the Load* methods. _snaplock is taken only inside
    /// StartGrabbing. _bufferlock guards buffer reads, stopping the grabber and the whole of
    /// OnGrabImage.
    /// </summary>
    public class DorderixCameraDevice : IVPCameraDevice
    {
        /// <summary>
        /// 海康摄像头
        /// </summary>
        internal CCamera _device;
        /// <summary>
        /// 锁对象
        /// </summary>
        private readonly object _snaplock = new object();
        /// <summary>
        /// 取像图像缓存
        /// </summary>
        private Bitmap _snapBitmap;
        /// <summary>
        /// 缓存锁
        /// </summary>
        private readonly object _bufferlock = new object();

        /// <summary>
        /// 取像图像等待事件
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// 软触发管理器
        /// </summary>
        internal SoftTriggerManager _softTriggerManager;
        /// <summary>
        /// 缓存图像
        /// </summary>
        private bool _useMemoryPool = true;

        /// <summary>
        /// 出错信息回调对象
        /// </summary>
        private cbExceptiondelegate _cbExceptiondelegate;
        /// <summary>
        /// 图像回调对象
        /// </summary>
        private cbOutputExdelegate _cbOutputExdelegate;
        /// <summary>
        /// 扫描模式
        /// </summary>
        private CameraScanTypeEnum _scanType;
        /// <summary>
        /// 获取模式
        /// </summary>
        private CameraAcquisitionModeEnum _acquisitionMode;
        /// <summary>
        /// 图像封装格式
        /// </summary>
        private string _pixelFormat;
        /// <summary>
        /// 曝光时间
        /// </summary>
        private double _exposure;
        /// <summary>
        /// 模拟增益
        /// </summary>
        private double _gain;
        /// <summary>
        /// 伽玛值
        /// </summary>
        private double _gamma;
        /// <summary>
        /// 触发延时
        /// </summary>
        private double _triggerDelay;

        /// <summary>
        /// Cached AOI offset and size. They are filled by LoadIntFeature from OffsetX, OffsetY,
        /// Width and Height and refreshed in pairs by the X, Y, Width and Height setters.
        /// </summary>
        private int _x, _y, _width, _height;
        /// <summary>
        /// 镜头防抖
        /// </summary>
        private double _lineDebouncerTime;
        /// <summary>
        /// 曝光自动
        /// </summary>
        private CameraExposureAutoEnum _exposureAuto;
        /// <summary>
        /// 有效边缘
        /// </summary>
        private CameraTriggerActivationEnum _triggerActivation;
        /// <summary>
        /// 触发源
        /// </summary>
        private DorderixCameraTriggerSourceEnum _triggerSource;
        /// <summary>
        /// 触发选择器
        /// </summary>
        private CameraTiggerSelectorEnum _triggerSelector;
        /// <summary>
        /// 触发模式
        /// </summary>
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Off;
        /// <summary>
        /// IO信息
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, CameraIOInfo> _ioInfos = new System.Collections.Generic.Dictionary<string, CameraIOInfo>();
        /// <summary>
        /// Native block copy used by CopyBitmap when source and destination rows share a stride;
        /// count is the number of bytes covering the whole pixel buffer.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
        /// <summary>
        /// 读取IO相关信息
        /// </summary>
        private void LoadIOInfos()
        {
            // Rebuilt from scratch on each call, so a line the device no longer lists disappears
            // from IOInfos.
            _ioInfos.Clear();
            var ioInfos = _ioInfos;
            CEnumValue enumValue = new CEnumValue();
            var lineSelector = new CameraEnumFeature("LineSelector");
            var lineMode = new CameraEnumFeature("LineMode");

            // The supported LineSelector symbols give the list of lines to probe. If the feature
            // cannot be read it is marked unsupported and no line is recorded.
            LoadEnumFeature(_device, "LineSelector", lineSelector, out string currentLine);

            if (lineSelector.IsSupported)
            {
                foreach (var line in lineSelector.Values)
                {
                    // LineMode, the debouncer time and the strobe flag are read after each line is
                    // selected, so they describe that line. A line that cannot be selected is
                    // skipped. The loop leaves the device's LineSelector on the last line it
                    // selected.
                    if (TrySetEnumValue("LineSelector", line))
                    {
                        lineMode.Clear();
                        LoadEnumFeature(_device, "LineMode", lineMode, out string currentLineMode);

                        if (lineMode.IsSupported)
                        {
                            var ioInfo = new CameraIOInfo();
                            // A line whose LineMode lists no values is never added. Otherwise the
                            // entry is added first and its capability flags are filled in
                            // afterwards.
                            ioInfos.Add(line, ioInfo);
                            ioInfo.SupportLineModes.AddRange(lineMode.Values);
                            ioInfo.Line = line;
                            // Capability flags come from the symbols in the line's LineMode list.
                            // For example, a line listing Input and Strobe gets CanRead and
                            // CanStroboscopic but not CanOutput.
                            ioInfo.CanOutput = lineMode.Contains(CameraFeatureNames.LineMode.Output);
                            ioInfo.CanRead = lineMode.Contains(CameraFeatureNames.LineMode.Input);
                            ioInfo.CanStroboscopic = lineMode.Contains(CameraFeatureNames.LineMode.Strobe);
                            ioInfo.CanWrite = lineMode.Contains(CameraFeatureNames.LineMode.Strobe);

                            // If the current mode symbol does not parse as a CameraLineModeEnum
                            // name, the entry stays in the dictionary with its default LineMode,
                            // debouncer time and strobe state, and only a warning is logged.
                            if (!Enum.TryParse(currentLineMode, out CameraLineModeEnum lineModeEnum))
                            {
                                if (InstanceLogBase.IsWarningEnable)
                                {
                                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " LoadIOInfos Cannot parse line mode of " + currentLineMode);
                                }
                            }
                            else
                            {
                                ioInfo.LineMode = lineModeEnum;
                                // The debouncer time is copied only when the read succeeds;
                                // otherwise the entry keeps its default.
                                if (TryGetIntValue("LineDebouncerTime", out int lineDebouncerTime))
                                {
                                    ioInfo.IOLineDebouncerTimeAbs = lineDebouncerTime;
                                }

                                // A failed read leaves strobeEnable false, so the line is recorded
                                // as not strobing.
                                TryGetBoolValue("StrobeEnable", out bool strobeEnable);
                                ioInfo.IsStroboscopicEnabled = strobeEnable;

                                if (InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", "Get camera infos camera SN=" + ioInfo.Line + ".");
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 开启频闪曝光
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool EnableStroboscopic(string line)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", "Enable stroboscopic line =" + line + ".");
            }

            // All strobing lines are switched off first, so after a successful call at most one
            // entry in IOInfos is marked as strobing.
            this.DisableStroboscopic();
            // A line name not in IOInfos, or one without strobe support, returns false without any
            // further device writes.
            if (this.IOInfos.TryGetValue(line, out CameraIOInfo ioInfo))
            {
                if (ioInfo.CanStroboscopic)
                {
                    // The three writes run in order and stop at the first failure: select the
                    // line, switch its mode to Strobe, then enable strobe. A failure at the second
                    // or third write returns false with the cached entry unchanged, although the
                    // earlier writes have already reached the device.
                    if (TrySetEnumValue("LineSelector", line)
                        && TrySetEnumValue("LineMode", CameraFeatureNames.LineMode.Strobe)
                        && TrySetBoolValue("StrobeEnable", true))
                    {
                        ioInfo.LineMode = CameraLineModeEnum.Strobe;
                        ioInfo.IsStroboscopicEnabled = true;
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 关闭所有线阵光源频闪
        /// </summary>
        public void DisableStroboscopic()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", "Disable stroboscopic of all lines.");
            }
            // Only lines the cache marks as strobing are touched, so a strobe turned on on the
            // device outside this class is not switched off here.
            foreach (var ioInfo in this.IOInfos.Values)
            {
                if (ioInfo.CanStroboscopic && ioInfo.IsStroboscopicEnabled)
                {
                    // The line is selected before StrobeEnable is written. The cached flag is
                    // cleared whether or not the two writes succeed.
                    this.TrySetEnumValue("LineSelector", ioInfo.Line);
                    this.TrySetBoolValue("StrobeEnable", false);
                    ioInfo.IsStroboscopicEnabled = false;
                }
            }
        }
        /// <summary>
        /// 设置防抖时间
        /// </summary>
        /// <param name="line"></param>
        /// <param name="debouncerTime"></param>
        /// <returns></returns>
        public bool SetLineDebouncerTime(string line, double debouncerTime)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set LineDebouncerTime {debouncerTime} of line {line}.");
            }
            // Unknown lines return false. The value is truncated to int before writing, so 12.7
            // becomes 12, and TrySetIntValue may also clamp it to the device range or snap it to
            // the increment.
            if (this.IOInfos.TryGetValue(line, out CameraIOInfo ioInfo))
            {
                if (this.TrySetEnumValue("LineSelector", line) &&
                    this.TrySetIntValue("LineDebouncerTime", (int)debouncerTime))
                {
                    ioInfo.IOLineDebouncerTimeAbs = debouncerTime;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取防抖时间
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public double GetLineDebouncerTime(string line)
        {
            // Returns the cached value from IOInfos without reading the device, or 0 for an
            // unknown line. The cache is filled by LoadIOInfos and SetLineDebouncerTime.
            if (this.IOInfos.TryGetValue(line, out CameraIOInfo ioInfo))
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Get LineDebouncerTime {ioInfo.IOLineDebouncerTimeAbs} of line {line}.");
                }
                return ioInfo.IOLineDebouncerTimeAbs;
            }
            return 0;
        }
        /// <summary>
        /// 包含的公共特征
        /// </summary>
        /// <param name="features"></param>
        /// <param name="info"></param>
        internal DorderixCameraDevice(CameraFeatures features, DorderixCameraInfo info)
        {
            // Nothing is opened here; the device handle is created later by Open.
            this.Features = features;
            this.Info = info;
            _softTriggerManager = new SoftTriggerManager();
            // The SDK callbacks are wrapped in delegates held in fields so the garbage collector
            // cannot collect them while native code still holds the pointers passed in Open and
            // RegisterImageCallBack.
            _cbExceptiondelegate = new cbExceptiondelegate(ExceptionCallbackFunc);
            _cbOutputExdelegate = new cbOutputExdelegate(ImageCallbackFunc);
            // Pooled bitmaps are on unless the FactoryDebug setting IsSnapCacheImage holds a value
            // other than "1"; a missing setting defaults to "1" and turns them on.
            _useMemoryPool = DALMELIO.Core.ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
        }
        /// <summary>
        /// 更新相机的信息
        /// </summary>
        /// <param name="info"></param>
        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            // The as cast stores null when info is any other IVPCameraInfo type.
            this.Info = info as DorderixCameraInfo;
        }
        /// <summary>
        /// 图像回调
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pFrameInfo"></param>
        /// <param name="pUser"></param>
        private void ImageCallbackFunc(IntPtr pData, ref MV_FRAME_OUT_INFO_EX pFrameInfo, IntPtr pUser)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={Info.SN} ImageCallbackFunc start FrameNum={pFrameInfo.nFrameNum} FrameLen={pFrameInfo.nFrameLen} FrameCounter={pFrameInfo.nFrameCounter} TriggerIndex={pFrameInfo.nTriggerIndex}");
            }

            // Called by the SDK for each delivered frame while RegisterImageCallBack is in effect.
            // The start time feeds both timing logs.
            double time = CpuClock.Current;
            try
            {
                // The SDK builds a Bitmap from the raw frame. A null result is logged and stored
                // as a null _snapBitmap, so a waiting OnGrabImage reports SnapImageFailed.
                Bitmap destinationBitmap = _device.ImageToBitmap(pData, ref pFrameInfo);

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={Info.SN} Frame ImageToBitmap TimeUsed={(CpuClock.Current - time) * 1000} ms.");
                }

                if (destinationBitmap != null)
                {
                    bool transformApplied = false;
                    Bitmap transformedBitmap = null;

                    // When a rotation is configured, DoTransform builds the output and disposes
                    // destinationBitmap. A null result means the format is neither 8bpp indexed
                    // nor 24bpp RGB, and the untouched bitmap falls through to the copy step.
                    if (this.Transform != CameraTransformEnum.None)
                    {
                        transformedBitmap = DoTransform(destinationBitmap);

                        if (transformedBitmap != null)
                        {
                            transformApplied = true;
                        }
                    }

                    if (!transformApplied)
                    {
                        // With the pool on, the frame is copied into a rented bitmap; CopyBitmap
                        // disposes the source and nulls destinationBitmap through ref. With the
                        // pool off, the SDK bitmap is used directly.
                        if (this._useMemoryPool)
                        {
                            CopyBitmap(ref destinationBitmap, ref transformedBitmap);
                        }
                        else
                        {
                            transformedBitmap = destinationBitmap;
                        }
                    }
                    // The same bitmap is stored for OnGrabImage and wrapped for ImageArrived
                    // subscribers, so both share one Bitmap instance.
                    _snapBitmap = transformedBitmap;
                    var imageData = BitmapToImageData(transformedBitmap);
                    this.OnImageArrived(imageData);
                }
                else
                {
                    _snapBitmap = null;
                    RunningLog.WriteError(VPModule.FuncBase, "Camera", "DorderixRobot", "0x00700034", $"Sn={Info.SN} ImageCallbackFunc ImageToBitmap Is Null");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.FuncBase, "Camera", "DorderixRobot", "0x00700034", $"Sn={Info.SN} ImageCallbackFunc Failed.Ex:{ex}");
            }
            finally
            {
                RunningLog.WriteInfo(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={Info.SN} ImageCallbackFunc done TimeUsed={(CpuClock.Current - time) * 1000} ms.");
                // Set in finally so a waiting OnGrabImage wakes on success, on a null conversion
                // and on an exception alike. The outcome is told apart by whether _snapBitmap is
                // null.
                _snapImageWaitEvent.Set();
            }
        }

        /// <summary>
        /// 从图像数据构造imagedata
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pFrameInfo"></param>
        /// <returns></returns>
        [Obsolete("未使用")]
        private IImageData GetImageDataFromFrameData(IntPtr pData, ref MV_FRAME_OUT_INFO_EX pFrameInfo)
        {
            // Follows the same convert, rotate or copy steps as ImageCallbackFunc. Here a failure
            // comes back as an error ImageDataImpl instead of being logged, and nothing is stored
            // or raised.
            Bitmap destinationBitmap = _device.ImageToBitmap(pData, ref pFrameInfo);
            if (destinationBitmap == null)
            {
                return new ImageDataImpl("ImageToBitmap Convert Failed");
            }

            bool transformApplied = false;
            Bitmap transformedBitmap = null;

            if (this.Transform != CameraTransformEnum.None)
            {
                transformedBitmap = DoTransform(destinationBitmap);

                if (transformedBitmap != null)
                {
                    transformApplied = true;
                }
            }

            if (!transformApplied)
            {
                if (this._useMemoryPool)
                {
                    CopyBitmap(ref destinationBitmap, ref transformedBitmap);
                }
                else
                {
                    transformedBitmap = destinationBitmap;
                }
            }

            IImageData imageData = this.BitmapToImageData(transformedBitmap);

            return imageData;
        }
        /// <summary>
        /// 异常回调函数
        /// </summary>
        /// <param name="nMsgType"></param>
        /// <param name="pUser"></param>
        private void ExceptionCallbackFunc(uint nMsgType, IntPtr pUser)
        {
            // 通过判断MsgType是不是设备掉线(0x8001)，来区别异常恢复的触发类型
            if (nMsgType == 0x8001)
            {
                // On a disconnect, grabbing is stopped before ConnectionLost is raised. Other
                // message types are only logged.
                if (IsGrabbing)
                {
                    StopGrabber(_device);
                }
                OnConnectionLost();
            }
            // Every exception message, disconnects included, is logged as an error with the SDK's
            // text for its code.
            RunningLog.WriteError(VPModule.FuncBase, "Camera", "DorderixRobot", "0x00700034", $"Sn={Info.SN} Exception:{GetErrorMessage((int)nMsgType)}");
        }
        /// <summary>
        /// 关闭相机
        /// </summary>
        public void Close()
        {
            // Close, Destroy and DisConnect all run the same teardown. Connect does nothing, so
            // Open is the only way to obtain a device handle.
            OnCloseCamera(_device);
        }
        /// <summary>
        /// 连接
        /// </summary>
        public void Connect()
        {

        }
        /// <summary>
        /// 销毁相机设备
        /// </summary>
        public void Destroy()
        {
            OnCloseCamera(_device);
        }
        /// <summary>
        /// 关闭相机
        /// </summary>
        /// <param name="camera"></param>
        private void OnCloseCamera(CCamera camera)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Disconnect camera Sn={Info.SN}.");
            }

            // A second call finds _device null and does nothing, so the teardown can safely run
            // more than once.
            if (_device != null)
            {
                // Grabbing is stopped first while the device is still open, because StopGrabber
                // also writes AcquisitionMode, which needs IsOpen. Then the device is closed, its
                // handle destroyed and the reference dropped.
                this.StopGrabber(_device);
                _device.CloseDevice();
                _device.DestroyHandle();
                _device = null;
            }
        }
        /// <summary>
        /// 断开相机连接
        /// </summary>
        public void DisConnect()
        {
            OnCloseCamera(_device);
        }
        /// <summary>
        /// 获取图像
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public IImageData GrabImage(int timeout)
        {
            // Delegates to OnGrabImage, which chooses between reading the stream buffer and a soft
            // trigger.
            return OnGrabImage(timeout);
        }
        /// <summary>
        /// 打开
        /// </summary>
        public void Open()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "Open camera Sn=" + this.Info.SN + " start.");
            }
            // An existing CCamera is reused; after a teardown _device is null and a new one is
            // created.
            if (_device == null)
            {
                _device = new CCamera();
            }
            // The CCameraInfo held in Info selects the physical device. CreateHandle takes it by
            // ref, and the logged version and MAC fields are read from it afterwards.
            CCameraInfo cameraInfo = this.Info.CCameraInfo;
            int dorderixRet = _device.CreateHandle(ref cameraInfo);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Open camera Sn={this.Info.SN}, Camera Info: MajorVer={cameraInfo.nMajorVer}, MinorVer={cameraInfo.nMinorVer}, MacAddrHigh={cameraInfo.nMacAddrHigh},MacAddrLow={cameraInfo.nMacAddrLow},Type= {cameraInfo.nTLayerType}.");
            }
            // A failed handle creation destroys the handle and drops _device. Open returns without
            // throwing, so callers must check IsOpen.
            if (!IsOK(dorderixRet))
            {
                RunningLog.WriteError(VPModule.FuncBase, "DorderixRobotCamera", "0x00700010", $"Camera Type= {cameraInfo.nTLayerType}, Sn={Info.SN} CreateHandle Failed.Ret={GetErrorMessage(dorderixRet)}");
                _device.DestroyHandle();
                _device = null;
                return;
            }
            dorderixRet = _device.OpenDevice();

            if (!IsOK(dorderixRet))
            {
                RunningLog.WriteError(VPModule.FuncBase, "DorderixRobotCamera", "0x00700010", $"Camera Type= {cameraInfo.nTLayerType},Sn={Info.SN} OpenDevice Failed.Ret={GetErrorMessage(dorderixRet)}");
                // Once the handle exists, failures go through DisConnect, which stops grabbing,
                // closes the device, destroys the handle and nulls _device.
                this.DisConnect();
                return;
            }

            // Even with a success code from OpenDevice, the device must report itself connected
            // through IsOpen, or the open is undone.
            if (!this.IsOpen)
            {
                RunningLog.WriteError(VPModule.FuncBase, "DorderixCameraDevice", "0x00700010", $"Camera Type= {cameraInfo.nTLayerType},Sn={Info.SN} OpenDevice Failed IsOpen={this.IsOpen}.");
                this.DisConnect();
                return;
            }

            try
            {
                // GigE cameras get the packet size the SDK reports as optimal and a
                // GevHeartbeatTimeout of 5000. Write failures here are only logged.
                if (Info.DeviceType == DorderixCameraTypeEnum.GigE)
                {
                    int optPacketSize = _device.GIGE_GetOptimalPacketSize();
                    dorderixRet = _device.SetIntValue("GevSCPSPacketSize", (uint)optPacketSize);

                    LogErrorMessage($"Set Packet Size={optPacketSize}.", dorderixRet);

                    dorderixRet = _device.SetIntValue("GevHeartbeatTimeout", 5000);
                    LogErrorMessage($"Set GevHeartbeatTimeout={5000}.", dorderixRet);
                }
                else if (Info.DeviceType == DorderixCameraTypeEnum.CameraLink)
                {
                    // For CameraLink the supported baud rates are queried into baudRate.
                    MV_CAML_BAUDRATE baudRate = 0;
                    dorderixRet = _device.CAML_GetSupportBaudrates(ref baudRate);
                }

                // The exception callback reports events such as disconnects to
                // ExceptionCallbackFunc for as long as the handle stays registered.
                dorderixRet = _device.RegisterExceptionCallBack(_cbExceptiondelegate, IntPtr.Zero);

                LogErrorMessage($"RegisterExceptionCallBack", dorderixRet);
                // IsGrabbing starts false. IO lines are read before the parameters, and
                // LoadParamFromCamera fills every cached field, including _triggerMode read from
                // the device.
                IsGrabbing = false;
                LoadIOInfos();
                LoadParamFromCamera(this._device);
                // If the camera was already in trigger mode, the property's side effects
                // (callback, continuous mode, grabbing) must still be set up. The property setter
                // does nothing when the value is unchanged, so the cached mode is cleared first.
                if (this._triggerMode == CameraTriggerModeEnum.On)
                {
                    _triggerMode = CameraTriggerModeEnum.Off;
                    this.TriggerMode = CameraTriggerModeEnum.On;
                }
            }
            catch (Exception ex)
            {
                // Any exception while configuring or loading closes the device again and is then
                // logged; Open still returns normally.
                this.DisConnect();
                RunningLog.WriteError(VPModule.FuncBase, "DorderixCameraDevice", "0x00700010", $"Camera Type= {cameraInfo.nTLayerType},Sn={Info.SN} OpenDevice Failed during loading parameter. Exception:{ex.Message}");
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "Open camera Sn=" + this.Info.SN + " done.");
            }
        }
        /// <summary>
        /// 数据判断
        /// </summary>
        /// <param name="dorderixRet"></param>
        /// <returns></returns>
        private static bool IsOK(int dorderixRet)
        {
            // MV_OK
            return dorderixRet == 0;
        }
        /// <summary>
        /// 从相机中加载所有的参数
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            // Re-reads every parameter and range only when the device is open; otherwise the
            // cached values stay as they are.
            if (IsOpen)
            {
                LoadParamFromCamera(_device);
            }
        }
        /// <summary>
        /// 图像格式变换的时候，从相机中加载参数
        /// </summary>
        private void LoadParamFromCameraWhenFormatChanged()
        {
            // Reloads exposure, gain, gamma and the AOI with their ranges, so the cache and
            // feature limits follow what the device reports under the new pixel format. Called
            // from the Format setter.
            if (IsOpen)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "Load paramters from camera " + this.Info.SN + " whem format changed.");
                }
                CCamera device = this._device;
                var features = Features;
                LoadFloatFeature(device, "ExposureTime", features.Exposure, out _exposure);
                LoadFloatFeature(device, "Gain", features.Gain, out _gain);
                LoadFloatFeature(device, "Gamma", features.Gamma, out _gamma);
                // Aoi
                LoadIntFeature(device, "Width", features.CropWidth, out _width);
                LoadIntFeature(device, "Height", features.CropHeight, out _height);
                LoadIntFeature(device, "OffsetX", features.CropX, out _x);
                LoadIntFeature(device, "OffsetY", features.CropY, out _y);
            }
        }

        /// <summary>
        /// 从相机中加载参数
        /// </summary>
        /// <param name="device"></param>
        private void LoadParamFromCamera(CCamera device)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "Load paramters from camera " + this.Info.SN + ".");
            }
            var features = Features;
            // Any DeviceScanType other than the line-scan symbol is treated as area scan. This
            // includes an unreadable feature, which leaves the string empty.
            LoadEnumFeature(device, "DeviceScanType", features.DeviceScanType, out string deviceType);
            _scanType = deviceType == CameraFeatureNames.DeviceScanType.Linescan ? CameraScanTypeEnum.Line : CameraScanTypeEnum.Area;
            // Hardware trigger count support and its 1 to 255 range are set here without asking
            // the device.
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;

            LoadEnumFeature(device, "PixelFormat", features.PixelFormat, out _pixelFormat);
            LoadFloatFeature(device, "ExposureTime", features.Exposure, out _exposure);
            LoadFloatFeature(device, "Gain", features.Gain, out _gain);
            LoadFloatFeature(device, "Gamma", features.Gamma, out _gamma);
            // The current gamma is written back to test whether Gamma is writable. If it is not,
            // GammaEnable is switched on and read back, and gamma counts as supported only when
            // that read returns true; a failed read also marks it unsupported.
            if (!this.TrySetFloatValue("Gamma", this._gamma))
            {
                bool gammaEnableIsSupport = false;
                this.TrySetBoolValue("GammaEnable", true);
                this.TryGetBoolValue("GammaEnable", out gammaEnableIsSupport);
                features.Gamma.IsSupported = gammaEnableIsSupport;
            }
            // Aoi
            features.Crop.IsSupported = true;
            // Crop is marked supported unconditionally before the four AOI values are read.
            LoadIntFeature(device, "Width", features.CropWidth, out _width);
            LoadIntFeature(device, "Height", features.CropHeight, out _height);
            LoadIntFeature(device, "OffsetX", features.CropX, out _x);
            LoadIntFeature(device, "OffsetY", features.CropY, out _y);

            // Read as an integer; when the feature cannot be read the cached debouncer time is 0.
            LoadIntFeature(device, "LineDebouncerTime", features.LineDebouncerTime, out int lineDebouncerTime);
            _lineDebouncerTime = lineDebouncerTime;
            // Auto
            LoadEnumFeature(device, "ExposureAuto", features.ExposureAuto, out string exposureAuto);
            // Device enum strings become the interface's enums through the CameraHelper
            // converters. Any failed read hands them an empty string.
            _exposureAuto = CameraHelper.ConvertExposureAutoFromString(exposureAuto);

            // Acquisition
            LoadEnumFeature(device, "AcquisitionMode", features.AcquisitionMode, out string acquisitionMode);
            _acquisitionMode = CameraHelper.ConvertAcquisitionModeFromString(acquisitionMode);
            // Trigger
            LoadEnumFeature(device, "TriggerSource", features.HardTriggerSource, out string triggerSource);
            LoadEnumFeature(device, "TriggerSelector", features.TriggerSelector, out string triggerSelecotr);
            LoadEnumFeature(device, "TriggerMode", features.TriggerMode, out string triggerMode);
            LoadEnumFeature(device, "TriggerActivation", features.HardTriggerActivation, out string triggerActivation);

            // IO的频闪参数
            LoadEnumFeature(device, "LineSelector", features.LineSelector, out _lineSelector);

            LoadFloatFeature(device, "TriggerDelay", features.HardTriggerDelay, out _triggerDelay);
            LoadEnumFeature(device, "LineSource", features.LineSource, out _lineSource);
            LoadEnumFeature(device, "LineMode", features.LineMode, out _lineMode);

            _triggerActivation = CameraHelper.ConvertTriggerActivationFromString(triggerActivation);
            _triggerSource = DorderixRobotCameraHelper.ConvertTriggerSourceFromString(triggerSource);
            _triggerMode = CameraHelper.ConvertTriggerModeFromString(triggerMode);

            _triggerSelector = CameraHelper.ConvertTriggerSelectorFromString(triggerSelecotr);
            // Support flags are derived from the trigger features just loaded. Frame triggering
            // needs a trigger source plus a FrameStart or FrameBurstStart selector.
            // Acquisition-start and line-start triggering each need the source plus their own
            // selector.
            features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart) || features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameBurstStart));
            features.AcquisitionStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.AcquisitionStart);
            features.LineStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.LineStart);
        }
        /// <summary>
        /// 加载枚举型特性
        /// </summary>
        /// <param name="device"></param>
        /// <param name="name"></param>
        /// <param name="feature"></param>
        /// <param name="value"></param>
        private void LoadEnumFeature(CCamera device, string name, CameraEnumFeature feature, out string value)
        {
            // Starts from a cleared, unsupported feature and an empty value, so callers see
            // consistent defaults when the read fails.
            feature.Clear();
            feature.IsSupported = false;
            value = string.Empty;
            CEnumValue emuValue = new CEnumValue();
            int dorderixRet = device.GetEnumValue(name, ref emuValue);
            if (!IsOK(dorderixRet))
            {
                this.LogErrorMessage("LoadEnumFeature Param='" + name + "'", dorderixRet);
                return;
            }

            // Support means the device lists at least one value; an enum with zero entries is
            // marked unsupported even though the read succeeded.
            uint supportedNum = emuValue.SupportedNum;

            feature.IsSupported = (supportedNum != 0);

            // One entry object is reused for every lookup, and only its Symbolic string is kept.
            var entry = new CEnumEntry();
            // Each numeric value is turned into its symbol. Values whose symbol lookup fails are
            // left out, and if the current value is one of them the out value stays empty.
            for (int i = 0; i < supportedNum; i++)
            {
                uint curValue = emuValue.SupportValue[i];
                entry.Value = curValue;
                dorderixRet = device.GetEnumEntrySymbolic(name, ref entry);
                if (IsOK(dorderixRet))
                {
                    feature.Values.Add(entry.Symbolic);
                    if (curValue == emuValue.CurValue)
                    {
                        value = entry.Symbolic;
                    }
                }
            }
        }
        /// <param name="device"></param>
        /// <param name="name"></param>
        /// <param name="feature"></param>
        /// <param name="value"></param>
        private void LoadFloatFeature(CCamera device, string name, CameraRangeFeature feature, out double value)
        {
            // On a failed read the feature is marked unsupported and value is 0, while any range
            // set by an earlier load stays in place.
            feature.IsSupported = false;
            value = 0;
            var floatValue = new CFloatValue();
            int dorderixRet = device.GetFloatValue(name, ref floatValue);
            if (!IsOK(dorderixRet))
            {
                this.LogErrorMessage("LoadFloatFeature Param='" + name + "' Feature", dorderixRet);
                return;
            }
            value = floatValue.CurValue;
            feature.MinValue = floatValue.Min;
            feature.MaxValue = floatValue.Max;
            feature.IsSupported = true;
        }
        /// <param name="device"></param>
        /// <param name="name"></param>
        /// <param name="feature"></param>
        /// <param name="value"></param>
        private void LoadIntFeature(CCamera device, string name, CameraRangeFeature feature, out int value)
        {
            // Works like LoadFloatFeature but also records the increment, which TrySetIntValue
            // later uses for snapping. The 64-bit current value is cast to int.
            feature.IsSupported = false;
            value = 0;
            var intValue = new CIntValue();
            int ret = device.GetIntValue(name, ref intValue);
            if (!IsOK(ret))
            {
                this.LogErrorMessage("LoadIntFeature Param='" + name + "' Feature", ret);
                return;
            }
            value = (int)intValue.CurValue;
            feature.MinValue = intValue.Min;
            feature.MaxValue = intValue.Max;
            feature.Increment = intValue.Inc;
            feature.IsSupported = true;
        }

        /// <summary>
        /// 获取枚举型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetEnumValue(string name, out string value)
        {
            // Reads the numeric current value, then asks the SDK for its symbol. Either step
            // failing returns false with value null.
            value = null;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " TryGetEnumValue name='" + name + "' Failed. Since device is not opened");
                }
                return false;
            }
            CEnumValue emuValue = new CEnumValue();
            int returnCode = this._device.GetEnumValue(name, ref emuValue);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage("TryGetEnumValue Param='" + name + "'.", returnCode);
                return false;
            }
            var entry = new CEnumEntry()
            {
                Value = emuValue.CurValue
            };
            returnCode = this._device.GetEnumEntrySymbolic(name, ref entry);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage($"TryGetEnumValue GetEnumEntrySymbolic Param='{name}' EnumValue={emuValue.CurValue}.", returnCode);
                return false;
            }
            value = entry.Symbolic;
            return true;
        }
        /// <summary>
        /// 设置枚举型数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="newValue"></param>
        /// <param name="toStrFunc"></param>
        /// <param name="fromStrFunc"></param>
        /// <returns></returns>
        private bool TrySetEnumValue<T>(ref T oldValue, string name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            // The enum is converted to its device string and, after a successful write, parsed
            // back, so the field holds whatever fromStrFunc makes of the string just written. On
            // failure the field keeps its old value.
            string oldValueStr = toStrFunc(oldValue);
            string newValueStr = toStrFunc(newValue);
            if (TrySetEnumValue(ref oldValueStr, name, newValueStr))
            {
                oldValue = fromStrFunc(oldValueStr);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置枚举型数据
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetEnumValue(ref string oldValue, string name, string value)
        {
            // The cached string is replaced only after the device accepts the write.
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置浮点型数据
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetFloatValue(ref double oldValue, string name, double value)
        {
            // On success the cache takes value as passed. On failure the current device value is
            // read back into it, or 0 if that read also fails.
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }
            else
            {
                TryGetFloatValue(name, out oldValue);
            }
            return false;
        }
        /// <summary>
        /// 设置整型数据
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TrySetIntValue(ref int oldValue, string name, int value)
        {
            // Succeeds only if the write is accepted, the value reads back and the read-back
            // equals the request. Clamping or snapping inside TrySetIntValue still writes the
            // device but makes this return false, with oldValue holding the device's value; a
            // request of 37 with Min 16 and increment 8 reads back 32.
            if (!TrySetIntValue(name, value)) return false;

            if (!TryGetIntValue(name, out oldValue)) return false;

            if (value != oldValue) return false;

            return true;
        }
        /// <summary>
        /// 设置枚举型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetEnumValue(string name, string value)
        {
            // Fails with a warning when the device is closed. Otherwise the SDK parses the symbol,
            // so an unknown symbol fails and its error code is logged.
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " TrySetEnumValue name='" + name + "' value='" + value + "' Failed. Since device is not opened");
                }
                return false;
            }
            int returnCode = this._device.SetEnumValueByString(name, value);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage("SetEnumValueByString Param='" + name + "' value='" + value + "'.", returnCode);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取浮点型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetFloatValue(string name, out double value)
        {
            // value is set to 0 before any check, so every failure leaves 0.
            value = 0;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " TryGetFloatValue name='" + name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var floatValue = new CFloatValue();
            int ret = this._device.GetFloatValue(name, ref floatValue);
            if (!IsOK(ret))
            {
                this.LogErrorMessage("TryGetFloatValue Param='" + name + "'.", ret);
                return false;
            }
            value = floatValue.CurValue;
            return true;
        }
        /// <summary>
        /// 设置浮点型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetFloatValue(string name, double value)
        {
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} TrySetFloatValue name='{name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            var floatValue = new CFloatValue();
            // The current range is fetched first so an out-of-range request can be clamped instead
            // of rejected.
            int ret = this._device.GetFloatValue(name, ref floatValue);
            if (!IsOK(ret))
            {
                this.LogErrorMessage($"TrySetFloatValue GetFloatValue Param='{name}' value='{value}'.", ret);
                return false;
            }

            float minValue = floatValue.Min;
            float maxValue = floatValue.Max;
            // Out-of-range values are clamped and still written: 20000 with Min 15 and Max 10000
            // becomes 10000. The warning text says Failed, but the write goes ahead.
            if (value < minValue || value > maxValue)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} TrySetFloatValue  name='{name}' value='{value}' min={minValue} max={maxValue} Failed. Since value is OutofRange");
                }
                value = Math.Min(value, maxValue);
                value = Math.Max(value, minValue);
            }
            // The SDK takes a float, so the double is narrowed here.
            ret = this._device.SetFloatValue(name, (float)value);
            if (!IsOK(ret))
            {
                this.LogErrorMessage($"TrySetFloatValue SetFloatValue Param='{name}' value='{value}'.", ret);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取整形数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetIntValue(string name, out int value)
        {
            value = 0;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " TryGetIntValue name='" + name + "' Failed. Since device is not opened");
                }
                return false;
            }
            var intValue = new CIntValue();
            int returnCode = this._device.GetIntValue(name, ref intValue);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage("[Camera][DorderixRobot] TryGetIntValue Param='" + name + "'.", returnCode);
                return false;
            }
            // CurValue is cast to int without a range check.
            value = (int)intValue.CurValue;
            return true;
        }
        /// <summary>
        /// 设置整型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetIntValue(string name, int value)
        {
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} TrySetIntValue name='{name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            var inValue = new CIntValue();
            // The range and increment are read first so the value can be clamped and snapped
            // before writing.
            int returnCode = this._device.GetIntValue(name, ref inValue);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage($"TrySetIntValue GetIntValue Param='{name}' value='{value}'.", returnCode);
                return false;
            }
            long minValue = inValue.Min;
            long maxValue = inValue.Max;
            if (value < minValue || value > maxValue)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} TrySetIntValue  name='{name}' value='{value}' min={minValue} max={maxValue} Failed. Since value is OutofRange");
                }
                // Clamped into Min to Max, with the same warning as the float path.
                value = (int)(Math.Min(value, maxValue));
                value = (int)Math.Max(value, minValue);
            }

            long increment = inValue.Inc;
            // With an increment above 1, the value is rounded down onto the grid that starts at
            // Min. For Min 16, Inc 8 and value 37: 16 + (21 / 8) * 8 = 32. An increment of 0 or 1
            // leaves the value alone.
            if (increment > 1)
            {
                value = (int)(minValue + (((value - minValue) / increment) * increment));
            }
            returnCode = this._device.SetIntValue(name, value);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage($"TrySetIntValue SetIntValue Param='{name}' value='{value}'.", returnCode);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取布尔型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TryGetBoolValue(string name, out bool value)
        {
            // Returns false both when the read fails and when the device is closed, with value
            // false in either case.
            value = false;
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " TryGetBoolValue name='" + name + "' Failed. Since device is not opened");
                }
                return false;
            }
            bool boolValue = false;
            int returnCode = this._device.GetBoolValue(name, ref boolValue);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage("TryGetBoolValue Param='" + name + "'.", returnCode);
                return false;
            }
            value = boolValue;
            return true;
        }
        /// <summary>
        /// 设置布尔型数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TrySetBoolValue(string name, bool value)
        {
            if (!IsOpen)
            {
                if (InstanceLogBase.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} TrySetBoolValue name='{name}' value='{value}' Failed. Since device is not opened");
                }
                return false;
            }
            // A single SDK write; booleans get no range check and no read-back.
            int returnCode = this._device.SetBoolValue(name, value);
            if (!IsOK(returnCode))
            {
                this.LogErrorMessage($"TrySetBoolValue name='{name}' value='{value}' Failed.", returnCode);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 开启图片
        /// </summary>
        public void StartGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "StartGrabbing " + this.Info.SN + ".");
            }
            // The checks and setup run under _snaplock so two concurrent StartGrabbing calls
            // cannot both start the stream. IsOpen and IsConnected are the same check.
            lock (_snaplock)
            {
                if (IsGrabbing)
                {
                    return;
                }
                if (!IsOpen)
                {
                    return;
                }
                if (!IsConnected)
                {
                    return;
                }
                // 恢复成软触发模式，用于取图
                {
                    // The soft trigger manager is reset, the image callback is dropped and trigger
                    // mode is turned off before streaming starts, so frames are read through
                    // GetImageDataFromDorderixBuffer rather than the callback.
                    _softTriggerManager.Reset(this);
                    _softTriggerManager.Disable();
                    UnRegisterImageCallBack();
                    this.TriggerMode = CameraTriggerModeEnum.Off;
                    // FrameStart is chosen when the device's TriggerSelector list contains it.
                    // Otherwise AcquisitionStart is written even if it is not listed, and a failed
                    // write is only logged.
                    if (Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                    {
                        TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                    }
                    else
                    {
                        TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
                    }
                    AcquisitionMode = CameraAcquisitionModeEnum.Continues;
                    int dorderixRet = this._device.StartGrabbing();
                    // IsGrabbing follows the SDK result, so a failed start leaves it false and a
                    // later call tries again.
                    IsGrabbing = IsOK(dorderixRet);

                }
                return;
            }
        }
        /// <summary>
        /// 停止图片
        /// </summary>
        public void StopGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "StopGrabbing " + this.Info.SN + ".");
            }
            // IsGrabbing is cleared even when the device is null or the stop fails.
            StopGrabber(this._device);
            IsGrabbing = false;
        }
        /// <summary>
        /// 停止图片
        /// </summary>
        /// <param name="camera"></param>
        private void StopGrabber(CCamera camera)
        {
            if (camera == null)
            {
                return;
            }
            // Shares the buffer lock with GetImageDataFromDorderixBuffer so grabbing is never stopped
            // in the middle of a buffer read.
            lock (_bufferlock)
            {
                // Stopping the stream also sets the camera back to single-frame acquisition.
                camera.StopGrabbing();
                this.AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
            }
        }
        /// <summary>
        /// 抓图Stop
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private IImageData OnGrabImage(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "OnGrabImage " + this.Info.SN + " start.");
            }
            // _bufferlock is held for the whole call, including the wait, so grabs run one at a
            // time and StopGrabber waits for them to finish. GetImageDataFromDorderixBuffer
            // re-enters the lock on the same thread, which C# monitors allow.
            lock (_bufferlock)
            {
                // While streaming, the frame comes from the SDK buffer and the soft-trigger path
                // is skipped.
                if (IsGrabbing)
                {
                    return RetrieveImage(timeout);
                }

                double start = CpuClock.Current;
                _softTriggerManager.Enable();
                // The event is reset before triggering so a frame from an earlier trigger cannot
                // satisfy this wait. ImageCallbackFunc sets it once the frame has been handled.
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                // timeout is in milliseconds, as WaitHandle.WaitOne takes it. On expiry an error
                // ImageDataImpl is returned and _snapBitmap is left as it is.
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} OnGrabImage done-timeout TimeUsed={(CpuClock.Current - start) * 1000} ms.");
                    }
                    return new ImageDataImpl("SnapImageTimeOut");
                }
                // The bitmap is taken and the field cleared, so each callback frame is handed out
                // at most once. A null means the callback ran but conversion returned null or
                // threw.
                var bmp = _snapBitmap;
                _snapBitmap = null;
                if (bmp == null)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} OnGrabImage done image is null TimeUsed={(CpuClock.Current - start) * 1000} ms.");
                    }
                    return new ImageDataImpl("SnapImageFailed");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", $"Sn={this.Info.SN} OnGrabImage done TimeUsed={(CpuClock.Current - start) * 1000} ms.");
                }
                return BitmapToImageData(bmp);
            }
        }
        /// <summary>
        /// 注册图像回调机制
        /// </summary>
        public void RegisterImageCallBack()
        {
            // Registers the delegate held in _cbOutputExdelegate so frames reach
            // ImageCallbackFunc; failures are logged as warnings.
            var ret = _device.RegisterImageCallBackEx(_cbOutputExdelegate, IntPtr.Zero);
            if (!IsOK(ret))
            {
                LogErrorMessage($"RegisterImageCallBack", ret);
            }
        }
        /// <summary>
        /// 反注册图像回调机制
        /// </summary>
        public void UnRegisterImageCallBack()
        {
            // Passing null removes the callback. A failure is logged only when debug logging is
            // on.
            var ret = _device.RegisterImageCallBackEx(null, IntPtr.Zero);
            if (!IsOK(ret) && InstanceLogBase.IsDebugEnable)
            {
                LogErrorMessage($"UnRegisterImageCallBack", ret);
            }
        }
        /// <summary>
        /// 抓图
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private IImageData RetrieveImage(int timeout)
        {
            // Called only from OnGrabImage while the stream is running.
            return GetImageDataFromDorderixBuffer(timeout);
        }
        /// <summary>
        /// 图像到达触发
        /// </summary>
        /// <param name="image"></param>
        protected virtual void OnImageArrived(IImageData image)
        {
            // Raised inside ImageCallbackFunc; handlers run before the wait event is set, so
            // OnGrabImage returns only after they finish.
            this.ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }
        /// <summary>
        /// 将图像变换成图像数据
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            // Wraps the bitmap with its current width and height and the Bitmap image type.
            ImageDataImpl imageData = new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.Bitmap);
            return imageData;
        }
        /// <summary>
        /// 从缓存中取图像数据
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private IImageData GetImageDataFromDorderixBuffer(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + Info.SN + " GetImageDataFromDorderixBuffer.");
            }
            lock (_bufferlock)
            {
                // GetImageBuffer waits up to timeout for the next frame of the running stream, and
                // the SDK keeps that buffer until FreeImageBuffer.
                CFrameout frameOut = new CFrameout();
                var dorderixRet = this._device.GetImageBuffer(ref frameOut, timeout);

                if (IsOK(dorderixRet))
                {
                    try
                    {
                        // From here the same convert, rotate or copy steps as ImageCallbackFunc
                        // apply. With the pool off and no rotation, the bitmap from ImageToBitmap
                        // is handed out as is.
                        Bitmap destinationBitmap = _device.ImageToBitmap(ref frameOut);
                        if (destinationBitmap == null)
                        {
                            return new ImageDataImpl("ImageToBitmap Convert Failed");
                        }
                        bool transformApplied = false;
                        Bitmap transformedBitmap = null;

                        if (this.Transform != CameraTransformEnum.None)
                        {
                            transformedBitmap = DoTransform(destinationBitmap);

                            if (transformedBitmap != null)
                            {
                                transformApplied = true;
                            }
                        }

                        if (!transformApplied)
                        {
                            if (this._useMemoryPool)
                            {
                                CopyBitmap(ref destinationBitmap, ref transformedBitmap);
                            }
                            else
                            {
                                transformedBitmap = destinationBitmap;
                            }
                        }

                        return BitmapToImageData(transformedBitmap);
                    }
                    finally
                    {
                        // The SDK buffer is handed back only after the bitmap has been built and
                        // copied or rotated from it, and also when that fails.
                        _device.FreeImageBuffer(ref frameOut);
                    }
                }
                else if (dorderixRet == unchecked((int)0x80000107)) // 取图超时
                {
                    // The SDK timeout code is reported as "Timeout" so callers can tell a missed
                    // frame from other failures; unchecked lets the hex constant become the
                    // matching negative int.
                    return new ImageDataImpl("Timeout");
                }
                else
                {
                    // Any other code becomes an error ImageDataImpl carrying the SDK's message
                    // text.
                    return new ImageDataImpl("Get DorderixRobot Image Failed. Error:" + GetErrorMessage(dorderixRet));
                }
            }
        }

        /// <summary>
        /// 记录错误日至
        /// </summary>
        /// <param name="operateMsg"></param>
        /// <param name="errorCode"></param>
        private void LogErrorMessage(string operateMsg, int errorCode)
        {
            // Success codes return silently, so callers can pass every SDK return value here.
            // Failures are logged as warnings, not errors.
            if (IsOK(errorCode))
            {
                return;
            }
            if (InstanceLogBase.IsWarningEnable)
            {
                RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobotCamera", "Sn=" + this.Info.SN + " " + operateMsg + ".Error=" + GetErrorMessage(errorCode));
            }
        }

        /// <summary>
        /// 回去海康错误码的含义
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private string GetErrorMessage(int errorCode)
        {
            return DorderixRobotCameraHelper.GetErrorMessage(errorCode);
        }
        /// <summary>
        /// 执行软件触发
        /// </summary>
        public void ExecuteSoftwareTrigger()
        {
            // Sends the TriggerSoftware command directly and does nothing when there is no device.
            this._device?.SetCommandValue("TriggerSoftware");
        }
        /// <summary>
        /// 海康原图旋转方法
        /// </summary>
        private unsafe Bitmap DoTransform(Bitmap source)
        {
            // Returns a new rotated bitmap, or null for formats other than 8bpp indexed and 24bpp
            // RGB. On success the source is disposed; on null it is left untouched for the caller.
            double time = CpuClock.Current;
            Bitmap destinationBitmap = null;

            // Rotations by 90 or 270 swap the output size, so a 640x480 frame becomes 480x640.
            bool reverseLength = this.Transform == CameraTransformEnum.Rotate90 || this.Transform == CameraTransformEnum.Rotate270;
            int bytesPerPixel = 1;

            if (source.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                if (_useMemoryPool)
                {
                    // Pooled output is rented in the pool's Gray format with the swapped or
                    // original size.
                    destinationBitmap = (reverseLength ? BitmapPool.Rent(source.Height, source.Width, ELLEVELPixelFormat.Gray).Control : BitmapPool.Rent(source.Width, source.Height, ELLEVELPixelFormat.Gray).Control) as Bitmap;
                }
                else
                {
                    // A freshly made 8bpp indexed bitmap does not start with a grayscale palette.
                    // Entry i is set to gray level i so pixel values display as intensities.
                    destinationBitmap = reverseLength ? new Bitmap(source.Height, source.Width, source.PixelFormat) : new Bitmap(source.Width, source.Height, source.PixelFormat);
                    var palette = destinationBitmap.Palette;
                    for (int i = 0; i < 256; i++)
                        palette.Entries[i] = Color.FromArgb(i, i, i);
                    destinationBitmap.Palette = palette;
                }
            }
            else if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                if (_useMemoryPool)
                {
                    destinationBitmap = (reverseLength ? BitmapPool.Rent(source.Height, source.Width, ELLEVELPixelFormat.RGB888).Control : BitmapPool.Rent(source.Width, source.Height, ELLEVELPixelFormat.RGB888).Control) as Bitmap;
                }
                else
                {
                    destinationBitmap = reverseLength ? new Bitmap(source.Height, source.Width, source.PixelFormat) : new Bitmap(source.Width, source.Height, source.PixelFormat);
                }

                // bytesPerPixel tells the rotation routine how many bytes make up one pixel: 1 for
                // gray, 3 for RGB.
                bytesPerPixel = 3;
            }
            else
            {
                // 格式不支持
                return null;
            }

            // Both bitmaps are locked so the rotation routine can work on raw rows through Scan0.
            // Rows may be padded, so each stride is passed separately from the width.
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadWrite, source.PixelFormat);
            BitmapData destinationData = destinationBitmap.LockBits(new Rectangle(0, 0, destinationBitmap.Width, destinationBitmap.Height), ImageLockMode.ReadWrite, destinationBitmap.PixelFormat);

            int resultCode = 0;
            // The rotation type is the Transform value shifted down by one.
            DalreNo_Enum_RotationType rotationType = (DalreNo_Enum_RotationType)((int)this.Transform - 1);
            byte* srcData = (byte*)sourceData.Scan0.ToPointer();
            byte* dstData = (byte*)destinationData.Scan0.ToPointer();

            resultCode = DALRENOHelper.ImageRotationFunction(srcData, sourceData.Width, sourceData.Height, sourceData.Stride, bytesPerPixel, rotationType, destinationData.Stride, dstData);

            // The locks are released and the source is disposed, so the caller must not use the
            // bitmap it passed in after a non-null return.
            destinationBitmap.UnlockBits(destinationData);
            source.UnlockBits(sourceData);
            source.Dispose();
            source = null;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteInfo(VPModule.FuncBase, "DorderixRobot", $"Sn={this.Info.SN} DoTransform TimeUsed={(CpuClock.Current - time) * 1000} ms.");
            }

            return destinationBitmap;
        }
        /// <summary>
        /// 复制图像
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        private unsafe void CopyBitmap(ref Bitmap source, ref Bitmap destination)
        {
            // Copies the pixels into a bitmap rented from the pool in the matching format. 24bpp
            // RGB becomes RGB888, and every other format is treated as Gray.
            double time = CpuClock.Current;
            PixelFormat sourceFormat = source.PixelFormat;
            ELLEVELPixelFormat pixelFormat = ELLEVELPixelFormat.Gray;
            if (sourceFormat == PixelFormat.Format24bppRgb)
            {
                pixelFormat = ELLEVELPixelFormat.RGB888;
            }

            destination = BitmapPool.Rent(source.Width, source.Height, pixelFormat).Control as Bitmap;
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadWrite, source.PixelFormat);
            BitmapData destinationData = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height), ImageLockMode.ReadWrite, destination.PixelFormat);
            try
            {
                // When both strides match, one block copy of |Stride| * Height bytes moves the
                // whole image. A 1001-pixel-wide gray image padded to 4-byte rows has stride 1004,
                // so 480 rows copy 1004 * 480 bytes.
                int size = Math.Abs(sourceData.Stride) * source.Height;
                if (sourceData.Stride == destinationData.Stride)
                {
                    CopyMemory(destinationData.Scan0, sourceData.Scan0, (uint)size);
                    return;
                }

                // Otherwise rows are copied one at a time using the smaller of the two strides, so
                // neither buffer's row is overrun.
                int bytes = Math.Min(sourceData.Stride, destinationData.Stride);
                for (Int32 y = 0; y < sourceData.Height; ++y)
                {
                    Buffer.MemoryCopy(
                        (void*)(sourceData.Scan0 + (y * sourceData.Stride)),
                        (void*)(destinationData.Scan0 + (y * destinationData.Stride)),
                        bytes,
                        bytes);
                }
            }
            finally
            {
                // The finally also runs on the early return, so both bitmaps are always unlocked
                // and the source disposed. Setting source to null through ref also clears the
                // caller's variable.
                destination.UnlockBits(destinationData);
                source.UnlockBits(sourceData);
                source.Dispose();
                source = null;

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteInfo(VPModule.FuncBase, "DorderixRobot", $"Sn={this.Info.SN} CopyBitmap TimeUsed={(CpuClock.Current - time) * 1000} ms.");
                }
            }
        }
        /// <summary>
        /// 图像到达事件
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        /// <summary>
        /// 相机失去连接的时候触发
        /// </summary>
        public event EventHandler ConnectionLost;
        /// <summary>
        /// 图像封装格式
        /// </summary>
        public string Format
        {
            get
            {
                return _pixelFormat;
            }
            // The change is made inside a HoldTriggerMode scope with Off. After the write,
            // exposure, gain, gamma and the AOI are reloaded from the device. A rejected format
            // leaves _pixelFormat unchanged, but the reload still runs.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", "Set format=" + value + "，Sn=" + this.Info.SN + ".");
                }
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Off))
                {
                    TrySetEnumValue(ref _pixelFormat, "PixelFormat", value);
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }
        /// <summary>
        /// 曝光
        /// </summary>
        public double Exposure
        {
            get
            {
                return _exposure;
            }
            // Skipped with a warning when Exposure could not be read at load time. Otherwise
            // TrySetFloatValue clamps the value into the device range before writing.
            set
            {
                if (Features.Exposure.IsSupported)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set exposure={value}，Sn={this.Info.SN}.");
                    }
                    TrySetFloatValue(ref _exposure, "ExposureTime", value);
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobot", $"Set exposure={value}，Sn={this.Info.SN} skipped due to feature not support.");
                }
            }
        }
        /// <summary>
        /// 增益
        /// </summary>
        public double Gain
        {
            get
            {
                return _gain;
            }
            // Follows the same pattern as Exposure, writing the Gain feature.
            set
            {
                if (Features.Gain.IsSupported)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set gain={value}，Sn={this.Info.SN}.");
                    }
                    TrySetFloatValue(ref _gain, "Gain", value);
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobot", $"Set gain={value}，Sn={this.Info.SN} skipped due to feature not support.");
                }
            }
        }
        /// <summary>
        /// 伽马
        /// </summary>
        public double Gamma
        {
            get
            {
                return _gamma;
            }
            // Gamma support was decided in LoadParamFromCamera, including the GammaEnable check.
            set
            {
                if (Features.Gamma.IsSupported)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set gamma={value}，Sn={this.Info.SN}.");
                    }
                    TrySetFloatValue(ref _gamma, "Gamma", value);
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.FuncBase, "DorderixRobot", $"Set gamma={value}，Sn={this.Info.SN} skipped due to feature not support.");
                }
            }
        }
        /// <summary>
        /// 自动目标值
        /// </summary>
        public double AutoTargetValue { get; set; } // 2D相机不支持
        /// <summary>
        /// 使用手动白平衡
        /// </summary>
        public bool AutoAOIUsageWhiteBalance { get; set; } // 2D相机不支持
        /// <summary>
        /// 镜头防抖
        /// </summary>
        public double LineDebouncerTime
        {
            get
            {
                return _lineDebouncerTime;
            }
            // The value is truncated to int before writing. Unlike SetLineDebouncerTime, no line
            // is selected first, and IOInfos is not updated.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set LineDebouncerTime={value}，Sn={this.Info.SN}.");
                }
                int lineDebouncerTime = (int)value;
                TrySetIntValue(ref lineDebouncerTime, "LineDebouncerTime", (int)value);
                // Stores what TrySetIntValue left in the local, which is the device's read-back
                // value after a successful write.
                _lineDebouncerTime = lineDebouncerTime;
            }
        }
        /// <summary>
        /// 取像区域X偏移量
        /// </summary>
        public int X
        {
            get
            {
                return _x;
            }
            // After the write, OffsetX and Width are both re-read with their ranges. The cached
            // pair and the feature limits then match the device even when the write was clamped,
            // snapped or rejected.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set X={value}，Sn={this.Info.SN}.");
                }
                TrySetIntValue(ref _x, "OffsetX", value);
                LoadIntFeature(this._device, "OffsetX", this.Features.CropX, out _x);
                LoadIntFeature(this._device, "Width", this.Features.CropWidth, out _width);
            }
        }
        /// <summary>
        /// 取像区域Y偏移量
        /// </summary>
        public int Y
        {
            get
            {
                return _y;
            }
            // Same as the X setter, but for OffsetY, re-reading OffsetY and Height.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set Y={value}，Sn={this.Info.SN}.");
                }
                TrySetIntValue(ref _y, "OffsetY", value);
                LoadIntFeature(this._device, "OffsetY", this.Features.CropY, out _y);
                LoadIntFeature(this._device, "Height", this.Features.CropHeight, out _height);
            }
        }
        /// <summary>
        /// 取像区域宽度
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
            // Re-reads the same OffsetX and Width pair as the X setter.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set Width={value}，Sn={this.Info.SN}.");
                }
                TrySetIntValue(ref _width, "Width", value);
                LoadIntFeature(this._device, "OffsetX", this.Features.CropX, out _x);
                LoadIntFeature(this._device, "Width", this.Features.CropWidth, out _width);
            }
        }
        /// <summary>
        /// 取像区域高度
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
            // Re-reads the same OffsetY and Height pair as the Y setter.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set Height={value}，Sn={this.Info.SN}.");
                }
                TrySetIntValue(ref _height, "Height", value);
                LoadIntFeature(this._device, "OffsetY", this.Features.CropY, out _y);
                LoadIntFeature(this._device, "Height", this.Features.CropHeight, out _height);
            }
        }
        /// <summary>
        /// 自动取像区域X偏移量
        /// </summary>
        public int AutoAOIOffsetX { get; set; } // 相机不支持
        /// <summary>
        /// 自动取像区域Y偏移量
        /// </summary>
        public int AutoAOIOffsetY { get; set; } // 相机不支持
        /// <summary>
        /// 自动取像区域宽度
        /// </summary>
        public int AutoAOIWidth { get; set; } // 相机不支持
        /// <summary>
        /// 自动取像区域高度
        /// </summary>
        public int AutoAOIHeight { get; set; } // 相机不支持
        /// <summary>
        /// 自动曝光类型
        /// </summary>
        public CameraExposureAutoEnum AutoExposureType
        {
            get
            {
                return _exposureAuto;
            }
            // Converted to the device's ExposureAuto string and back through CameraHelper; the
            // cache changes only on a successful write.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set AutoExposureType={value}，Sn={this.Info.SN}.");
                }
                TrySetEnumValue(ref _exposureAuto, "ExposureAuto", value, CameraHelper.ConvertExposureAutoToString, CameraHelper.ConvertExposureAutoFromString);
            }
        }
        /// <summary>
        /// 触发源
        /// </summary>
        public CameraTriggerSourceEnum TriggerSource { get; set; }
        /// <summary>
        /// 触发源
        /// </summary>
        public DorderixCameraTriggerSourceEnum DorderixTriggerSource
        {
            get
            {
                return _triggerSource;
            }
            // Only this property reads and writes the device's TriggerSource. The interface's
            // TriggerSource auto-property is separate storage that never reaches the device.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set TriggerSource={value}，Sn={this.Info.SN}.");
                }
                TrySetEnumValue(ref _triggerSource, "TriggerSource", value, DorderixRobotCameraHelper.ConvertTriggerSourceToString, DorderixRobotCameraHelper.ConvertTriggerSourceFromString);
            }
        }
        /// <summary>
        /// 有效边缘
        /// </summary>
        public CameraTriggerActivationEnum TriggerActivation
        {
            get
            {
                return _triggerActivation;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set TriggerActivation={value}，Sn={this.Info.SN}.");
                }
                TrySetEnumValue(ref _triggerActivation, "TriggerActivation", value, CameraHelper.ConvertTriggerActivationToString, CameraHelper.ConvertTriggerActivationFromString);
            }
        }
        /// <summary>
        /// 触发选择器
        /// </summary>
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get
            {
                return _triggerSelector;
            }
            // Also written by StartGrabbing, which picks FrameStart or AcquisitionStart.
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set TriggerSelector={value}，Sn={this.Info.SN}.");
                }
                TrySetEnumValue(ref _triggerSelector, "TriggerSelector", value, CameraHelper.ConvertTriggerSelectorToString, CameraHelper.ConvertTriggerSelectorFromString);
            }

        }
        /// <summary>
        /// 触发模式
        /// </summary>
        public CameraTriggerModeEnum TriggerMode
        {
            get
            {
                return _triggerMode;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set TriggerMode={value}，Sn={this.Info.SN}.");
                }
                // Nothing happens when the cached mode already equals value, so a mode changed on
                // the device by other means is not re-applied.
                if (_triggerMode != value)
                {
                    TrySetEnumValue(ref _triggerMode, "TriggerMode", value, CameraHelper.ConvertTriggerModeToString, CameraHelper.ConvertTriggerModeFromString);

                    // The callback is removed and the stream stopped before the mode decides what
                    // comes next. The branch follows _triggerMode as it stands after the write
                    // attempt.
                    UnRegisterImageCallBack();
                    _device?.StopGrabbing();
                    if (_triggerMode == CameraTriggerModeEnum.On)
                    {
                        // Trigger mode on means continuous acquisition, with frames delivered to
                        // ImageCallbackFunc. These direct SDK start and stop calls do not change
                        // IsGrabbing.
                        AcquisitionMode = CameraAcquisitionModeEnum.Continues;
                        RegisterImageCallBack();
                        _device?.StartGrabbing();
                    }
                    else
                    {
                        // With trigger mode off, single-frame acquisition is set and the stream
                        // stays stopped.
                        AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
                    }
                }

            }
        }
        /// <summary>
        /// 硬触发硬触发图片数量
        /// </summary>
        public int HardImageNum { get; set; }
        /// <summary>
        /// 触发延时
        /// </summary>
        public double TriggerDelay
        {
            get
            {
                return _triggerDelay;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set TriggerDelay={value}，Sn={this.Info.SN}.");
                }
                // Clamped like the other float settings; no support check is made here.
                TrySetFloatValue(ref _triggerDelay, "TriggerDelay", value);
            }
        }
        /// <summary>
        /// 频闪取像
        /// </summary>
        public bool IsStroboscopicPhoto { get; set; }
        /// <summary>
        /// 频闪输出
        /// </summary>
        public string StroboscopicOutput { get; set; }
        /// <summary>
        /// 帧率
        /// </summary>
        public double AcquisitionFrequency { get; set; }
        /// <summary>
        /// 相机采集模式
        /// </summary>
        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get
            {
                return _acquisitionMode;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.FuncBase, "DorderixRobot", $"Set AcquisitionMode={value}，Sn={this.Info.SN}.");
                }
                // Also written internally by StartGrabbing, StopGrabber and the TriggerMode
                // setter.
                TrySetEnumValue(ref _acquisitionMode, "AcquisitionMode", value, CameraHelper.ConvertAcquisitionModeToString, CameraHelper.ConvertAcquisitionModeFromString);
            }
        }
        /// <summary>
        /// 扫描模式
        /// </summary>
        public CameraScanTypeEnum ScanType { get { return _scanType; } }

        /// <summary>
        /// 相机是否被打开
        /// </summary>
        public bool IsOpen
        {
            // Asks the SDK on every access and returns false when no device exists.
            get { return _device?.IsDeviceConnected() ?? false; }
        }
        /// <summary>
        /// 是否连接
        /// </summary>
        public bool IsConnected
        {
            // Identical to IsOpen; there is no separate connection state.
            get { return IsOpen; }
        }
        /// <summary>
        /// 是否在取像
        /// </summary>
        public bool IsGrabbing { get; private set; }
        /// <summary>
        /// 相机的特性
        /// </summary>
        public CameraFeatures Features { get; }
        /// <summary>
        /// 相机的信息
        /// </summary>
        internal DorderixCameraInfo Info { get; set; }
        /// <summary>
        /// 是否彩色图像
        /// </summary>
        public bool IsColor
        {
            get
            {
                // Decided by substrings of the lower-cased pixel format. BayerRG8 and RGB8Packed
                // match "rg", YUV422_8_UYVY matches "yuv", and Mono8 matches nothing and gives
                // false. A null format also gives false.
                string imageFormat = this._pixelFormat?.ToLower();
                if (imageFormat?.Contains("color") == true)
                {
                    return true;
                }
                if (imageFormat?.Contains("yuv") == true)
                {
                    return true;
                }
                if (imageFormat?.Contains("rg") == true || imageFormat?.Contains("bayer") == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Cached symbol of the selected line, loaded in LoadParamFromCamera. The setters for this
        /// and the next two strings change only the device features, not the IOInfos entries.
        /// </summary>
        private string _lineSelector;
        /// <summary>
        /// 行
        /// </summary>
        public string LineSelector
        {
            get
            {
                return _lineSelector;
            }
            // The cache changes only when the device accepts the symbol.
            set
            {
                TrySetEnumValue(ref _lineSelector, "LineSelector", value);
            }
        }

        /// <summary>
        /// Cached LineMode string; setting it does not update the matching CameraIOInfo.
        /// </summary>
        private string _lineMode;
        /// <summary>
        /// 行模式
        /// </summary>
        public string LineMode
        {
            get
            {
                return _lineMode;
            }
            set
            {
                TrySetEnumValue(ref _lineMode, "LineMode", value);
            }
        }

        /// <summary>
        /// Cached LineSource string, loaded together with the other line features.
        /// </summary>
        private string _lineSource;
        /// <summary>
        /// 线源
        /// </summary>
        public string LineSource
        {
            get
            {
                return _lineSource;
            }
            set
            {
                TrySetEnumValue(ref _lineSource, "LineSource", value);
            }
        }
        /// <summary>
        /// io信息
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, CameraIOInfo> IOInfos
        {
            // Exposes _ioInfos read-only. Its values are the mutable CameraIOInfo objects that the
            // strobe and debouncer methods update.
            get { return _ioInfos; }
        }

        /// <summary>
        /// 相机的信息
        /// </summary>
        public IVPCameraInfo CameraInfo { get { return Info; } }
        /// <summary>
        /// 软触发管理器
        /// </summary>
        public IVpCameraSoftTriggerManager SoftTriggerManager
        {
            get
            {
                // The same manager instance that OnGrabImage enables and StartGrabbing resets and
                // disables.
                return _softTriggerManager;
            }
        }

        /// <summary>
        /// 图像是否需要翻转
        /// </summary>
        public CameraTransformEnum Transform
        {
            get
            {
                return this._transform;
            }
            // Only stored here. It takes effect on the next frame converted in ImageCallbackFunc
            // or GetImageDataFromDorderixBuffer.
            set
            {
                this._transform = value;
            }
        }

        protected virtual void OnConnectionLost()
        {
            // Raised from ExceptionCallbackFunc after a disconnect message.
            this.ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Defaults to None, so frames are copied or passed through without rotation until
        /// Transform is set.
        /// </summary>
        private CameraTransformEnum _transform = CameraTransformEnum.None;
    }
}
