/*
 * Drives a USB video class camera through OpenCV's VideoCapture. When it opens, it finds out which
 * resolutions the camera offers and the ranges of exposure, gain, gamma and brightness by writing
 * trial values and reading back what the device accepted. A single background thread serves snaps:
 * GrabImage raises a request counter, signals a trigger event and waits on a done event, while the
 * thread reads one frame, rotates it or copies it into a pooled bitmap, leaves it in _snapBitmap
 * and raises ImageArrived. A heartbeat timer, started on connect, enumerates cameras again; after
 * the camera has been missing longer than the timeout, it disconnects and raises ConnectionLost. A
 * static list shared by every instance keeps one serial number from being opened twice, Connect or
 * Open must come before grabbing, and Destroy ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using OpenCvSharp;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using CaptureProperty = OpenCvSharp.VideoCaptureProperties;

namespace DALMELIO.UVC
{
    /// <summary>
    /// The CameraFeatures object is passed in by the creator and filled in place by the Load
    /// methods on every successful open, so callers that hold the same object see the probed
    /// ranges.
    /// </summary>
    public class UVCCameraDevice : IVPCameraDevice
    {
        /// <summary>
        /// Chooses whether published frames are copied into BitmapPool bitmaps or handed out as the
        /// converter's own Bitmap; the constructor overwrites it from configuration.
        /// </summary>
        private bool _useMemoryPool = true;
        /// <summary>
        /// Static, so it is shared across instances; it holds the info of every camera currently
        /// opened by any instance and is matched by SN to refuse a second open of the same device.
        /// </summary>
        private static IList<IVPCameraInfo> _connectedCameras = new List<IVPCameraInfo>();
        private VideoCapture _videoCapture;
        /// <summary>
        /// Rebuilt by LoadResolution on each open as "WxH" strings, then passed to the Resolution
        /// feature.
        /// </summary>
        private List<string> _resolutionList = new List<string>();
        /// <summary>
        /// Set true on each open or disconnect and cleared by the first GrabImage, which uses it to
        /// apply the gamma step once per session.
        /// </summary>
        private bool _firstGrabbing = true;
        /// <summary>
        /// LoadCameraFeature replaces these starting values with the values read back from the
        /// device on each successful open.
        /// </summary>
        private string _resolution = "640X480";
        private double _exposure = -2; //曝光
        private double _gain = 10; //增益
        private double _gamma = 30; //伽马
        private int _brightness = 190; //亮度
        private double _width = 640; //图像宽度
        private double _height = 480; //图像高度
        private bool _isConnected = false;
        private bool _isGrabbing = false;
        /// <summary>
        /// Becomes true once a frame has been read on the current capture; the Resolution setter
        /// then reopens the capture before changing size.
        /// </summary>
        private bool _hasGrabbed = false;
        /// <summary>
        /// After an open this is the same object as CameraInfo, with Index corrected to the index
        /// found by enumeration; heartbeat checks and removal from the shared list use it.
        /// </summary>
        private UVCCameraInfo _currentCameraInfo = new UVCCameraInfo();
        /// <summary>
        /// Handoff slot between the grab thread, which writes it, and OnGrabImage, which takes it
        /// and sets it back to null; it is null after a failed read.
        /// </summary>
        private Bitmap _snapBitmap = null;
        private CameraTransformEnum _transform = CameraTransformEnum.None;
        /// <summary>
        /// One Mat reused for every read and zeroed after each pass, so a failed read cannot leave
        /// the previous image in it.
        /// </summary>
        private Mat _frame = new Mat();
        /// <summary>
        /// Refreshed whenever enumeration still shows the camera; the heartbeat compares it against
        /// HeartBeatTimeout.
        /// </summary>
        private DateTime _lastHealthTime = DateTime.MinValue;
        private Timer _timer;
        internal UVCSoftTrigger _softTrigger;
        public double Exposure
        {
            get
            {
                return _exposure;
            }

            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Set Exposure value={value}, isSupport={Features.Exposure.IsSupported}.");
                // Nothing is sent when the value equals the cached one or the feature is
                // unsupported, and the device must be open once the feature is marked supported.
                // Input is clamped first; with a range of -10..-1, a request of -20 writes -10.
                if (_exposure != value && Features.Exposure.IsSupported)
                {
                    double inputValue = value;
                    #region 范围处理
                    if (inputValue > Features.Exposure.MaxValue)
                        inputValue = Features.Exposure.MaxValue;
                    else if (inputValue < Features.Exposure.MinValue)
                        inputValue = Features.Exposure.MinValue;
                    #endregion
                    _videoCapture.Set(CaptureProperty.Exposure, inputValue);
                    // The cached value is what the device reports back, not the request, so later
                    // equality checks compare against the real device value.
                    _exposure = _videoCapture.Get(CaptureProperty.Exposure);
                    //触发下曝光值变化
                    if(Gamma == Features.Gamma.MaxValue)
                        _videoCapture.Set(CaptureProperty.Gamma, _gamma - 1);
                    else
                        _videoCapture.Set(CaptureProperty.Gamma, _gamma + 1);
                    // Gamma ends back at _gamma after the one-unit step above; stepping down when
                    // gamma sits at the feature maximum keeps the temporary value inside the
                    // range.
                    _videoCapture.Set(CaptureProperty.Gamma, _gamma);
                }
            }
        }

        public double Gain
        {
            get
            {
                return _gain;
            }

            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Set Gain value={value}, isSupport={Features.Gain.IsSupported}.");
                // Same pattern as Exposure: skip if unchanged or unsupported, clamp to the probed
                // range, write, then cache the read-back value.
                if (_gain != value && Features.Gain.IsSupported)
                {
                    double inputValue = value;
                    #region 范围处理
                    if (inputValue > Features.Gain.MaxValue)
                        inputValue = Features.Gain.MaxValue;
                    else if (inputValue < Features.Gain.MinValue)
                        inputValue = Features.Gain.MinValue;
                    #endregion
                    _videoCapture.Set(CaptureProperty.Gain, inputValue);
                    // Reading back keeps _gain equal to what the device accepted even if it rounds
                    // the clamped request.
                    _gain = _videoCapture.Get(CaptureProperty.Gain);
                }
            }
        }

        public double Gamma
        {
            get
            {
                return _gamma;
            }

            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Set Gamma value={value}, isSupport={Features.Gamma.IsSupported}.");
                // Skipped when unchanged or unsupported; otherwise clamped to the probed range and
                // cached from the device's read-back.
                if (_gamma != value && Features.Gamma.IsSupported)
                {
                    double inputValue = value;
                    #region 范围处理
                    if (inputValue > Features.Gamma.MaxValue)
                        inputValue = Features.Gamma.MaxValue;
                    else if (inputValue < Features.Gamma.MinValue)
                        inputValue = Features.Gamma.MinValue;
                    #endregion

                    _videoCapture.Set(CaptureProperty.Gamma, inputValue);
                    _gamma = _videoCapture.Get(CaptureProperty.Gamma);
                }
            }
        }

        public int Brightness
        {
            get
            {
                return _brightness;
            }

            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Set Brightness value={value}, isSupport={Features.Brightness.IsSupported}.");
                // The feature range is stored as double, so the bounds are cast to int when
                // clamping; the read-back is truncated to int as well.
                if (_brightness != value && Features.Brightness.IsSupported)
                {
                    int inputValue = value;
                    #region 范围处理

                    if (inputValue > Features.Brightness.MaxValue)
                        inputValue = (int)Features.Brightness.MaxValue;
                    else if (inputValue < Features.Brightness.MinValue)
                        inputValue = (int)Features.Brightness.MinValue;
                    #endregion
                    _videoCapture.Set(CaptureProperty.Brightness, inputValue);
                    _brightness = (int)_videoCapture.Get(CaptureProperty.Brightness);
                }
            }
        }

        public string Resolution
        {
            get
            {
                return _resolution;
            }

            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Set Resolution value={value}, isSupport={Features.Resolution.IsSupported}.");
                //获取宽高信息
                var splitdataArray = value.Split('X');
                // The string must have the form "WidthXHeight" with an uppercase X. Without it the
                // split yields one element and indexing [1] throws, and a non-numeric part makes
                // Convert.ToInt32 throw.
                double setwidth = Convert.ToInt32(splitdataArray[0]);
                double setheight = Convert.ToInt32(splitdataArray[1]);
                // Only a size different from the cached _width/_height reaches the device;
                // "640X480" with the defaults does nothing.
                if(setwidth != _width || setheight != _height)
                {
                    // Once a frame has been read, the capture is released and reopened on the same
                    // index before the new size is written, and the flag is cleared so this
                    // happens once until the next read.
                    if (_hasGrabbed)
                    {
                        _videoCapture.Release();
                        _videoCapture.Open(_currentCameraInfo.Index);
                        _hasGrabbed = false;
                    }
                    //开始设置
                    _videoCapture.Set(CaptureProperty.FrameWidth, setwidth);
                    _videoCapture.Set(CaptureProperty.FrameHeight, setheight);
                    // Width and height are taken from the device after the set, so they can differ
                    // from the request.
                    setwidth = _width = _videoCapture.Get(CaptureProperty.FrameWidth);
                    setheight = _height = _videoCapture.Get(CaptureProperty.FrameHeight);
                    // Built from the read-back doubles; for 1280 and 720 the result is "1280X720",
                    // in the same form the setter parses.
                    _resolution = setwidth.ToString() + "X" + setheight.ToString();
                }
            }
        }

        /// <summary>
        /// The grab thread reads this on every pass, so a change applies from the next frame.
        /// </summary>
        public CameraTransformEnum Transform
        {
            get
            {
                return _transform;
            }

            set
            {
                _transform = value;
            }
        }

        /// <summary>
        /// Both properties report the same flag, which only a completed Connect or Open sets.
        /// </summary>
        public bool IsOpen { get { return _isConnected; } }
        public bool IsConnected { get { return _isConnected; } }

        /// <summary>
        /// Only StartGrabbing and StopGrabbing change this flag; the grab thread does not read it.
        /// </summary>
        public bool IsGrabbing {get { return _isGrabbing; } }

        /// <summary>
        /// Filled by LoadCameraFeature; setters use its IsSupported, MinValue and MaxValue values
        /// for gating and clamping.
        /// </summary>
        public CameraFeatures Features { get; }
        public IVPCameraInfo CameraInfo { get; set; }
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;
        /// <summary>
        /// This device exposes no IO lines, so the dictionary is null rather than empty.
        /// </summary>
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos { get { return null; } }
        public string Format { get; set; }
        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; }
        public double LineDebouncerTime { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int AutoAOIOffsetX { get; set; }
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }

        #region ICameraDevice
        public CameraExposureAutoEnum AutoExposureType { get; set; }
        public CameraTriggerSourceEnum TriggerSource { get; set; }
        public CameraTriggerActivationEnum TriggerActivation { get; set; }
        public CameraTiggerSelectorEnum TriggerSelector { get; set; }
        public CameraTriggerModeEnum TriggerMode { get; set; }
        public int HardImageNum { get; set; }
        public double TriggerDelay { get; set; }
        public bool IsStroboscopicPhoto { get; set; }
        public string StroboscopicOutput { get; set; }
        public double AcquisitionFrequency { get; set; }
        public CameraAcquisitionModeEnum AcquisitionMode { get; set; }
        /// <summary>
        /// Fixed value; the device does not report a scan type.
        /// </summary>
        public CameraScanTypeEnum ScanType { get { return CameraScanTypeEnum.EVEN; } }
        public string LineSelector { get; set; }
        public string LineMode { get; set; }
        public string LineSource { get; set; }
        /// <summary>
        /// Exposes the UVCSoftTrigger made in the constructor under the manager interface.
        /// </summary>
        public IVpCameraSoftTriggerManager SoftTriggerManager { get => _softTrigger; }
        #endregion
        public event EventHandler ConnectionLost;


        /// <summary>
        /// The first event signals that a frame pass has finished, and the second wakes the grab
        /// thread; both start unsignaled.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        protected ManualResetEvent _snapImageTrigWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Volatile so that the grab thread sees Destroy's write after it wakes from the trigger
        /// event.
        /// </summary>
        private volatile bool _isDestroyed;
        /// <summary>
        /// Incremented by each GrabImage call; the grab thread compares it before and after a read
        /// so that only the newest request is signaled.
        /// </summary>
        private int _grabRequest;

        /// <summary>
        /// Win32 block copy used by CopyBitmap when source and pool strides match.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        public UVCCameraDevice(CameraFeatures features, UVCCameraInfo info)
        {
            Features = features;
            CameraInfo = info;
            // The pool is used unless the setting is present and different from "1"; the default
            // argument "1" makes pooling the default.
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
            _softTrigger = new UVCSoftTrigger();
            // Created dormant with infinite due time and period; Connect and Open start it at
            // HeartBeatInterval.
            _timer = new Timer(OnTimerCallBack, null, Timeout.Infinite, Timeout.Infinite);

            Logger.ForceWriteLine("Create Thread [UVCCameraDevice] {0}, {1}  >>>> started", "ImageGrabFunc", "UVCCameraDevice");
            // One grab thread per instance, started at construction and kept waiting on the
            // trigger event until a request or Destroy.
            var t = new Thread(ImageGrabFunc);
            Logger.ForceWriteLine("Create Thread [UVCCameraDevice] {0}, {1}  >>>> done", "ImageGrabFunc", "UVCCameraDevice");
            // The loop runs until Destroy and does not keep the process alive.
            t.IsBackground = true;
            t.Start();
        }

        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            // Replaces CameraInfo with a cast; an info that is not a UVCCameraInfo leaves
            // CameraInfo null. _currentCameraInfo keeps the old object until the next open.
            CameraInfo = info as UVCCameraInfo;
        }

        private void OnTimerCallBack(object state)
        {
            // Compares against the time of the last successful check. If, for example, the timeout
            // is 3000 ms and the camera has been absent since 3200 ms ago, this branch runs;
            // otherwise another enumeration is done.
            if((DateTime.Now - _lastHealthTime).TotalMilliseconds > UVCCameraHelper.HeartBeatTimeout)
            {
                // The timer is stopped before disconnecting so that no further callback raises
                // ConnectionLost a second time for the same loss.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                DisConnect();
                OnConnectionLost();
            }
            else
            {
                CheckCameraLinkState();
            }
        }

        private void CheckCameraLinkState()
        {
            //判断断连接
            var camera = UVCCameraHelper.GetCameraInfos();
            // Both SN and Index must match, so a camera that reappears under another index does
            // not refresh the heartbeat and will time out.
            if(camera.Any(item => item.SN == _currentCameraInfo.SN && item.Index == _currentCameraInfo.Index))
            {
                _lastHealthTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Releases the capture and the shared-list entry; the Features values and _firstGrabbing
        /// are left as they were.
        /// </summary>
        public void Close()
        {
            _videoCapture?.Dispose();
            _videoCapture = null;
            _isConnected = false;
            RemoveCameraInfo();
        }

        public void Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Connect camera SN={CameraInfo.SN}, Index={CameraInfo.Index} start.");
            // A second call on an open device is a no-op and does not re-probe the features.
            if (IsConnected) return;
            // The device is looked up by serial number, because the enumeration index can change
            // between sessions.
            var actualCamera = UVCCameraHelper.GetCameraInfos().FirstOrDefault(item => item.SN == CameraInfo.SN);
            //判断相机是否存在
            if (actualCamera != null)
            {
                // Another instance already holds this serial number in the static list, so this
                // one stays closed.
                if (_connectedCameras.Any(item => item.SN == CameraInfo.SN))
                {
                    _videoCapture = null;
                    _isConnected = false;
                    RunningLog.WriteWarning(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={actualCamera.Index} is being occupied..");
                    return;
                }
                // _currentCameraInfo is the caller's own info object, so correcting Index here
                // also changes CameraInfo.Index.
                _currentCameraInfo = CameraInfo as UVCCameraInfo;
                if (actualCamera.Index != CameraInfo.Index)
                    _currentCameraInfo.Index = actualCamera.Index;
            }
            else
            {
                _videoCapture = null;
                _isConnected = false;
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700018", $"Sn={CameraInfo.SN}, Index={CameraInfo.Index}  not found.");
                return;
            }

            // A fresh VideoCapture is made only when none exists; an unopened one is discarded
            // below and left null.
            if (_videoCapture == null)
            {
                _videoCapture = new VideoCapture(_currentCameraInfo.Index);
            }
            if (_videoCapture == null || !_videoCapture.IsOpened())
            {
                _videoCapture = null;
                _isConnected = false;
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700018",
                    $"Sn={CameraInfo.SN}, Index={CameraInfo.Index}， actualIndex= {_currentCameraInfo.Index} connect failed.");
                return;
            }
            // Probing runs before _isConnected is set, so nothing else treats the device as open
            // while trial values are being written.
            LoadCameraFeature();
            _isConnected = true;

            // Registered only after a successful open, so failures never block a later attempt on
            // the same SN.
            _connectedCameras.Add(_currentCameraInfo);
            _firstGrabbing = true;
            //开始心跳
            _timer.Change(UVCCameraHelper.HeartBeatInterval, UVCCameraHelper.HeartBeatInterval);
            // Starting the health clock now gives the first heartbeat a full timeout window.
            _lastHealthTime = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Connect camera SN={CameraInfo.SN}, Index={CameraInfo.Index} done.");
        }

        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"DisConnect camera SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
            // Stops the heartbeat first so the callback cannot act on the capture while it is
            // being disposed.
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            _videoCapture?.Dispose();
            _videoCapture = null;
            _isConnected = false;
            RemoveCameraInfo();
            // Makes the next first grab after a reconnect apply the gamma step again.
            _firstGrabbing = true;
        }

        /// <summary>
        /// Removes at most one entry, matched by the SN of the last opened camera.
        /// </summary>
        private void RemoveCameraInfo()
        {
            var cameraInfo = _connectedCameras.FirstOrDefault(item => item.SN == _currentCameraInfo.SN);
            if (cameraInfo != null)
                _connectedCameras.Remove(cameraInfo);
        }

        /// <summary>
        /// Unlike Close and DisConnect, this does not remove the camera from the shared list. It
        /// ends the grab thread and releases the heartbeat timer.
        /// </summary>
        public void Destroy()
        {
            _videoCapture?.Dispose();
            _videoCapture = null;
            _isConnected = false;
            _isDestroyed = true;
            _snapImageTrigWaitEvent.Set();
            _timer?.Dispose();
        }

        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Follows the same steps as Connect: find by SN, refuse if already in the shared list,
        /// open by index, probe the features, register, start the heartbeat.
        /// </summary>
        public void Open()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Open camera SN={CameraInfo.SN}, Index={CameraInfo.Index} start.");
            if (IsConnected) return;
            var actualCamera = UVCCameraHelper.GetCameraInfos().FirstOrDefault(item => item.SN == CameraInfo.SN);
            //判断相机是否存在
            if (actualCamera != null)
            {
                if (_connectedCameras.Any(item => item.SN == CameraInfo.SN))
                {
                    _videoCapture = null;
                    _isConnected = false;
                    RunningLog.WriteWarning(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={actualCamera.Index} is being occupied..");
                    return;
                }
                _currentCameraInfo = CameraInfo as UVCCameraInfo;
                if(actualCamera.Index != CameraInfo.Index)
                    _currentCameraInfo.Index = actualCamera.Index;
            }
            else
            {
                _videoCapture = null;
                _isConnected = false;
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700018", $"Sn={CameraInfo.SN}, Index={CameraInfo.Index}  not found.");
                return;
            }

            if (_videoCapture == null)
            {
                _videoCapture = new VideoCapture(_currentCameraInfo.Index);
            }
            if (_videoCapture == null || !_videoCapture.IsOpened())
            {
                _videoCapture = null;
                _isConnected = false;
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700018", 
                    $"Sn={CameraInfo.SN}, Index={CameraInfo.Index}， actualIndex= {_currentCameraInfo.Index} connect failed.");
                return;
            }
            LoadCameraFeature();
            _isConnected = true;
            _connectedCameras.Add(_currentCameraInfo);
            _firstGrabbing = true;
            //开始心跳
            _timer.Change(UVCCameraHelper.HeartBeatInterval, UVCCameraHelper.HeartBeatInterval);
            _lastHealthTime = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"Open camera SN={CameraInfo.SN}, Index={CameraInfo.Index} done.");

        }

        /// <summary>
        /// Order matters: resolution first, then exposure, then one frame read, then gain, gamma
        /// and brightness; each Load writes the found range into its feature and the device's
        /// current value into the cached field.
        /// </summary>
        private void LoadCameraFeature()
        {
            var feature = Features;
            // Hardware trigger count and cropping are marked unsupported, and the trigger count
            // range is still set to 1..255.
            feature.HardTriggerNum.IsSupported = false;
            feature.HardTriggerNum.MinValue = 1;
            feature.HardTriggerNum.MaxValue = 255;
            feature.Crop.IsSupported = false;
            //关闭自动曝光,都关闭下
            _videoCapture.Set(CaptureProperty.AutoExposure, 0);
            _videoCapture.Set(CaptureProperty.AutoFocus, 0);
            //先加载分辨率，因为下面是基于分辨率来获取其他属性的范围
            LoadResolution(feature.Resolution, out _resolution);
            // Exposure is probed before the first frame read, while the other three ranges are
            // probed after it.
            LoadExposure(feature.Exposure, out _exposure);
            // Reads and then blanks one frame and marks the capture as having grabbed, so a later
            // Resolution change goes through the reopen path.
            _videoCapture.Read(_frame);
            _frame.SetTo(Scalar.All(0));
            _hasGrabbed = true;
            LoadGain(feature.Gain, out _gain);
            LoadGamma(feature.Gamma, out _gamma);
            LoadBrightness(feature.Brightness, out _brightness);
        }

        /// <summary>
        /// Finds the resolutions the device accepts by writing sizes and reading back the size it
        /// actually chose. A read-back of -1 means the property is unavailable and the feature is
        /// cleared.
        /// </summary>
        private void LoadResolution(CameraEnumFeature feature , out string value)
        {
            value = "";
            _resolutionList.Clear();
            int originalWidth = (int)_videoCapture.Get(CaptureProperty.FrameWidth);
            int originalHeigth = (int)_videoCapture.Get(CaptureProperty.FrameHeight);
            if(originalWidth == -1 || originalHeigth == -1)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} Resolution is not enabled.");
                feature.IsSupported = false;
                feature.Clear();
                return;
            }
            //预设一个小范围值
            _videoCapture.Set(CaptureProperty.FrameWidth, 1);
            // Requesting 1x1 and then 10000x10000 makes the device report its smallest and largest
            // accepted sizes, which bound the sweep below.
            _videoCapture.Set(CaptureProperty.FrameHeight, 1);
            int fwmin = (int)_videoCapture.Get(CaptureProperty.FrameWidth);
            int fhmin = (int)_videoCapture.Get(CaptureProperty.FrameHeight);

            _videoCapture.Set(CaptureProperty.FrameWidth, 10000);
            _videoCapture.Set(CaptureProperty.FrameHeight, 10000);
            int fwmax = (int)_videoCapture.Get(CaptureProperty.FrameWidth);
            int fhmax = (int)_videoCapture.Get(CaptureProperty.FrameHeight);
            HashSet<(int Width, int Height)> resolutionSet = new HashSet<(int, int)>();
            // Sizes are tried every 40 pixels. With bounds 160..1920 by 120..1080 that is 45
            // widths and 25 heights, so up to 1125 height writes.
            int step = 40;
            int outerLoopStart = fwmin;
            int innerloopStart = fhmin;
            int outerloopMax = fwmax;
            int innerLoopMax = fhmax;
            int preValueOut = fwmin;
            int preValueInner = fhmin;

            //只有嵌套循环满足，才会设置
            for (int widthIndex = outerLoopStart; widthIndex <= outerloopMax;)
            {
                _videoCapture.Set(CaptureProperty.FrameWidth, widthIndex);
                int trueWidth = (int)_videoCapture.Get(CaptureProperty.FrameWidth);
                // A width is kept if the device took it exactly or snapped to a larger size than
                // for the previous step; a repeated snap to the same width skips its height sweep.
                if(trueWidth == widthIndex || trueWidth > preValueOut)
                {                    
                    for (int heigthIndex = innerloopStart; heigthIndex <= innerLoopMax;)
                    {
                        _videoCapture.Set(CaptureProperty.FrameHeight, heigthIndex);
                        // Width is read again after each height write because the device can
                        // change both dimensions together when choosing a mode.
                        trueWidth = (int)_videoCapture.Get(CaptureProperty.FrameWidth);
                        int trueHeigth = (int)_videoCapture.Get(CaptureProperty.FrameHeight);
                        // Same acceptance rule for heights; the set drops the duplicates that
                        // appear when several requests land on one mode.
                        if (trueHeigth == heigthIndex || trueHeigth > preValueInner)
                        {
                            resolutionSet.Add((trueWidth, trueHeigth));
                        }
                        // The previous height is tracked within one width sweep only.
                        preValueInner = trueHeigth;
                        heigthIndex += step;
                    }
                    //设置外循环前值
                    preValueOut = trueWidth;
                    // The previous height is reset to the sweep start so that each width begins
                    // its height sweep fresh.
                    preValueInner = innerloopStart;
                }
                widthIndex += step;
            }
            // The list is filled in the set's enumeration order, and the range log uses its first
            // and last entries.
            foreach (var item in resolutionSet)
            {
                int width = item.Width;
                int height = item.Height;
                _resolutionList.Add(string.Format("{0}X{1}", width, height));
            }
            if (InstanceLogBase.IsInfoEnable && _resolutionList.Count > 0)
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} " +
                              $"ResolutionRange({_resolutionList[0]} - {_resolutionList[_resolutionList.Count - 1]} ).");
            //恢复
            _videoCapture.Set(CaptureProperty.FrameWidth, originalWidth);
            // The size found at entry is written back, and the cached width, height and returned
            // string use it rather than the last probed size.
            _videoCapture.Set(CaptureProperty.FrameHeight, originalHeigth);
            _width = originalWidth;
            _height = originalHeigth;

            value = string.Format("{0}X{1}", originalWidth, originalHeigth); ;
            feature.IsSupported = true;
            // The feature is updated only on this path; the unsupported path above clears it.
            feature.Update(_resolutionList);
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"LoadResolution value={value} done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
        }

        /// <summary>
        /// Finds the exposure range by writing the helper's min and max and reading back. If both
        /// reads equal the starting value, a slower search follows before the start value is
        /// restored.
        /// </summary>
        private void LoadExposure(CameraRangeFeature feature, out double value)
        {
            //定位曝光
            value = 0;
            double origianlValue = _videoCapture.Get(CaptureProperty.Exposure);
            _videoCapture.Set(CaptureProperty.Exposure, UVCCameraHelper.UVCExposureMin);
            double minValue = _videoCapture.Get(CaptureProperty.Exposure);
            _videoCapture.Set(CaptureProperty.Exposure, UVCCameraHelper.UVCExposureMax);
            double maxValue = _videoCapture.Get(CaptureProperty.Exposure);
            // Both probes reading back the unchanged start value means the device ignored the
            // extremes, so a unit-step search is used instead.
            if (minValue == origianlValue && maxValue == origianlValue)
            {
                minValue = UVCCameraHelper.UVCExposureMin;
                maxValue = UVCCameraHelper.UVCExposureMax;
                // Walks up from the helper minimum; the first value that reads back differently
                // from the start value becomes the minimum.
                for (double i = minValue; i < maxValue; i++)
                {
                    _videoCapture.Set(CaptureProperty.Exposure, i);
                    minValue = _videoCapture.Get(CaptureProperty.Exposure);
                    if (minValue != origianlValue)
                        break;
                }
                // Walks down from the helper maximum until the read-back differs from the minimum
                // just found.
                for(double i = maxValue; i > minValue; i--)
                {
                    _videoCapture.Set(CaptureProperty.Exposure, i);
                    maxValue = _videoCapture.Get(CaptureProperty.Exposure);
                    if (maxValue != minValue)
                        break;
                }
                // One extra step beyond each bound is tried, with truncation to int; if the device
                // accepts min-1 exactly, say 1 when the min was 2, the range widens to 1.
                int setExpo = (int)(minValue - 1);
                _videoCapture.Set(CaptureProperty.Exposure, setExpo);
                if((int)_videoCapture.Get(CaptureProperty.Exposure) == setExpo)
                    minValue = setExpo;
                setExpo = (int)(maxValue + 1);
                _videoCapture.Set(CaptureProperty.Exposure, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Exposure) == setExpo)
                    maxValue = setExpo;

                // The start value is clamped into the found range so that the restore writes a
                // value the device accepts.
                if (origianlValue < minValue)
                    origianlValue = minValue;
                if (origianlValue > maxValue)
                    origianlValue = maxValue;

            }
            // Exposure is judged unavailable only when the start value and both bounds all read
            // -1; the field keeps 0 and nothing is restored.
            if (origianlValue == -1 && minValue == -1 && maxValue == -1)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} Exposure is not enabled.");
                feature.IsSupported = false;
                return;
            }
                
            if (InstanceLogBase.IsInfoEnable)
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} " +
                              $"ExposureRange({minValue} - {maxValue} ).");
            //恢复
            _videoCapture.Set(CaptureProperty.Exposure, origianlValue);
            // The returned value is the possibly clamped start value that was just written back.
            value = origianlValue;
            feature.IsSupported = true;
            feature.MinValue = minValue;
            feature.MaxValue = maxValue;
            // Steps of 1 match the unit-step search used above.
            feature.Increment = 1;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"LoadExposure value={value} done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
        }

        /// <summary>
        /// Same probe as exposure, but a start value of -1 marks the property unavailable before
        /// any trial writes.
        /// </summary>
        private void LoadGamma(CameraRangeFeature feature, out double value)
        {
            //定位伽马
            value = 0;
            double origianlValue = _videoCapture.Get(CaptureProperty.Gamma);
            // The early return leaves value at 0 and writes nothing to the device.
            if (origianlValue == -1)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} Gamma is not enabled.");
                feature.IsSupported = false;
                return;
            }
            _videoCapture.Set(CaptureProperty.Gamma, UVCCameraHelper.UVCGammaMin);
            double minValue = _videoCapture.Get(CaptureProperty.Gamma);
            _videoCapture.Set(CaptureProperty.Gamma, UVCCameraHelper.UVCGammaMax);
            double maxValue = _videoCapture.Get(CaptureProperty.Gamma);
            if (minValue == origianlValue && maxValue == origianlValue)
            {
                minValue = UVCCameraHelper.UVCGammaMin;
                maxValue = UVCCameraHelper.UVCGammaMax;
                for (double i = minValue; i < maxValue; i++)
                {
                    _videoCapture.Set(CaptureProperty.Gamma, i);
                    minValue = _videoCapture.Get(CaptureProperty.Gamma);
                    if (minValue != origianlValue)
                        break;
                }
                for (double i = maxValue; i > minValue; i--)
                {
                    _videoCapture.Set(CaptureProperty.Gamma, i);
                    maxValue = _videoCapture.Get(CaptureProperty.Gamma);
                    if (maxValue != minValue)
                        break;
                }
                int setExpo = (int)(minValue - 1);
                _videoCapture.Set(CaptureProperty.Gamma, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Gamma) == setExpo)
                    minValue = setExpo;
                setExpo = (int)(maxValue + 1);
                _videoCapture.Set(CaptureProperty.Gamma, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Gamma) == setExpo)
                    maxValue = setExpo;

                if (origianlValue < minValue)
                    origianlValue = minValue;
                if (origianlValue > maxValue)
                    origianlValue = maxValue;

            }
            
            if (InstanceLogBase.IsInfoEnable)
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} " +
                              $"GammaRange({minValue} - {maxValue} ).");
            //恢复
            _videoCapture.Set(CaptureProperty.Gamma, origianlValue);
            value = origianlValue;
            feature.IsSupported = true;
            feature.MinValue = minValue;
            feature.MaxValue = maxValue;
            feature.Increment = 1;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"LoadGamma value={value} done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
        }

        /// <summary>
        /// Same probe and search as gamma, applied to gain; a start value of -1 marks it
        /// unavailable before any writes.
        /// </summary>
        private void LoadGain(CameraRangeFeature feature, out double value)
        {
            //定位增益
            value = 0;
            double origianlValue = _videoCapture.Get(CaptureProperty.Gain);
            if (origianlValue == -1)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} Gain is not enabled.");
                feature.IsSupported = false;
                return;
            }
            _videoCapture.Set(CaptureProperty.Gain, UVCCameraHelper.UVCGainMin);
            double minValue = _videoCapture.Get(CaptureProperty.Gain);
            _videoCapture.Set(CaptureProperty.Gain, UVCCameraHelper.UVCGainMax);
            double maxValue = _videoCapture.Get(CaptureProperty.Gain);
            if (minValue == origianlValue && maxValue == origianlValue)
            {
                minValue = UVCCameraHelper.UVCGainMin;
                maxValue = UVCCameraHelper.UVCGainMax;
                for (double i = minValue; i < maxValue; i++)
                {
                    _videoCapture.Set(CaptureProperty.Gain, i);
                    minValue = _videoCapture.Get(CaptureProperty.Gain);
                    if (minValue != origianlValue)
                        break;
                }
                for (double i = maxValue; i > minValue; i--)
                {
                    _videoCapture.Set(CaptureProperty.Gain, i);
                    maxValue = _videoCapture.Get(CaptureProperty.Gain);
                    if (maxValue != minValue)
                        break;
                }
                int setExpo = (int)(minValue - 1);
                _videoCapture.Set(CaptureProperty.Gain, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Gain) == setExpo)
                    minValue = setExpo;
                setExpo = (int)(maxValue + 1);
                _videoCapture.Set(CaptureProperty.Gain, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Gain) == setExpo)
                    maxValue = setExpo;

                if (origianlValue < minValue)
                    origianlValue = minValue;
                if (origianlValue > maxValue)
                    origianlValue = maxValue;

            }
            
            if (InstanceLogBase.IsInfoEnable)
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} " +
                              $"ExposureRange({minValue} - {maxValue} ).");
            //恢复
            _videoCapture.Set(CaptureProperty.Gain, origianlValue);
            value = origianlValue;
            feature.IsSupported = true;
            feature.MinValue = minValue;
            feature.MaxValue = maxValue;
            feature.Increment = 1;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"LoadGain value={value} done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
        }

        /// <summary>
        /// Same probe and search as gamma, applied to brightness, and the restored start value is
        /// returned truncated to int.
        /// </summary>
        private void LoadBrightness(CameraRangeFeature feature, out int value)
        {
            value = 0;
            // Marked unsupported up front, so the early return below leaves the feature off
            // without further assignments.
            feature.IsSupported = false;
            //定位亮度
            double origianlValue = _videoCapture.Get(CaptureProperty.Brightness);
            if (origianlValue == -1)
            {
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} Brightness is not enabled.");
                return;
            }
            _videoCapture.Set(CaptureProperty.Brightness, UVCCameraHelper.UVCBrightnessMin);
            double minValue = _videoCapture.Get(CaptureProperty.Brightness);
            _videoCapture.Set(CaptureProperty.Brightness, UVCCameraHelper.UVCBrightnessMax);
            double maxValue = _videoCapture.Get(CaptureProperty.Brightness);
            if (minValue == origianlValue && maxValue == origianlValue)
            {
                minValue = UVCCameraHelper.UVCBrightnessMin;
                maxValue = UVCCameraHelper.UVCBrightnessMax;
                for (double i = minValue; i < maxValue; i++)
                {
                    _videoCapture.Set(CaptureProperty.Brightness, i);
                    minValue = _videoCapture.Get(CaptureProperty.Brightness);
                    if (minValue != origianlValue)
                        break;
                }
                for (double i = maxValue; i > minValue; i--)
                {
                    _videoCapture.Set(CaptureProperty.Brightness, i);
                    maxValue = _videoCapture.Get(CaptureProperty.Brightness);
                    if (maxValue != minValue)
                        break;
                }
                int setExpo = (int)(minValue - 1);
                _videoCapture.Set(CaptureProperty.Brightness, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Brightness) == setExpo)
                    minValue = setExpo;
                setExpo = (int)(maxValue + 1);
                _videoCapture.Set(CaptureProperty.Brightness, setExpo);
                if ((int)_videoCapture.Get(CaptureProperty.Brightness) == setExpo)
                    maxValue++;
                if (origianlValue < minValue)
                    origianlValue = minValue;
                if (origianlValue > maxValue)
                    origianlValue = maxValue;                

            }
            
            if (InstanceLogBase.IsInfoEnable)
                RunningLog.WriteInfo(VPModule.COMMON, "UVC Camera", $"Sn={CameraInfo.SN}, Index={_currentCameraInfo.Index} " +
                              $"BrightnessRange({minValue} - {maxValue} ).");
            //恢复
            _videoCapture.Set(CaptureProperty.Brightness, origianlValue);
            value = (int)origianlValue;
            feature.IsSupported = true;
            feature.MinValue = minValue;
            feature.MaxValue = maxValue;
            feature.Increment = 1;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"LoadBrightness value={value} done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
        }

        /// <summary>
        /// Blocks the caller for up to timeout milliseconds while the grab thread reads one frame.
        /// </summary>
        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        private IImageData OnGrabImage(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"OnGrabImage start, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
            // Set even when the grab fails, so a later Resolution change reopens the capture.
            _hasGrabbed = true;
            // The same one-step gamma nudge used in the Exposure setter is applied before the
            // first read of a session. Without a capture (not connected) the grab below fails and
            // returns the error image.
            if (_firstGrabbing && _videoCapture != null)
            {
                if (Gamma == Features.Gamma.MaxValue)
                    _videoCapture.Set(CaptureProperty.Gamma, _gamma - 1);
                else
                    _videoCapture.Set(CaptureProperty.Gamma, _gamma + 1);
                _videoCapture.Set(CaptureProperty.Gamma, _gamma);
                _firstGrabbing = false;
            }
            //开始取图
            Interlocked.Increment(ref _grabRequest);
            // The done event is reset before the trigger is set, so a signal left from an earlier
            // pass cannot release this wait early.
            _snapImageWaitEvent.Reset();
            _snapImageTrigWaitEvent.Set();
            // On timeout no frame is taken and an error image is returned, and the grab thread's
            // later result stays in _snapBitmap.
            if (!_snapImageWaitEvent.WaitOne(timeout))
            {
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700012", $"{CameraInfo.SN} Failed due to timeout {timeout}ms");
                return new ImageDataImpl("SnapImageTimeOut");
            }
            // Takes the published bitmap and clears the slot, so each frame is returned by at most
            // one GrabImage call.
            Bitmap bmp = _snapBitmap;
            _snapBitmap = null;

            if (bmp == null)
            {
                RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700012", CameraInfo.SN + " Failed.");
                return new ImageDataImpl("SnapImageFailed");
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"OnGrabImage done, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
            // The returned image wraps the same Bitmap that the grab thread already passed to
            // ImageArrived.
            return BitmapToImageData(bmp);
        }

        /// <summary>
        /// Sleeps until a trigger, reads exactly one frame, publishes it and raises ImageArrived.
        /// The finally block sets the done event for the latest request, so a caller waiting in
        /// OnGrabImage is released even after a read failure or an exception.
        /// </summary>
        private void ImageGrabFunc()
        {
            while (true)
            {
                _snapImageTrigWaitEvent.WaitOne();
                if (_isDestroyed)
                {
                    break;
                }
                // The trigger is reset before the read, so that a request made during the read
                // starts another one.
                _snapImageTrigWaitEvent.Reset();
                // The request count is captured before the read, so requests made during the read
                // can be told apart in finally.
                int request = Volatile.Read(ref _grabRequest);
                DateTime t1 = DateTime.Now;
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"ImageGrabFunc trigger, SN={CameraInfo.SN}, Index={CameraInfo.Index}.");
                try
                {
                    // With no capture, such as after DisConnect, this throws and the catch logs
                    // it; finally still releases the waiter.
                    bool isRead = _videoCapture.Read(_frame);
                    if (isRead && !_frame.Empty())
                    {
                        Bitmap bmp = OpenCvSharp.Extensions.BitmapConverter.ToBitmap(_frame);
                        if (bmp != null)
                        {
                            bool transformed = false;
                            Bitmap transformBmp = null;
                            // A transform other than None is tried first; a null result means the
                            // pixel format was not handled.
                            if (_transform != CameraTransformEnum.None)
                            {
                                transformBmp = DoTransform(bmp);
                                if (transformBmp != null)
                                {
                                    transformed = true;
                                }
                            }
                            // Without a transform result, the frame is either copied into a pool
                            // bitmap, which disposes the converter's bitmap and nulls bmp, or
                            // published as is.
                            if (!transformed)
                            {
                                if (_useMemoryPool)
                                {
                                    CopyBitmap(ref bmp, ref transformBmp);
                                }
                                else
                                {
                                    transformBmp = bmp;
                                }
                            }
                            // Published before ImageArrived is raised, so the waiting GrabImage
                            // and the event handlers see the same Bitmap.
                            _snapBitmap = transformBmp;
                            IImageData imageData = BitmapToImageData(transformBmp);
                            OnImageArrived(imageData);
                        }
                        else
                        {
                            // The slot is cleared on every failure so that a waiter gets the
                            // failed image rather than an older frame.
                            _snapBitmap = null;
                            RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700034", "Sn=" + CameraInfo.SN + " ImageGrabFunc ImageToBitmap Is Null");
                        }
                    }
                    else
                    {
                        _snapBitmap = null;
                        RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700034", $"Sn={CameraInfo.SN} ImageGrabFunc Read failed, state={isRead}");
                        //判断断连接
                        var camera = UVCCameraHelper.GetCameraInfos();
                        // A failed read only counts as a lost connection when enumeration no
                        // longer lists this SN; otherwise it is logged and the loop waits for the
                        // next trigger.
                        if (!camera.Any(item => item.SN == CameraInfo.SN))
                        {
                            _videoCapture.IsOpened();
                            OnConnectionLost();
                        }
                    }
                }
                catch (Exception err)
                {
                    RunningLog.WriteError(VPModule.COMMON, "Camera", "UVC", "0x00700034", "ReadWithTimeout with exception " + err.Message);
                }
                finally
                {
                    // Only the read started for the latest request sets done.
                    if (request == Volatile.Read(ref _grabRequest))
                    {
                        _snapImageWaitEvent.Set();
                    }
                    // Zeroed after every pass, including failures, so the shared Mat holds no
                    // leftover frame.
                    _frame.SetTo(Scalar.All(0));
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        DateTime t2 = DateTime.Now;
                        RunningLog.WriteDebug(VPModule.COMMON, "UVC", $"ImageGrabFunc done, SN={CameraInfo.SN}, Index={CameraInfo.Index}, timeused={(t2 - t1).TotalMilliseconds}ms..");
                    }
                }
            }
        }


        private IImageData RetrieveImage(int timeout)
        {
            return new ImageDataImpl("SnapImageFailed");
        }

        /// <summary>
        /// Only sets the flag when open, connected and not already grabbing; frames are still read
        /// only on GrabImage requests.
        /// </summary>
        public void StartGrabbing() 
        {
            if (IsGrabbing) return;
            if (!IsOpen) return;
            if (!IsConnected) return;
            //开始抓图
            _isGrabbing = true;
        }

        /// <summary>
        /// Clears the flag unconditionally; nothing else stops on this call.
        /// </summary>
        public void StopGrabbing()
        {
            _isGrabbing = false;
        }

        #region Private Method
        /// <summary>
        /// Every image is labelled BGR with the bitmap's own size, including 8-bit sources.
        /// </summary>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.BGR, true);
        }

        /// <summary>
        /// Handlers run on the grab thread, so a slow handler delays the done signal to GrabImage.
        /// </summary>
        protected virtual void OnImageArrived(IImageData image)
        {
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// Rotates or flips into a new bitmap through DALRENOHelper. For 90-degree rotations width
        /// and height are swapped, so a 640x480 source gives a 480x640 result. Only 8-bit indexed
        /// and 24-bit RGB are handled; other formats return null and the source is left intact.
        /// </summary>
        private unsafe Bitmap DoTransform(Bitmap source)
        {
            double t1 = CpuClock.Current;
            Bitmap transformedBitmap = null;
            // Only the two 90-degree rotations swap the output size; other transforms keep the
            // source dimensions.
            bool isRotate = _transform == CameraTransformEnum.Right90 || _transform == CameraTransformEnum.Left90;
            int bytePerPixel = 1;
            if (source.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // The pooled bitmap is rented with the output size already swapped for rotations.
                if (_useMemoryPool)
                    transformedBitmap = (isRotate ? BitmapPool.Rent(source.Height, source.Width, DALMELIO.Core.PixelFormat.Gray8).Control :
                                                                                BitmapPool.Rent(source.Width, source.Height, DALMELIO.Core.PixelFormat.Gray8).Control) as Bitmap;
                else
                {
                    transformedBitmap = isRotate ? new Bitmap(source.Height, source.Width, source.PixelFormat) :
                                                                    new Bitmap(source.Width, source.Height, source.PixelFormat);
                    // A new 8-bit indexed Bitmap does not carry a gray ramp; entries 0..255 are
                    // set to equal R, G and B, and the palette is assigned back because the
                    // Palette getter returns a copy.
                    var palette = transformedBitmap.Palette;
                    for (int i = 0; i < 256; i++)
                        palette.Entries[i] = Color.FromArgb(i, i, i);
                    transformedBitmap.Palette = palette;
                }
            }
            else if (source.PixelFormat == PixelFormat.Format24bppRgb)
            {
                if (_useMemoryPool)
                    transformedBitmap = (isRotate ? BitmapPool.Rent(source.Height, source.Width, DALMELIO.Core.PixelFormat.BGR).Control :
                                                                                BitmapPool.Rent(source.Width, source.Height, DALMELIO.Core.PixelFormat.BGR).Control) as Bitmap;
                else
                    transformedBitmap = isRotate ? new Bitmap(source.Height, source.Width, source.PixelFormat) :
                                                                    new Bitmap(source.Width, source.Height, source.PixelFormat);
                bytePerPixel = 3;
            }
            else
            {
                // An unhandled format returns before any lock, so the caller still owns an intact
                // source.
                return null;
            }
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                                                                        ImageLockMode.ReadWrite, source.PixelFormat);

            BitmapData changedData = transformedBitmap.LockBits(new Rectangle(0, 0, transformedBitmap.Width, transformedBitmap.Height),
                                                               ImageLockMode.ReadWrite, transformedBitmap.PixelFormat);
            // The rotation type is the transform's numeric value minus one, so both enums must
            // keep that one-place offset; this method is not called for None.
            var dtc = (WelmeFen.BasicFunctions.DalreNo_Enum_RotationType)_transform - 1;
            byte* srcPtr = (byte*)sourceData.Scan0.ToPointer();
            byte* dstPtr = (byte*)changedData.Scan0.ToPointer();
            // The helper reads the source with its own stride and writes with the destination
            // stride, which differ for rotated rows.
            DALRENOHelper.ImageRotationFunction(srcPtr, sourceData.Width, sourceData.Height, sourceData.Stride, bytePerPixel, dtc, changedData.Stride, dstPtr);
            
            //先解锁和释放原图像，再返回新的图像
            transformedBitmap.UnlockBits(changedData);
            source.UnlockBits(sourceData);
            // The source is disposed here, so after a non-null return the caller's bmp must not be
            // used; the caller's variable itself is not nulled.
            source.Dispose();
            source = null;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteInfo(VPModule.COMMON, "DorderixRobot", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - t1) * 1000} ms.");
            return transformedBitmap;
        }

        /// <summary>
        /// Copies pixel rows into a bitmap rented from the pool with the same size, then disposes
        /// the source and nulls the caller's reference through ref.
        /// </summary>
        private unsafe void CopyBitmap(ref Bitmap source, ref Bitmap destination)
        {
            double t1 = CpuClock.Current;
            DALMELIO.Core.PixelFormat pixelFormat = DALMELIO.Core.PixelFormat.Gray8;
            if (source.PixelFormat == PixelFormat.Format24bppRgb)
                pixelFormat = DALMELIO.Core.PixelFormat.BGR;
            // A 24-bit source rents a BGR bitmap; any other format rents Gray8.
            destination = BitmapPool.Rent(source.Width, source.Height, pixelFormat).Control as Bitmap;
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                                                                        ImageLockMode.ReadWrite, source.PixelFormat);
            BitmapData destinationData = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height),
                                                               ImageLockMode.ReadWrite, destination.PixelFormat);
            try
            {
                // Total bytes for a single block copy; 640x480 at 24 bits has stride 1920, so
                // 921600 bytes.
                int copyLength = Math.Abs(sourceData.Stride) * source.Height;
                // Equal strides mean identical row layout, so one block copy covers every row and
                // its padding.
                if (sourceData.Stride == destinationData.Stride)
                {
                    CopyMemory(destinationData.Scan0, sourceData.Scan0, (uint)copyLength);
                }
                else
                {
                    // With different padding, rows are copied one at a time using the smaller
                    // stride so that neither buffer is overrun.
                    int lineByteCount = Math.Min(sourceData.Stride, destinationData.Stride);
                    for (int i = 0; i < sourceData.Height; i++)
                    {
                        Buffer.MemoryCopy((sourceData.Scan0 + i * sourceData.Stride).ToPointer(),
                                          (destinationData.Scan0 + i * destinationData.Stride).ToPointer(),
                                          lineByteCount, lineByteCount);
                    }
                }
            }
            finally
            {
                // Unlocking happens in finally so that both bitmaps are released even if a copy
                // throws.
                destination.UnlockBits(destinationData);
                source.UnlockBits(sourceData);

                //释放原图像
                source.Dispose();
                // Nulling through ref leaves the grab thread's bmp null after the copy, while
                // destination holds the pooled copy.
                source = null;
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteInfo(VPModule.COMMON, "DorderixRobot", $"Sn={CameraInfo.SN} CopyBitmap TimeUsed={(CpuClock.Current - t1) * 1000} ms.");
            }
        }
        #endregion

        #region Not Supported
        /// <summary>
        /// These members do nothing: no strobe output, no software trigger, EnableStroboscopic
        /// reports false and the debouncer time reads 0.
        /// </summary>
        public void DisableStroboscopic()
        {
        }
        public bool EnableStroboscopic(string lineSelector)
        {
            return false;
        }
        public void ExecuteSoftwareTrigger()
        {
        }
        public double GetLineDebouncerTime(string lineSelector)
        {
            return 0;
        }
        #endregion
    }

}
