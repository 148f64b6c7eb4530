/*
 * Wraps one camera from the DVP SDK behind IVPCameraDevice. It opens the camera by serial number,
 * reads and writes exposure, gain, gamma, ROI, pixel format and trigger settings, and turns
 * streamed frames into bitmaps. Open or Connect get the handle, register ImageCallbackFunc as the
 * stream callback and use the firmware version to pick named float features or the older dedicated
 * calls. LoadParamFromCamera then fills the shared CameraFeatures ranges and the cached values
 * that the property getters return. Frames arrive on the SDK frame thread, where ImageCallbackFunc
 * fills a bitmap, raises ImageArrived and sets a manual reset event. GrabImage either waits on
 * that event for the next streamed frame or turns triggering on, fires one soft trigger and waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using static WelmeFen.BasicFunctions;
using DVPCameraType;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkCameraDevice : IVPCameraDevice
    {
        public DVPCamera _device;

        /// <summary>
        /// Native block copy used by ImageCallbackFunc to move a whole frame in one call when the
        /// bitmap stride equals the source row length; count is a number of bytes.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        /// <summary>
        /// SDK camera handle. dvpOpenByUserId sets it in Open, Connect or Close, and it goes back
        /// to 0 after closing. Its validity is tested through IsValidHandle, which asks the SDK,
        /// rather than by comparing it with 0.
        /// </summary>
        public uint m_handle;

        /// <summary>
        /// Static, so a single counter is shared by every instance; StartPlay_Click, StopPlay_Click
        /// and both stop paths in Close reset it to 0.
        /// </summary>
        public static double m_dfDisplayCount;

        public static IntPtr m_ptr_wnd;

        /// <summary>
        /// Static context pointer passed to dvpRegisterStreamCallback in Open and Connect; the SDK
        /// hands it back to ImageCallbackFunc as pContext.
        /// </summary>
        public static IntPtr m_ptr;

        /// <summary>
        /// Serializes StartGrabbing only, so two concurrent starts cannot both pass the IsGrabbing
        /// check and reconfigure the stream twice. Snapshot work takes _bufferlock instead, so the
        /// two paths are not serialized against each other.
        /// </summary>
        private readonly object _snaplock = new object();

        /// <summary>
        /// Selects the API family for exposure, gain and gamma. True uses dvpGetFloatValue and
        /// dvpSetFloatValue with named features; false uses the dedicated exposure, analog gain and
        /// gamma calls. Open and Connect decide it before LoadParamFromCamera reads any value.
        /// </summary>
        private bool _isNewArchitectFirmware = true;

        public static Stopwatch m_Stopwatch = new Stopwatch();

        public static bool m_bTriggerMode;

        /// <summary>
        /// Result of the latest SDK call. Nearly every SDK call here overwrites it, IsValidHandle
        /// included, so a status has to be checked right after the call that produced it.
        /// </summary>
        private dvpStatus _status;

        /// <summary>
        /// Cached stream state. Start and stop decisions refresh it with dvpGetStreamState first.
        /// </summary>
        private dvpStreamState _streamState;

        /// <summary>
        /// Exposure range descriptor for older firmware, filled by dvpGetExposureDescr in
        /// GetExposure. _expTimeDescrNew is the float descriptor used with the named ExposureTime
        /// feature.
        /// </summary>
        private dvpDoubleDescr _expTimeDescr;

        private dvpFloatDescr _expTimeDescrNew;

        /// <summary>
        /// Gain range descriptor shared by both firmware families. dvpGetFloatValue for Gain fills
        /// it on new firmware, and dvpGetAnalogGainDescr fills it on older firmware.
        /// </summary>
        private dvpFloatDescr _gainDescr;

        /// <summary>
        /// Integer gamma range for older firmware; _gammaDescrNew holds the float range used with
        /// the named Gamma feature.
        /// </summary>
        private dvpIntDescr _gammaDescr;

        private dvpFloatDescr _gammaDescrNew;

        /// <summary>
        /// Working buffers for GetPixelFormat: _selectDescr gives the number of target format
        /// selections, and _formatSelection receives each selection's details in turn.
        /// </summary>
        private dvpSelectionDescr _selectDescr;

        private dvpFormatSelection _formatSelection;

        /// <summary>
        /// Working copy of the ROI. Each SetRoi method reloads it from the camera before changing
        /// one field, so the other three fields keep the device's values and not stale cached ones.
        /// </summary>
        private dvpRegion _region;

        /// <summary>
        /// Sensor ROI limits, meaning the maximum and minimum width and height. Only GetRoi with
        /// fromConnect true refreshes it, and every later limit calculation reuses it.
        /// </summary>
        private dvpRegionDescr _regionDescr;

        private dvpCameraInfo _dvpCameraInfo;

        /// <summary>
        /// Name of the current pixel format as it appears in Features.PixelFormat.Values, such as
        /// Mono8 or RGB24; the Format getter returns it.
        /// </summary>
        private string _pixelFormat;

        /// <summary>
        /// Cached exposure, gamma and gain returned by the property getters. Each is replaced only
        /// when the SDK call that reads or writes it reports DVP_STATUS_OK, so after a failure the
        /// getter returns the last good value.
        /// </summary>
        private double _exposure;

        private double _Gamma;

        private double _Gain;

        /// <summary>
        /// Cached ROI from the last successful GetRoi. The SetRoi methods compute Features limits
        /// from these values, and the X, Y, Width and Height getters return them.
        /// </summary>
        private int _Width;

        private int _Height;

        private int _OffsetX;

        private int _OffsetY;

        /// <summary>
        /// GetExposure resets this to Off on every call, and the AutoExposureType getter returns
        /// it.
        /// </summary>
        private DALMELIO.Models.Base.Specific.Device.CameraExposureAutoEnum _exposureAuto = CameraExposureAutoEnum.Off;

        /// <summary>
        /// Cached trigger mode. ImageCallbackFunc reads it after every frame, and Open and Connect
        /// reapply it when it is On after reloading parameters.
        /// </summary>
        private DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.Off;

        /// <summary>
        /// The TriggerSource setter caches this before its SDK call, so it holds the requested
        /// source even when the SDK rejects it; ImageCallbackFunc compares it with Hardware after
        /// each frame.
        /// </summary>
        private CameraTriggerSourceEnum _triggerSource;

        private CameraTriggerActivationEnum _triggerActivation;

        /// <summary>
        /// OnGrabImage sets this after firing a soft trigger. When switching to Hardware, the
        /// TriggerSource setter uses it to restart the stream and then clears it.
        /// </summary>
        private bool _isSoftTrigger = true;

        /// <summary>
        /// Manual reset event linking the SDK frame thread to snapshot callers. ImageCallbackFunc
        /// sets it after each frame, and OnGrabImage and GetImageDataFromCallbackBuffer reset it
        /// before waiting. Because it resets manually, it stays signalled until the next Reset, so
        /// a waiter that skipped the Reset would return at once.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(initialState: false);

        /// <summary>
        /// Taken by OnGrabImage and by GetImageDataFromCallbackBuffer. Monitor locks are
        /// re-entrant, so the nested call from OnGrabImage through RetrieveImage takes it again on
        /// the same thread.
        /// </summary>
        private readonly object _bufferlock = new object();

        /// <summary>
        /// Rotation applied to each frame in ImageCallbackFunc. None copies frames unchanged, and
        /// Rotate90Degree or Rotate270Degree also swap the bitmap's width and height.
        /// </summary>
        private DALMELIO.Models.Base.Specific.Device.CameraTransformEnum _transform = DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.None;

        /// <summary>
        /// Holds the stream callback delegate created in Open or Connect; each successful open
        /// replaces it with a new delegate for ImageCallbackFunc.
        /// </summary>
        private DVPCamera.dvpStreamCallback _proc;

        /// <summary>
        /// When true, GetBitmap rents bitmaps from BitmapPool instead of allocating new ones; the
        /// constructor sets it from application settings.
        /// </summary>
        private bool _useMemoryPool = true;

        /// <summary>
        /// Maps each pixel format name position to an SDK target format selection index.
        /// GetPixelFormat clears and rebuilds it, and the Format setter changes nothing while it is
        /// empty.
        /// </summary>
        private List<uint> _formatIndex = new List<uint>();

        /// <summary>
        /// Frame slot for the snapshot path. ImageCallbackFunc writes each new frame here, and
        /// OnGrabImage takes it and sets the field back to null.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Latest frame for GetImageDataFromCallbackBuffer. Each frame overwrites it, it is never
        /// cleared, and so it can be returned more than once.
        /// </summary>
        private Bitmap bitmap1;

        /// <summary>
        /// Soft trigger helper that OnGrabImage and StartGrabbing drive, passing this device in.
        /// </summary>
        internal Do3ThinkSoftTriggerManager _softTriggerManager;

        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos { get; set; } = new Dictionary<string, CameraIOInfo>();

        /// <summary>
        /// Raised from ImageCallbackFunc on the SDK frame thread once for each converted frame, so
        /// handlers run on that thread.
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;

        public event EventHandler ConnectionLost;

        /// <summary>
        /// Keeps features as the shared CameraFeatures object that the Get and Load methods fill in
        /// place, and creates the soft trigger manager. Nothing talks to the camera until Open or
        /// Connect runs.
        /// </summary>
        public Do3ThinkCameraDevice(CameraFeatures features, Do3ThinkCameraInfo info)
        {
            Features = features;
            CameraInfo = info;
            _softTriggerManager = new Do3ThinkSoftTriggerManager();
            // Pooling is on only when the setting reads exactly 1; any other text, such as true,
            // turns it off.
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
        }

        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            // The as cast leaves CameraInfo null when info is not a Do3ThinkCameraInfo, and every
            // later read of CameraInfo.SN then throws NullReferenceException.
            CameraInfo = info as Do3ThinkCameraInfo;
        }

        private void OnTimerCallBack(object state)
        {
        }

        private void CheckCameraLinkState()
        {
        }

        /// <summary>
        /// Returns the single digit two characters after the start of label, or null when label is
        /// missing, the text is too short, or that character is not a digit. Example: "V1]9" with
        /// label "1]" returns 9.
        /// </summary>
        private int? FindCharAfterOneBracket(string input, string label)
        {
            int labelIndex = input.IndexOf(label);
            // The bounds check makes sure position labelIndex plus 2 exists, so a label at the
            // very end of the input gives null instead of an IndexOutOfRangeException. Only the
            // first occurrence of label is examined.
            if (labelIndex != -1 && labelIndex + 2 < input.Length)
            {
                char c = input[labelIndex + 2];
                if (char.IsDigit(c))
                {
                    return int.Parse(c.ToString());
                }
            }

            return null;
        }

        public void Close()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Close camera " + CameraInfo.SN + ".");
            }

            // Trigger mode is switched off first. TriggerMode_CheckedChanged starts the stream
            // again if it found it stopped, so StopPlay_Click runs right after to leave the stream
            // stopped before closing.
            TriggerMode_CheckedChanged(state: false);
            StopPlay_Click();
            // IsValidHandle below overwrites _status, so this reset does not decide anything on
            // its own.
            _status = dvpStatus.DVP_STATUS_OK;
            // When the handle is no longer valid but the device is still marked connected, the
            // camera is reopened by its serial number only so that it can be stopped and closed
            // cleanly. A failed reopen throws.
            if (!IsValidHandle(m_handle) && IsConnected)
            {
                // With an empty serial number the reopen is skipped, and the method returns with
                // IsOpen and IsConnected unchanged.
                if (CameraInfo.SN != "")
                {
                    _status = DVPCamera.dvpOpenByUserId(CameraInfo.SN, dvpOpenMode.OPEN_NORMAL, ref m_handle);
                    if (_status != dvpStatus.DVP_STATUS_OK)
                    {
                        throw new Exception("Close the device failed!");
                    }

                    // The reopened handle is stopped if its stream runs, then closed. The handle
                    // and both flags are cleared whatever those calls returned.
                    _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                    if (_streamState == dvpStreamState.STATE_STARTED)
                    {
                        m_dfDisplayCount = 0.0;
                        _status = DVPCamera.dvpStop(m_handle);
                    }

                    _status = DVPCamera.dvpClose(m_handle);
                    m_handle = 0u;
                    IsOpen = false;
                    IsConnected = false;
                }

                return;
            }

            // Path for a valid handle: stop a running stream, close, then clear the handle and
            // flags. The flags are cleared even when dvpClose reports an error.
            _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
            if (_streamState == dvpStreamState.STATE_STARTED)
            {
                m_dfDisplayCount = 0.0;
                _status = DVPCamera.dvpStop(m_handle);
            }

            _status = DVPCamera.dvpClose(m_handle);
            m_handle = 0u;
            IsOpen = false;
            IsConnected = false;
        }

        /// <summary>
        /// Runs the same open sequence as Open, but there is no timeout around dvpOpenByUserId. An
        /// open or registration failure is logged and the method returns instead of throwing.
        /// </summary>
        public void Connect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Connect camera " + CameraInfo.SN + " start.");
            }

            _status = dvpStatus.DVP_STATUS_OK;
            // A handle the SDK still accepts is reused as it is: only the flags are set, and no
            // parameters are reloaded.
            if (!IsValidHandle(m_handle))
            {
                // An empty serial number leaves everything untouched, and only the debug messages
                // are written.
                if (CameraInfo.SN != "")
                {
                    _status = DVPCamera.dvpOpenByUserId(CameraInfo.SN, dvpOpenMode.OPEN_NORMAL, ref m_handle);
                    if (_status != dvpStatus.DVP_STATUS_OK)
                    {
                        RunningLog.WriteError(VPModule.Null, "Camera", "Do3Tink", "0x00700018", "due to dvpOpenByUserId failed.");
                        return;
                    }

                    // Both flags are set here, before LoadParamFromCamera, because that method
                    // returns at once when IsOpen is false. On a registration failure the method
                    // returns with the handle open and both flags already true.
                    IsOpen = true;
                    IsConnected = true;
                    // The delegate is kept in a field so that the garbage collector does not
                    // reclaim it while native code still holds the callback pointer.
                    _proc = ImageCallbackFunc;
                    using (Process currentProcess = Process.GetCurrentProcess())
                    {
                        using (ProcessModule mainModule = currentProcess.MainModule)
                        {
                            _status = DVPCamera.dvpRegisterStreamCallback(m_handle, _proc, dvpStreamEvent.STREAM_EVENT_FRAME_THREAD, m_ptr);
                            if (_status != dvpStatus.DVP_STATUS_OK)
                            {
                                RunningLog.WriteError(VPModule.Null, "Camera", "Do3Tink", "0x00700018", "Due to dvpRegisterStreamCallback failed.");
                                return;
                            }
                        }
                    }

                    _status = DVPCamera.dvpGetCameraInfo(m_handle, ref _dvpCameraInfo);
                    // The digit found here selects the firmware family. A value of 8 or more
                    // chooses the named float features (ExposureTime, Gain, Gamma); lower values
                    // choose the older dedicated SDK calls. When no digit is found, the default of
                    // true is kept.
                    int? num = FindCharAfterOneBracket(_dvpCameraInfo.FirmwareVersion, "1]");
                    if (num.HasValue)
                    {
                        _isNewArchitectFirmware = num.GetValueOrDefault() >= 8;
                    }

                    // Parameters are read before the stream starts so that Features and the cached
                    // values reflect the camera. The stream is started and stopped afterwards so
                    // that a saved trigger mode of On can be reapplied while streaming.
                    LoadParamFromCamera();
                    TriggerMode_CheckedChanged(state: false);
                    StartPlay_Click();
                    // Assigning TriggerMode runs its setter. That setter turns triggering on
                    // through TriggerMode_CheckedChanged when the camera reports it off, and sets
                    // AcquisitionMode to Continuous.
                    if (_triggerMode == CameraTriggerModeEnum.On)
                    {
                        TriggerMode = _triggerMode;
                    }

                    IsOpen = true;
                    IsConnected = true;
                    // The stream ends stopped, so no frames flow until StartGrabbing or a snapshot
                    // starts it.
                    StopPlay_Click();
                }
            }
            else
            {
                IsOpen = true;
                IsConnected = true;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Connect camera " + CameraInfo.SN + " done.");
            }
        }

        public void Destroy()
        {
            // Only the flags are cleared. The SDK handle is not closed, so a later Open or Connect
            // that finds it still valid just sets both flags again.
            IsOpen = false;
            IsConnected = false;
        }

        public void DisableStroboscopic()
        {
        }

        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Disconnect camera " + CameraInfo.SN + ".");
            }

            // The handle is closed only when it is valid and marked connected, and unlike Close, a
            // running stream is not stopped first. The handle and flags are cleared in every case.
            if (IsValidHandle(m_handle) && IsConnected)
            {
                _status = DVPCamera.dvpClose(m_handle);
            }

            m_handle = 0u;
            IsOpen = false;
            IsConnected = false;
        }

        public bool EnableStroboscopic(string lineSelector)
        {
            return false;
        }

        public void ExecuteSoftwareTrigger()
        {
            // Fires one software trigger when the handle is valid. The resulting frame reaches
            // ImageCallbackFunc, and the result of dvpTriggerFire is kept only in _status.
            if (IsValidHandle(m_handle))
            {
                _status = DVPCamera.dvpTriggerFire(m_handle);
            }
        }

        public double GetLineDebouncerTime(string lineSelector)
        {
            return 0.0;
        }

        public IImageData GrabImage(int timeout)
        {
            // timeout is in milliseconds, because it is passed on to WaitHandle.WaitOne.
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// Unlike Connect, Open puts a 10 second limit on opening and throws when the open itself
        /// fails. A timeout or a failed callback registration only logs and returns.
        /// </summary>
        public void Open()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Open camera " + CameraInfo.SN + " start.");
            }

            _status = dvpStatus.DVP_STATUS_OK;
            if (!IsValidHandle(m_handle))
            {
                if (CameraInfo.SN != "")
                {
                    // dvpOpenByUserId runs on a worker task with a 10 second limit. On timeout the
                    // method returns without throwing, and the task may still finish later and
                    // write m_handle and _status.
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(10.0));
                    bool timedOut = false;
                    // Passing the token to Task.Run also keeps the task from starting at all if
                    // the 10 seconds run out before it begins.
                    Task task = Task.Run(delegate
                    {
                        _status = DVPCamera.dvpOpenByUserId(CameraInfo.SN, dvpOpenMode.OPEN_NORMAL, ref m_handle);
                    }, cts.Token);
                    try
                    {
                        // Waiting with the token throws OperationCanceledException when the 10
                        // seconds pass. An exception thrown by the SDK call inside the task comes
                        // out as an AggregateException, which is not caught here.
                        task.Wait(cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        timedOut = true;
                        RunningLog.WriteError(VPModule.Null, "Do3Think", "", "CameraInit timeout for " + CameraInfo.SN);
                    }
                    finally
                    {
                        cts.Dispose();
                    }

                    if (timedOut)
                    {
                        return;
                    }

                    // Only a completed open reaches this check. A failed open throws, while a
                    // timeout has already returned above.
                    if (_status != dvpStatus.DVP_STATUS_OK)
                    {
                        throw new Exception("Open the device failed!");
                    }

                    // Flags are set before registration and parameter loading for the same reason
                    // as in Connect: LoadParamFromCamera does nothing unless IsOpen is true.
                    IsOpen = true;
                    IsConnected = true;
                    // Stored in a field for the same reason as in Connect: native code keeps
                    // calling this delegate for as long as the handle is open.
                    _proc = ImageCallbackFunc;
                    using (Process currentProcess = Process.GetCurrentProcess())
                    {
                        using (ProcessModule mainModule = currentProcess.MainModule)
                        {
                            _status = DVPCamera.dvpRegisterStreamCallback(m_handle, _proc, dvpStreamEvent.STREAM_EVENT_FRAME_THREAD, m_ptr);
                            if (_status != dvpStatus.DVP_STATUS_OK)
                            {
                                RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700018", "Open failed due to dvpRegisterStreamCallback failed.");
                                return;
                            }
                        }
                    }

                    // The firmware family field is written only here and in Connect. Once it is
                    // false, it stays false for this instance until a later open finds a digit of
                    // 8 or more.
                    _status = DVPCamera.dvpGetCameraInfo(m_handle, ref _dvpCameraInfo);
                    int? num = FindCharAfterOneBracket(_dvpCameraInfo.FirmwareVersion, "1]");
                    if (num.HasValue)
                    {
                        _isNewArchitectFirmware = num.GetValueOrDefault() >= 8;
                    }

                    // From here the sequence matches Connect and leaves the stream stopped with
                    // the saved trigger mode reapplied.
                    LoadParamFromCamera();
                    TriggerMode_CheckedChanged(state: false);
                    StartPlay_Click();
                    if (_triggerMode == CameraTriggerModeEnum.On)
                    {
                        TriggerMode = _triggerMode;
                    }

                    StopPlay_Click();
                }
            }
            else
            {
                IsOpen = true;
                IsConnected = true;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Open camera " + CameraInfo.SN + " done.");
            }
        }

        public void StartGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Start grabbing " + CameraInfo.SN + ".");
            }

            lock (_snaplock)
            {
                // Already grabbing, not open or not connected all return quietly and leave
                // IsGrabbing unchanged.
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

                // The soft trigger manager is reset and disabled, and trigger mode is turned off,
                // before the stream restarts, so that continuous grabbing is not held back waiting
                // for triggers.
                _softTriggerManager.Reset(this);
                _softTriggerManager.Disable();
                TriggerMode = CameraTriggerModeEnum.Off;
                // TriggerSelector only stores the chosen value in an auto property, while
                // AcquisitionMode below writes the AcquisitionMode enum feature on the camera.
                if (Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                {
                    TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
                }
                else
                {
                    TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
                }

                AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                // Trace: StopPlay_Click stops the stream, and TriggerMode_CheckedChanged(false)
                // finds it stopped, so it clears triggering and starts the stream. StartPlay_Click
                // then sees the stream started and does nothing more.
                StopPlay_Click();
                TriggerMode_CheckedChanged(state: false);
                StartPlay_Click();
                // IsGrabbing is set from the real stream state after the start, so it stays false
                // if dvpStart failed.
                _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                if (_streamState == dvpStreamState.STATE_STARTED)
                {
                    IsGrabbing = true;
                    return;
                }

                IsGrabbing = false;
            }
        }

        public void StopGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Stop grabbing " + CameraInfo.SN + ".");
            }

            // Stops the stream without taking _snaplock and clears IsGrabbing whatever the stop
            // returned; trigger settings are left as they are.
            StopPlay_Click();
            IsGrabbing = false;
        }

        public void LoadAllParamFromCamera()
        {
            // Public entry that reloads parameters only while the device is open;
            // LoadParamFromCamera repeats the same check.
            if (IsOpen)
            {
                LoadParamFromCamera();
            }
        }

        private void LoadParamFromCamera()
        {
            if (!IsOpen)
            {
                return;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Load paramters from camera " + CameraInfo.SN + ".");
            }

            // Each getter is called with fromConnect true, so the range descriptors for older
            // firmware and the ROI sensor limits are read again, not just the current values.
            // GetRoi has to run before any SetRoi call, since the limit math uses _regionDescr.
            GetExposure(fromConnect: true);
            GetGamma(fromConnect: true);
            GetGain(fromConnect: true);
            GetRoi(fromConnect: true);
            GetPixelFormat();
            // Gamma processing is switched on at the camera, and the result is kept only in
            // _status.
            _status = DVPCamera.dvpSetGammaState(m_handle, bState: true);
            CameraFeatures features = Features;
            // Hardware trigger features are marked supported with a fixed count range of 1 to 255,
            // set without asking the camera.
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1.0;
            features.HardTriggerNum.MaxValue = 255.0;
            features.HardTrigger.IsSupported = true;
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerSource.IsSupported = true;
            features.HardTriggerActivation.IsSupported = true;
        }

        private void LoadParamFromCameraWhenFormatChanged()
        {
            if (IsOpen)
            {
            }
        }

        public void GetExposure(bool fromConnect)
        {
            CameraFeatures features = Features;
            // Auto exposure is reported as off and unsupported on every call, whichever firmware
            // family is in use.
            _exposureAuto = CameraExposureAutoEnum.Off;
            features.ExposureAuto.IsSupported = false;
            if (_isNewArchitectFirmware)
            {
                // On new firmware the range is read every time, whatever fromConnect says;
                // fromConnect matters only on the older firmware path.
                float pdValue = 0f;
                _status = DVPCamera.dvpGetFloatValue(m_handle, "ExposureTime", ref pdValue, ref _expTimeDescrNew);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    features.Exposure.MaxValue = Convert.ToDouble(_expTimeDescrNew.fMax);
                    features.Exposure.MinValue = Convert.ToDouble(_expTimeDescrNew.fMin);
                    features.Exposure.Increment = Convert.ToDouble(_expTimeDescrNew.fStep);
                    features.Exposure.IsSupported = true;
                }

                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    // Going through decimal rounds the float to about seven significant digits, so
                    // the double does not carry binary noise such as 10000.0000001.
                    _exposure = Convert.ToDouble((decimal)pdValue);
                }
            }
            else
            {
                double pdVal = 0.0;
                if (fromConnect)
                {
                    _status = DVPCamera.dvpGetExposureDescr(m_handle, ref _expTimeDescr);
                    if (_status == dvpStatus.DVP_STATUS_OK)
                    {
                        features.Exposure.MaxValue = _expTimeDescr.fMax;
                        features.Exposure.MinValue = _expTimeDescr.fMin;
                        features.Exposure.Increment = _expTimeDescr.fStep;
                    }

                    // IsSupported is set to true even when the descriptor query failed, and in
                    // that case the previous range stays in Features.
                    features.Exposure.IsSupported = true;
                }

                _status = DVPCamera.dvpGetExposure(m_handle, ref pdVal);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    _exposure = pdVal;
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Get exposure from camera {CameraInfo.SN}, exposure={_exposure}, isSupport={features.Exposure.IsSupported}, status={_status}.");
            }
        }

        public void SetExposure(double value)
        {
            // The value is clamped only at the top against Features.Exposure.MaxValue; values
            // below the minimum are passed on to the SDK unchanged.
            float exposure = Convert.ToSingle((value > Features.Exposure.MaxValue) ? Features.Exposure.MaxValue : value);
            // The float conversion can change the stored value. For example, 10000.3 becomes
            // 10000.2998046875 as a float, and that is what _exposure holds. The Exposure setter
            // then reads the value back from the camera.
            _status = ((!_isNewArchitectFirmware) ? DVPCamera.dvpSetExposure(m_handle, exposure) : DVPCamera.dvpSetFloatValue(m_handle, "ExposureTime", exposure));
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _exposure = exposure;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set exposure to camera {CameraInfo.SN}, exposure={_exposure}, status={_status}.");
            }
        }

        public void GetGain(bool fromConnect)
        {
            CameraFeatures features = Features;
            // Gain is marked supported before any query, so a failed read still reports support
            // with the previous range.
            features.Gain.IsSupported = true;
            float pdValue = 0f;
            if (_isNewArchitectFirmware)
            {
                _status = DVPCamera.dvpGetFloatValue(m_handle, "Gain", ref pdValue, ref _gainDescr);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    features.Gain.MaxValue = Convert.ToDouble(_gainDescr.fMax);
                    features.Gain.MinValue = Convert.ToDouble(_gainDescr.fMin);
                    features.Gain.Increment = Convert.ToDouble(_gainDescr.fStep);
                }

                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    _Gain = Convert.ToDouble((decimal)pdValue);
                }
            }
            else
            {
                // The older path fills the same _gainDescr with the analog gain range and passes
                // the limits through decimal like the value, so float noise is dropped from the
                // range too.
                if (fromConnect)
                {
                    _status = DVPCamera.dvpGetAnalogGainDescr(m_handle, ref _gainDescr);
                    if (_status == dvpStatus.DVP_STATUS_OK)
                    {
                        features.Gain.MaxValue = Convert.ToDouble((decimal)_gainDescr.fMax);
                        features.Gain.MinValue = Convert.ToDouble((decimal)_gainDescr.fMin);
                        features.Gain.Increment = Convert.ToDouble((decimal)_gainDescr.fStep);
                    }
                }

                _status = DVPCamera.dvpGetAnalogGain(m_handle, ref pdValue);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    _Gain = Convert.ToDouble((decimal)pdValue);
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Get gain from camera {CameraInfo.SN}, gain={_Gain}, isSupport={features.Gain.IsSupported}, status={_status}.");
            }
        }

        public void SetGain(double value)
        {
            // As in SetExposure, the value is clamped only against Features.Gain.MaxValue. The
            // float result is cached here and later replaced by the read-back in the Gain setter.
            float gain = Convert.ToSingle((value > Features.Gain.MaxValue) ? Features.Gain.MaxValue : value);
            // Older firmware uses the analog gain call, and new firmware uses the named Gain
            // feature.
            _status = ((!_isNewArchitectFirmware) ? DVPCamera.dvpSetAnalogGain(m_handle, gain) : DVPCamera.dvpSetFloatValue(m_handle, "Gain", gain));
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _Gain = gain;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set gain to camera {CameraInfo.SN}, gain={_Gain}, status={_status}.");
            }
        }

        public void GetGamma(bool fromConnect)
        {
            CameraFeatures features = Features;
            // Gamma is marked supported before the query, so support is reported even when the
            // read fails.
            features.Gamma.IsSupported = true;
            if (_isNewArchitectFirmware)
            {
                float pdValue = 0f;
                _status = DVPCamera.dvpGetFloatValue(m_handle, "Gamma", ref pdValue, ref _gammaDescrNew);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    // The advertised maximum is held 0.01 below the device maximum, and SetGamma
                    // clamps against this reduced value.
                    features.Gamma.MaxValue = Convert.ToDouble(_gammaDescrNew.fMax) - 0.01;
                    features.Gamma.MinValue = Convert.ToDouble(_gammaDescrNew.fMin);
                    features.Gamma.Increment = Convert.ToDouble(_gammaDescrNew.fStep);
                }

                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    // The read value is rounded to two decimals; for example, 1.0000001 is cached
                    // as 1.
                    _Gamma = Math.Round(Convert.ToDouble(pdValue), 2);
                }
            }
            else
            {
                if (fromConnect)
                {
                    _status = DVPCamera.dvpGetGammaDescr(m_handle, ref _gammaDescr);
                    if (_status == dvpStatus.DVP_STATUS_OK)
                    {
                        // Older firmware gives an integer range, which is stored directly as
                        // double limits.
                        features.Gamma.MaxValue = _gammaDescr.iMax;
                        features.Gamma.MinValue = _gammaDescr.iMin;
                        features.Gamma.Increment = _gammaDescr.iStep;
                    }
                }

                int pnVal = 0;
                _status = DVPCamera.dvpGetGamma(m_handle, ref pnVal);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    _Gamma = Math.Round(Convert.ToDouble(pnVal), 2);
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Get gamma from camera {CameraInfo.SN}, gamma={_Gamma}, isSupport={features.Gamma.IsSupported}, status={_status}.");
            }
        }

        public void SetGamma(double value)
        {
            if (_isNewArchitectFirmware)
            {
                // Gamma is rounded to two decimals and clamped to the Features range before it is
                // sent. Example: with a range of 0.1 to 3.99, a value of 5.123 is sent as 3.99.
                double roundedGamma = Math.Round(value, 2);
                roundedGamma = ((roundedGamma > Features.Gamma.MaxValue) ? Features.Gamma.MaxValue : roundedGamma);
                roundedGamma = ((roundedGamma < Features.Gamma.MinValue) ? Features.Gamma.MinValue : roundedGamma);
                float gamma = Convert.ToSingle(roundedGamma);
                _status = DVPCamera.dvpSetFloatValue(m_handle, "Gamma", gamma);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    // The cached value is the float that was sent, rounded again to two decimals.
                    // A float holds 2.35 as 2.3499999046..., and it is cached as 2.35.
                    _Gamma = Math.Round(Convert.ToDouble(gamma), 2);
                }
            }
            else
            {
                // On older firmware gamma is a whole number, so the fraction is dropped by the
                // short cast. Example: 1.8 is sent as 1.
                int pnVal = (short)value;
                // The integer value is sent without any clamping against Features.Gamma, and the
                // SDK status decides whether the cache changes.
                _status = DVPCamera.dvpSetGamma(m_handle, pnVal);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    _Gamma = Math.Round(Convert.ToDouble(pnVal), 2);
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set gamma to camera {CameraInfo.SN}, gamma={_Gamma}, status={_status}.");
            }
        }

        /// <summary>
        /// Only Y8 and RGB24 entries are offered. _formatIndex maps each offered position to the
        /// SDK selection index, in the same order as they are appended to PixelFormat.Values.
        /// </summary>
        private void GetPixelFormat()
        {
            CameraFeatures features = Features;
            // Support is cleared at the start and set again only after a current format is found,
            // so an exception from the indexing below leaves PixelFormat unsupported.
            features.PixelFormat.IsSupported = false;
            uint pnValue = 0u;
            _status = DVPCamera.dvpGetTargetFormatSelDescr(m_handle, ref _selectDescr);
            _formatIndex.Clear();
            for (uint selectionIndex = 0u; selectionIndex < _selectDescr.uCount; selectionIndex++)
            {
                _status = DVPCamera.dvpGetTargetFormatSelDetail(m_handle, selectionIndex, ref _formatSelection);
                if (_formatSelection.format == dvpStreamFormat.FORMAT_Y8)
                {
                    // Values is never cleared here, so names from earlier calls stay; the Contains
                    // check keeps each name from being added twice.
                    if (!features.PixelFormat.Values.Contains("Mono8"))
                    {
                        features.PixelFormat.Values.Add("Mono8");
                    }

                    _formatIndex.Add(selectionIndex);
                }
                else if (_formatSelection.format == dvpStreamFormat.FORMAT_RGB24)
                {
                    if (!features.PixelFormat.Values.Contains("RGB24"))
                    {
                        features.PixelFormat.Values.Add("RGB24");
                    }

                    _formatIndex.Add(selectionIndex);
                }
            }

            _status = DVPCamera.dvpGetTargetFormatSel(m_handle, ref pnValue);
            int currentIndex = 0;
            // Worked example, starting from an empty Values: selections 0 Y8, 1 another format and
            // 2 RGB24 give _formatIndex [0, 2] and Values [Mono8, RGB24]. If the camera reports
            // selection 2, the loop stops at position 1 and _pixelFormat becomes RGB24.
            for (int i = 0; i < _formatIndex.Count; i++)
            {
                if (_formatIndex[i] == pnValue)
                {
                    currentIndex = i;
                    break;
                }
            }

            // When the current SDK selection is not in _formatIndex, the first offered format is
            // reported. If the Values list is empty, this indexing throws.
            _pixelFormat = features.PixelFormat.Values[currentIndex];
            features.PixelFormat.IsSupported = true;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Get pixelFormat from camera {CameraInfo.SN}, pixelFormat={_pixelFormat}, isSupport={features.PixelFormat.IsSupported}, status={_status}.");
            }
        }

        public void GetRoi(bool fromConnect)
        {
            // fromConnect true reloads the sensor limits and marks every crop feature supported;
            // false only reads the current region.
            if (fromConnect)
            {
                _status = DVPCamera.dvpGetRoiDescr(m_handle, ref _regionDescr);
                Features.CropWidth.IsSupported = true;
                Features.CropHeight.IsSupported = true;
                Features.CropX.IsSupported = true;
                Features.CropY.IsSupported = true;
                Features.Crop.IsSupported = true;
            }

            // Only a successful read updates the cached size, the offset and the crop limits, so a
            // failure keeps the previous ones.
            _status = DVPCamera.dvpGetRoi(m_handle, ref _region);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _Width = _region.W;
                _Height = _region.H;
                _OffsetX = _region.X;
                _OffsetY = _region.Y;
                // Width and height limits are the sensor maximum minus the current offset, and the
                // offset limits are the sensor maximum minus the current size. Example: with
                // iMaxW=2448 and X=100, CropWidth.MaxValue is 2348.
                Features.CropWidth.MaxValue = _regionDescr.iMaxW - _OffsetX;
                Features.CropWidth.MinValue = _regionDescr.iMinW;
                Features.CropHeight.MaxValue = _regionDescr.iMaxH - _OffsetY;
                Features.CropHeight.MinValue = _regionDescr.iMinH;
                Features.CropX.MinValue = 0.0;
                Features.CropX.MaxValue = _regionDescr.iMaxW - _Width;
                Features.CropY.MinValue = 0.0;
                Features.CropY.MaxValue = _regionDescr.iMaxH - _Height;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Get ROI from camera {CameraInfo.SN}, _Width={_Width}, _Height={_Height},_OffsetX = {_OffsetX},_OffsetY={_OffsetY}, status={_status}.");
            }
        }

        public void SetRoiWidth(int value)
        {
            // The region is read fresh, so only W changes and the other fields keep whatever the
            // camera holds now.
            _status = DVPCamera.dvpGetRoi(m_handle, ref _region);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                // No range check is done before the write; the status of dvpSetRoi decides whether
                // the new limits are written.
                _region.W = value;
                _status = DVPCamera.dvpSetRoi(m_handle, _region);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    // These limits use the cached _OffsetX, _Width and related fields from the
                    // last GetRoi, not the region just set. The property setters call GetRoi right
                    // after for that reason.
                    Features.CropWidth.MaxValue = _regionDescr.iMaxW - _OffsetX;
                    Features.CropWidth.MinValue = _regionDescr.iMinW;
                    Features.CropHeight.MaxValue = _regionDescr.iMaxH - _OffsetY;
                    Features.CropHeight.MinValue = _regionDescr.iMinH;
                    Features.CropX.MinValue = 0.0;
                    Features.CropX.MaxValue = _regionDescr.iMaxW - _Width;
                    Features.CropY.MinValue = 0.0;
                    Features.CropY.MaxValue = _regionDescr.iMaxH - _Height;
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set ROI width to camera {CameraInfo.SN}, width={value}, status={_status}.");
            }
        }

        public void SetRoiHeight(int value)
        {
            // Same read, modify and write sequence as SetRoiWidth, changing only H.
            _status = DVPCamera.dvpGetRoi(m_handle, ref _region);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _region.H = value;
                _status = DVPCamera.dvpSetRoi(m_handle, _region);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    Features.CropWidth.MaxValue = _regionDescr.iMaxW - _OffsetX;
                    Features.CropWidth.MinValue = _regionDescr.iMinW;
                    Features.CropHeight.MaxValue = _regionDescr.iMaxH - _OffsetY;
                    Features.CropHeight.MinValue = _regionDescr.iMinH;
                    Features.CropX.MinValue = 0.0;
                    Features.CropX.MaxValue = _regionDescr.iMaxW - _Width;
                    Features.CropY.MinValue = 0.0;
                    Features.CropY.MaxValue = _regionDescr.iMaxH - _Height;
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set ROI height to camera {CameraInfo.SN}, height={value}, status={_status}.");
            }
        }

        public void SetRoiX(int value)
        {
            // Same read, modify and write sequence as SetRoiWidth, changing only the X offset.
            _status = DVPCamera.dvpGetRoi(m_handle, ref _region);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _region.X = value;
                _status = DVPCamera.dvpSetRoi(m_handle, _region);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    Features.CropWidth.MaxValue = _regionDescr.iMaxW - _OffsetX;
                    Features.CropWidth.MinValue = _regionDescr.iMinW;
                    Features.CropHeight.MaxValue = _regionDescr.iMaxH - _OffsetY;
                    Features.CropHeight.MinValue = _regionDescr.iMinH;
                    Features.CropX.MinValue = 0.0;
                    Features.CropX.MaxValue = _regionDescr.iMaxW - _Width;
                    Features.CropY.MinValue = 0.0;
                    Features.CropY.MaxValue = _regionDescr.iMaxH - _Height;
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set ROI X to camera {CameraInfo.SN}, X={value}, status={_status}.");
            }
        }

        public void SetRoiY(int value)
        {
            // Same read, modify and write sequence as SetRoiWidth, changing only the Y offset.
            _status = DVPCamera.dvpGetRoi(m_handle, ref _region);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                _region.Y = value;
                _status = DVPCamera.dvpSetRoi(m_handle, _region);
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    Features.CropWidth.MaxValue = _regionDescr.iMaxW - _OffsetX;
                    Features.CropWidth.MinValue = _regionDescr.iMinW;
                    Features.CropHeight.MaxValue = _regionDescr.iMaxH - _OffsetY;
                    Features.CropHeight.MinValue = _regionDescr.iMinH;
                    Features.CropX.MinValue = 0.0;
                    Features.CropX.MaxValue = _regionDescr.iMaxW - _Width;
                    Features.CropY.MinValue = 0.0;
                    Features.CropY.MaxValue = _regionDescr.iMaxH - _Height;
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set ROI Y to camera {CameraInfo.SN}, Y={value}, status={_status}.");
            }
        }

        public void SetExposureAuto<T>(ref T oldValue, string name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            // newValue is converted directly to an integer AE target; the ref, name and converter
            // arguments are not used.
            _status = DVPCamera.dvpSetAeTarget(m_handle, Convert.ToInt32(newValue));
            // A failure is logged with its own error code, and success changes nothing that is
            // cached.
            if (_status != dvpStatus.DVP_STATUS_OK)
            {
                RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700035", "dvpSetAeTarget autoExposure failed.");
            }
        }

        private void StartPlay_Click()
        {
            m_dfDisplayCount = 0.0;
            if (IsValidHandle(m_handle))
            {
                _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                // dvpStart runs only when the stream is not already started, so calling this on a
                // running stream leaves it running without a second start.
                if (_streamState != dvpStreamState.STATE_STARTED)
                {
                    _status = DVPCamera.dvpStart(m_handle);
                }

                // This check sees the status of dvpStart, or the status of dvpGetStreamState when
                // no start was needed.
                if (_status != dvpStatus.DVP_STATUS_OK)
                {
                    RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700035", "dvpStart failed.");
                }
            }
        }

        private void StopPlay_Click()
        {
            m_dfDisplayCount = 0.0;
            if (IsValidHandle(m_handle))
            {
                _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                // dvpStop runs only when the stream reports started, and a failed stop is not
                // logged here.
                if (_streamState == dvpStreamState.STATE_STARTED)
                {
                    _status = DVPCamera.dvpStop(m_handle);
                }
            }
        }

        /// <summary>
        /// SDK stream callback, run on the SDK frame thread. It turns one frame into a bitmap,
        /// rotating it if Transform asks for that, then raises ImageArrived and signals any
        /// snapshot waiting on the frame.
        /// </summary>
        public unsafe int ImageCallbackFunc(uint handle, dvpStreamEvent _event, IntPtr pContext, ref dvpFrame refFrame, IntPtr pBuffer)
        {
            // Wall clock start for the total time logged in finally. CpuClock.Current below times
            // only the bitmap conversion, and its difference is multiplied by 1000 for the
            // millisecond log.
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", $"Sn={CameraInfo.SN} ImageCallbackFunc start FrameNum={refFrame.uFrameID} FrameLen={refFrame.uBytes} TriggerIndex={refFrame.uTriggerId}.");
            }

            try
            {
                double current = CpuClock.Current;
                // The result of dvpGetFrame is stored but not checked before the frame fields and
                // buffer are used below.
                _status = DVPCamera.dvpGetFrame(handle, ref refFrame, ref pBuffer, 4000u);
                // srcStride starts as the pixel width, which is the row length in bytes for one
                // byte per pixel mono frames.
                int srcStride = refFrame.iWidth;
                // A 90 or 270 degree turn swaps the output size, so the bitmap is requested as
                // height by width. Example: a 2448x2048 frame becomes a 2048x2448 bitmap.
                bool swapWidthHeight = _transform == DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.Rotate90Degree || _transform == DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.Rotate270Degree;
                // channels tells the rotation routine how many bytes make up one pixel: 1 for mono
                // and 3 for RGB.
                int channels = 0;
                // Any frame format other than FORMAT_MONO is treated as three byte RGB.
                if (refFrame.format == dvpImageFormat.FORMAT_MONO)
                {
                    if (swapWidthHeight)
                    {
                        bitmap = GetBitmap(refFrame.iHeight, refFrame.iWidth, PixelFormat.Format8bppIndexed);
                    }
                    else
                    {
                        bitmap = GetBitmap(refFrame.iWidth, refFrame.iHeight, PixelFormat.Format8bppIndexed);
                    }

                    ColorPalette palette = bitmap.Palette;
                    // An 8bpp indexed bitmap draws through its palette, so this fills all 256
                    // entries as a grey ramp (entry i gets R=G=B=i) so the pixel values show up as
                    // grey levels.
                    for (int i = 0; i < palette.Entries.Length; i++)
                    {
                        palette.Entries[i] = Color.FromArgb(i, i, i);
                    }

                    // Bitmap.Palette returns a copy, so the edited palette only takes effect once
                    // it is assigned back.
                    bitmap.Palette = palette;
                    channels = 1;
                }
                else
                {
                    if (swapWidthHeight)
                    {
                        bitmap = GetBitmap(refFrame.iHeight, refFrame.iWidth, PixelFormat.Format24bppRgb);
                    }
                    else
                    {
                        bitmap = GetBitmap(refFrame.iWidth, refFrame.iHeight, PixelFormat.Format24bppRgb);
                    }

                    // For RGB24 a source row holds three bytes per pixel, so a 1000 pixel wide
                    // frame has 3000 bytes per row. For Y8, srcStride stays at the pixel width because
                    // each pixel is one byte.
                    srcStride = refFrame.iWidth * 3;
                    channels = 3;
                }

                // The whole bitmap is locked for writing, and bitmapData.Stride gives the padded
                // destination row length. GDI+ rounds rows up to a multiple of 4 bytes, so a 1001
                // pixel mono row has a stride of 1004.
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                IntPtr scan = bitmapData.Scan0;
                // frameBytes comes from the SDK frame header and is used only by the single block
                // copy.
                int frameBytes = (int)refFrame.uBytes;
                if (_transform != DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.None)
                {
                    // The enum cast assumes CameraTransformEnum values sit one above their
                    // DalreNo_Enum_RotationType match, with None at the bottom; reordering either
                    // enum silently changes the rotation applied.
                    DalreNo_Enum_RotationType type = (DalreNo_Enum_RotationType)(_transform - 1);
                    double transformStart = CpuClock.Current;
                    byte* pDataSourcePtr = (byte*)pBuffer.ToPointer();
                    byte* pDataDestPtr = (byte*)scan.ToPointer();
                    // The rotation reads source rows with srcStride and writes destination rows
                    // with bitmapData.Stride, so padding on either side does not shift pixels.
                    DALRENOHelper.ImageRotationFunction(pDataSourcePtr, refFrame.iWidth, refFrame.iHeight, srcStride, channels, type, bitmapData.Stride, pDataDestPtr);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteInfo(VPModule.Null, "Balser", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - transformStart) * 1000.0} ms.");
                    }
                }
                else if (bitmapData.Stride == srcStride)
                {
                    // The byte count comes from the frame header's uBytes, not from stride times
                    // height, so it must match the bitmap size. That only holds when the stride
                    // equals the row length, which the test above checks.
                    CopyMemory(scan, pBuffer, (uint)frameBytes);
                }
                else
                {
                    // Each row copies the smaller of the source row length and the stride, so the
                    // padding bytes are never read from the source or written past the destination
                    // row.
                    int rowCopyBytes = Math.Min(srcStride, bitmapData.Stride);
                    // Worked example: a 1001 pixel wide mono frame has srcStride 1001 and stride
                    // 1004. Each row copies 1001 bytes, from pBuffer plus j times 1001 to Scan0
                    // plus j times 1004.
                    for (int j = 0; j < bitmap.Height; j++)
                    {
                        Buffer.MemoryCopy((void*)(pBuffer + j * srcStride), (void*)(bitmapData.Scan0 + j * bitmapData.Stride), rowCopyBytes, rowCopyBytes);
                    }
                }

                // The bits are unlocked before the bitmap is shared, because GDI+ refuses to lock
                // an already locked bitmap again.
                bitmap.UnlockBits(bitmapData);
                // bitmap1 keeps the last frame for GetImageDataFromCallbackBuffer, while bitmap is
                // taken and cleared by the snapshot path in OnGrabImage.
                bitmap1 = bitmap;
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", $"Sn={CameraInfo.SN} Frame ImageToBitmap TimeUsed={(CpuClock.Current - current) * 1000.0} ms.");
                }

                if (bitmap != null)
                {
                    // bitmap and bitmap1 now refer to the same Bitmap instance, which is also
                    // passed to BitmapToImageData for ImageArrived.
                    IImageData image = BitmapToImageData(bitmap);
                    // OnImageArrived runs subscribers on this SDK thread before the finally block
                    // sets the wait event, so a waiting snapshot wakes only after every handler
                    // returns.
                    OnImageArrived(image);
                }
                else
                {
                    bitmap = null;
                    RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700034", "Sn=" + CameraInfo.SN + " ImageCallbackFunc ImageToBitmap Is Null");
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text and is not rethrown into the SDK
                // thread.
                RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700034", $"Sn={CameraInfo.SN} ImageCallbackFunc Failed.Ex:{ex}");
            }
            finally
            {
                // The wait event is set in finally so that a snapshot waiting in OnGrabImage or
                // GetImageDataFromCallbackBuffer wakes up even if the conversion throws. In that
                // case the waiter finds bitmap null or holding the previous frame.
                _snapImageWaitEvent.Set();
                // In hardware trigger mode the source is switched to software and then straight
                // back to line 1 after every frame. Both steps stay in this order so the camera
                // ends up armed on line 1.
                if (_triggerMode == CameraTriggerModeEnum.On && _triggerSource == CameraTriggerSourceEnum.Hardware)
                {
                    _status = DVPCamera.dvpSetTriggerSource(m_handle, dvpTriggerSource.TRIGGER_SOFTWARE);
                    _status = DVPCamera.dvpSetTriggerSource(m_handle, dvpTriggerSource.TRIGGER_LINE1);
                }

                if (InstanceLogBase.IsDebugEnable)
                {
                    DateTime now2 = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", $"Sn={CameraInfo.SN} ImageCallbackFunc done FrameNum={refFrame.uFrameID} FrameLen={refFrame.uBytes} TriggerIndex={refFrame.uTriggerId}, timeused={(now2 - now).TotalMilliseconds}.");
                }
            }

            // The callback always returns 1, whether conversion worked or failed; failures are
            // only logged.
            return 1;
        }

        [Obsolete("未使用")]
        private IImageData GetImageDataFromFrameData(uint handle, ref dvpFrame refFrame, IntPtr pBuffer)
        {
            _status = DVPCamera.dvpGetFrame(handle, ref refFrame, ref pBuffer, 4000u);
            Bitmap bitmap;
            if (refFrame.format == dvpImageFormat.FORMAT_MONO)
            {
                bitmap = GetBitmap(refFrame.iWidth, refFrame.iHeight, PixelFormat.Format8bppIndexed);
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
                    bitmap.Palette = palette;
                }
            }
            else
            {
                bitmap = (BitmapPool.Rent(refFrame.iWidth, refFrame.iHeight, DALMELIO.Core.PixelFormat.Format24bppRgb).Control as Bitmap);
            }

            if (bitmap == null)
            {
                return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("ImageToBitmap Convert Failed");
            }

            return BitmapToImageData(bitmap);
        }

        private IImageData OnGrabImage(int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", "Sn=" + CameraInfo.SN + " OnGrabImage start.");
            }

            lock (_bufferlock)
            {
                // While grabbing is on, a snapshot just waits for the next streamed frame instead
                // of firing a soft trigger.
                if (IsGrabbing)
                {
                    // AcquisitionMode is written and StartPlay_Click makes sure the stream runs.
                    // RetrieveImage then waits for the next frame while _bufferlock is still held.
                    AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                    StartPlay_Click();
                    return RetrieveImage(timeout);
                }

                // Snapshot path: turn on triggering, start the stream, reset the event before
                // firing so that a frame from earlier cannot satisfy this wait, then fire one soft
                // trigger.
                TriggerMode_CheckedChanged(state: true);
                // If the stream was running, TriggerMode_CheckedChanged leaves it stopped and this
                // call restarts it. If it was stopped, TriggerMode_CheckedChanged already started
                // it and this call does nothing.
                StartPlay_Click();
                _softTriggerManager.Enable();
                _snapImageWaitEvent.Reset();
                _softTriggerManager.SoftTrigger(this);
                // This records that a soft trigger snapshot happened, which the TriggerSource
                // setter checks when switching to Hardware.
                _isSoftTrigger = true;
                // timeout is in milliseconds. On timeout the stream is stopped, but triggering is
                // left on.
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    StopPlay_Click();
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done timeout.");
                    }

                    return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("SnapImageTimeOut");
                }

                StopPlay_Click();
                // The frame is taken from the field and the field cleared, so the next snapshot
                // cannot return the same bitmap twice.
                Bitmap bitmap = this.bitmap;
                this.bitmap = null;
                if (bitmap == null)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done image is null.");
                    }

                    return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("SnapImageFailed");
                }

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done.");
                }

                return BitmapToImageData(bitmap);
            }
        }

        private IImageData BitmapToImageData(Bitmap bmp)
        {
            // Wraps the bitmap together with its own width and height and the Bitmap image type.
            return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl(bmp, bmp.Width, bmp.Height, DALMELIO.Models.Base.Specific.Device.ImageType.Bitmap);
        }

        protected virtual void OnImageArrived(IImageData image)
        {
            // The null-conditional call means that with no subscribers, the arrival notice is
            // simply skipped.
            this.ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        protected virtual void OnConnectionLost()
        {
            this.ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        private IImageData RetrieveImage(int timeout)
        {
            return GetImageDataFromCallbackBuffer(timeout);
        }

        private IImageData GetImageDataFromCallbackBuffer(int timeout)
        {
            lock (_bufferlock)
            {
                // Reset before waiting, so only a frame arriving after this call ends the wait.
                // The lock is re-entrant, so being called from inside OnGrabImage's lock does not
                // deadlock.
                _snapImageWaitEvent.Reset();
                if (!_snapImageWaitEvent.WaitOne(timeout))
                {
                    return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("Get Do3ThinkRobot Image timeout. Error:" + GetErrorMessage(-1000));
                }

                // Outside grabbing the stream is stopped once a frame has arrived; while grabbing
                // it keeps running.
                if (!IsGrabbing)
                {
                    StopPlay_Click();
                }

                // Unlike bitmap in OnGrabImage, bitmap1 is not cleared, so grabbing and snapshot
                // callers can both read the latest frame.
                if (bitmap1 != null)
                {
                    return BitmapToImageData(bitmap1);
                }

                return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("Get Do3ThinkRobot Image Failed. Error:" + GetErrorMessage(-1000));
            }
        }

        private string GetErrorMessage(int errorCode)
        {
            return Do3ThinkHelper.GetErrorMessage(errorCode);
        }

        /// <summary>
        /// Trigger state can only be changed while the stream is stopped. The stream is stopped if
        /// it was running, and then started only if it had not been running before.
        /// </summary>
        private void TriggerMode_CheckedChanged(bool state)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Null, "Do3ThinkCamera", $"Sn={CameraInfo.SN} TriggerMode_CheckedChanged starte={state}.");
            }

            if (IsValidHandle(m_handle))
            {
                _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                // A failed state query is only logged, and the cached _streamState from an earlier
                // call then decides whether to stop now and start later.
                if (_status != dvpStatus.DVP_STATUS_OK)
                {
                    RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700039", "dvpGetStreamState failed.");
                }

                if (_streamState == dvpStreamState.STATE_STARTED)
                {
                    _status = DVPCamera.dvpStop(m_handle);
                    if (_status != dvpStatus.DVP_STATUS_OK)
                    {
                        RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700035", "dvpStop failed.");
                    }
                }

                // state true turns triggering on and false turns it off. A failure is logged, and
                // the start decision below still runs.
                _status = DVPCamera.dvpSetTriggerState(m_handle, state);
                if (_status != dvpStatus.DVP_STATUS_OK)
                {
                    RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700035", "dvpSetTriggerState failed.");
                }

                // This restarts the stream only when it was not running on entry. A stream that
                // was running stays stopped after the trigger state changes.
                if (_streamState != dvpStreamState.STATE_STARTED)
                {
                    _status = DVPCamera.dvpStart(m_handle);
                    if (_status != dvpStatus.DVP_STATUS_OK)
                    {
                        RunningLog.WriteError(VPModule.Null, "Camera", "Do3Think", "0x00700035", "dvpStart failed.");
                    }
                }
            }
        }

        /// <summary>
        /// With the pool in use, the bitmap is rented from BitmapPool and reused across frames;
        /// otherwise a new bitmap is allocated each time. Any format other than 24bpp RGB maps to
        /// the pool's 8bpp indexed format.
        /// </summary>
        private Bitmap GetBitmap(int weight, int height, PixelFormat pf)
        {
            Bitmap bitmap = null;
            if (_useMemoryPool)
            {
                DALMELIO.Core.PixelFormat format = DALMELIO.Core.PixelFormat.Format8bppIndexed;
                if (pf != PixelFormat.Format24bppRgb)
                {
                    if (pf == PixelFormat.Format8bppIndexed)
                    {
                        format = DALMELIO.Core.PixelFormat.Format8bppIndexed;
                    }
                }
                else
                {
                    format = DALMELIO.Core.PixelFormat.Format24bppRgb;
                }

                bitmap = (BitmapPool.Rent(weight, height, format).Control as Bitmap);
            }
            else
            {
                // Without the pool, pf goes to the Bitmap constructor unchanged, so a new bitmap
                // is allocated for every frame.
                bitmap = new Bitmap(weight, height, pf);
            }

            return bitmap;
        }

        /// <summary>
        /// Any SDK error counts as an invalid handle, so callers treat a failed query the same as a
        /// closed camera.
        /// </summary>
        public bool IsValidHandle(uint handle)
        {
            bool pbValid = false;
            // This writes _status, so any status a caller set just before calling here is
            // replaced.
            _status = DVPCamera.dvpIsValid(handle, ref pbValid);
            if (_status == dvpStatus.DVP_STATUS_OK)
            {
                return pbValid;
            }

            return false;
        }

        public int BatchPoint { get; set; }

        public string Format
        {
            get => _pixelFormat;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", "Set Format " + value + ".");
                }

                // The pixel format is changed with triggering held off; the HoldTriggerMode scope
                // restores the previous mode when it is disposed.
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.Off))
                {
                    // With no offered formats, for example before GetPixelFormat has run, the
                    // setter changes nothing.
                    if (_formatIndex.Count > 0)
                    {
                        // A name's position in Values is also its position in _formatIndex, so the
                        // two lists must stay in step. An unknown name skips the set but still
                        // reads the selection back.
                        int valueIndex = Features.PixelFormat.Values.IndexOf(value);
                        if (valueIndex != -1)
                        {
                            _status = DVPCamera.dvpSetTargetFormatSel(m_handle, _formatIndex[valueIndex]);
                        }

                        // The selection is read back from the camera, so _pixelFormat reflects
                        // what the device accepted and not what was requested.
                        uint pnValue = 0u;
                        DVPCamera.dvpGetTargetFormatSel(m_handle, ref pnValue);
                        int selectedIndex = _formatIndex.IndexOf(pnValue);
                        // The range check keeps an unlisted selection or a shorter Values list
                        // from throwing, and in that case _pixelFormat keeps its old value.
                        if (selectedIndex != -1 && selectedIndex < Features.PixelFormat.Values.Count)
                        {
                            _pixelFormat = Features.PixelFormat.Values[selectedIndex];
                        }
                    }
                }
            }
        }

        private bool IsColor
        {
            get
            {
                string text = _pixelFormat?.ToLower();
                if (!(text?.Contains("color") == true))
                {
                    if (!(text?.Contains("yur") == true))
                    {
                        return (text?.Contains("rg") ?? false) || (text?.Contains("bayer") ?? false);
                    }

                    return true;
                }

                return true;
            }
        }

        public double Exposure
        {
            get => _exposure;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set Exposure {value}.");
                }

                try
                {
                    DateTime now = DateTime.Now;
                    // The value is written and then read back with GetExposure(false), so the
                    // getter returns what the camera reports, not what was asked for. Exceptions
                    // are logged at info level and not rethrown.
                    SetExposure(value);
                    DateTime now2 = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Exposure", $" Set Exposure time used = {(now2 - now).TotalMilliseconds}");
                    }

                    GetExposure(fromConnect: false);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Exposure", $" Get Exposure time used = {(DateTime.Now - now2).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteInfo(VPModule.Null, "Set Exposure", " Set Exposure exception with " + ex.Message);
                }
            }
        }

        public double Gain
        {
            get => _Gain;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set Gain {value}.");
                }

                try
                {
                    DateTime now = DateTime.Now;
                    // Same write and read-back sequence as Exposure, using SetGain and then
                    // GetGain(false).
                    SetGain(value);
                    DateTime now2 = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Gain", $" Set Gain time used = {(now2 - now).TotalMilliseconds}");
                    }

                    GetGain(fromConnect: false);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Gain", $" Get Gain time used = {(DateTime.Now - now2).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteInfo(VPModule.Null, "Set Gain", " Set Gain exception with " + ex.Message);
                }
            }
        }

        public double Gamma
        {
            get => _Gamma;
            set
            {
                try
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set Gamma {value}.");
                    }

                    DateTime now = DateTime.Now;
                    // Same write and read-back sequence for gamma; here the first debug log also
                    // sits inside the try.
                    SetGamma(value);
                    DateTime now2 = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Gamma", $" Set Gamma time used = {(now2 - now).TotalMilliseconds}");
                    }

                    GetGamma(fromConnect: false);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Null, "Set Gamma", $" Get Gamma time used = {(DateTime.Now - now2).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteInfo(VPModule.Null, "Set Gamma", " Set Gamma exception with " + ex.Message);
                }
            }
        }

        public double AutoTargetValue { get; set; }

        public bool AutoAOIUsageWhiteBalance { get; set; }

        public double LineDebouncerTime { get; set; }

        public int X
        {
            get => _OffsetX;
            set
            {
                // Each ROI property writes through its SetRoi method and then calls GetRoi(false),
                // which refreshes the cached value and the crop limits from the camera.
                SetRoiX(value);
                GetRoi(fromConnect: false);
            }
        }

        public int Y
        {
            get => _OffsetY;
            set
            {
                SetRoiY(value);
                GetRoi(fromConnect: false);
            }
        }

        public int Width
        {
            get => _Width;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set Width {value}.");
                }

                // The read-back matters here because the new width changes CropX.MaxValue, which
                // is the sensor width minus the width.
                SetRoiWidth(value);
                GetRoi(fromConnect: false);
            }
        }

        public int Height
        {
            get => _Height;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set Height {value}.");
                }

                SetRoiHeight(value);
                GetRoi(fromConnect: false);
            }
        }

        public int AutoAOIOffsetX { get; set; }

        public int AutoAOIOffsetY { get; set; }

        public int AutoAOIWidth { get; set; }

        public int AutoAOIHeight { get; set; }

        public DALMELIO.Models.Base.Specific.Device.CameraExposureAutoEnum AutoExposureType
        {
            get => _exposureAuto;
            set
            {
                // The setter passes value to SetExposureAuto, which sends it as the AE target. The
                // getter keeps returning _exposureAuto, which only GetExposure writes.
                SetExposureAuto(ref _exposureAuto, "ExposureAuto", value, CameraHelper.ConvertExposureAutoToString, CameraHelper.ConvertExposureAutoFromString);
            }
        }

        public CameraTriggerSourceEnum TriggerSource
        {
            get => _triggerSource;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set TriggerSource {value}.");
                }

                bool pbState = false;
                // Only the status of this query gates the change. pbState itself is not examined,
                // so the source is set whether triggering is on or off.
                _status = DVPCamera.dvpGetTriggerState(m_handle, ref pbState);
                _triggerSource = value;
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    if (value == CameraTriggerSourceEnum.Hardware)
                    {
                        _status = DVPCamera.dvpSetTriggerSource(m_handle, dvpTriggerSource.TRIGGER_LINE1);
                        _status = DVPCamera.dvpGetStreamState(m_handle, ref _streamState);
                        // Switching to hardware restarts the stream if the last capture was a soft
                        // trigger or the stream is stopped, and it clears the soft trigger flag.
                        if (_isSoftTrigger || _streamState == dvpStreamState.STATE_STOPED)
                        {
                            _status = DVPCamera.dvpStart(m_handle);
                            _isSoftTrigger = false;
                        }
                    }
                    else
                    {
                        _status = DVPCamera.dvpSetTriggerSource(m_handle, dvpTriggerSource.TRIGGER_SOFTWARE);
                    }
                }
            }
        }

        public CameraTriggerActivationEnum TriggerActivation
        {
            get => _triggerActivation;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set TriggerActivation {value}.");
                }

                bool pbState = false;
                // Same gating as TriggerSource. RisingEdge selects rising edge input, and every
                // other activation value selects falling edge.
                _status = DVPCamera.dvpGetTriggerState(m_handle, ref pbState);
                _triggerActivation = value;
                if (_status == dvpStatus.DVP_STATUS_OK)
                {
                    if (value == CameraTriggerActivationEnum.RisingEdge)
                    {
                        _status = DVPCamera.dvpSetTriggerInputType(m_handle, dvpTriggerInputType.TRIGGER_INPUT_RISE);
                    }
                    else
                    {
                        _status = DVPCamera.dvpSetTriggerInputType(m_handle, dvpTriggerInputType.TRIGGER_INPUT_FALL);
                    }
                }
            }
        }

        /// <summary>
        /// Plain stored value; StartGrabbing writes it, and no SDK call here reads it or sends it
        /// to the camera.
        /// </summary>
        public DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum TriggerSelector { get; set; }

        public DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum TriggerMode
        {
            get => _triggerMode;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Null, "Do3Think", $"Set TriggerMode {value}.");
                }

                bool pbState = false;
                // The camera's current trigger state goes into pbState. The query status is not
                // checked, so a failed query leaves pbState false.
                _status = DVPCamera.dvpGetTriggerState(m_handle, ref pbState);
                // The cache is updated before any camera change, and Features.HardTrigger is
                // marked supported whichever mode is chosen.
                _triggerMode = value;
                Features.HardTrigger.IsSupported = true;
                if (_triggerMode == CameraTriggerModeEnum.On)
                {
                    // Triggering is only switched on here when the camera reports it off, which
                    // avoids a needless stop and start.
                    if (!pbState)
                    {
                        // StopPlay_Click leaves the stream stopped, so
                        // TriggerMode_CheckedChanged(true) enables triggering and then starts the
                        // stream again.
                        StopPlay_Click();
                        TriggerMode_CheckedChanged(state: true);
                    }

                    AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                }
                else
                {
                    // Off does not call dvpSetTriggerState; it only writes SingleFrame
                    // acquisition. Callers such as StartGrabbing turn triggering off at the camera
                    // through TriggerMode_CheckedChanged(false).
                    AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
                }
            }
        }

        public int HardImageNum { get; set; }

        public double TriggerDelay { get; set; }

        public bool IsStroboscopicPhoto { get; set; }

        public string StroboscopicOutput { get; set; }

        public double AcquisitionFrequency { get; set; }

        public DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum AcquisitionMode
        {
            get
            {
                int pnVal = 0;
                uint pnSize = 0u;
                // A failed query leaves pnVal at 0, and that 0 is then cast directly to
                // CameraAcquisitionModeEnum.
                DVPCamera.dvpGetEnumValue(m_handle, "AcquisitionMode", ref pnVal, null, ref pnSize);
                return (CameraAcquisitionModeEnum)pnVal;
            }
            set
            {
                // The enum's numeric value is written as it is, and the SDK status is not kept.
                DVPCamera.dvpSetEnumValue(m_handle, "AcquisitionMode", (int)value);
            }
        }

        public CameraScanTypeEnum ScanType => CameraScanTypeEnum.Area;

        public bool IsOpen { get; set; }

        public bool IsConnected { get; set; }

        /// <summary>
        /// StartGrabbing sets this from the real stream state, and StopGrabbing clears it.
        /// OnGrabImage and GetImageDataFromCallbackBuffer use it to choose between the streaming
        /// path and the snapshot path.
        /// </summary>
        public bool IsGrabbing { get; set; }

        /// <summary>
        /// Getter only, but the Get methods and LoadParamFromCamera fill the returned object in
        /// place.
        /// </summary>
        public CameraFeatures Features { get; }

        public IVPCameraInfo CameraInfo { get; set; }

        public string LineSelector { get; set; }

        public string LineMode { get; set; }

        public string LineSource { get; set; }

        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;

        public DALMELIO.Models.Base.Specific.Device.CameraTransformEnum Transform
        {
            get => _transform;
            set
            {
                // The new value takes effect from the next frame, because ImageCallbackFunc reads
                // _transform at the start of each conversion. No lock is taken between this setter
                // and the SDK thread.
                _transform = value;
            }
        }
    }
}
