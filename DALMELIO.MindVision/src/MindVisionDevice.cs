/*
 * Drives an industrial camera through the MvApi SDK: it opens a device handle, configures output
 * format, resolution and trigger settings, and turns each frame delivered by the SDK's capture
 * callback into a Bitmap wrapped as image data. Open and Connect both run the same setup sequence,
 * and Open also bounds CameraInit with a ten-second timeout. After setup, LoadParamRangeFromCamera
 * fills the shared Features object with the limits that the property setters later clamp against.
 * ImageCaptureCallback publishes each frame into two fields and signals a wait event. GrabImage
 * then reads one of them: it polls bitmap1 while grabbing, or fires a software trigger and waits
 * on the event otherwise. The connection callback clears IsOpen and IsConnected when the camera
 * drops, raises ConnectionLost and releases the handle.
 */
using static WelmeFen.BasicFunctions;
using MVSDK;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// Represents a camera controller for MindVision industrial cameras.
    /// </summary>
    public class MindVisionDevice : IVPCameraDevice
    {
        #region Fields
        /// <summary>
        /// Same object as CameraInfo but typed as MindVisionCameraInfo, so Open and Connect can
        /// read its DeviceInfo for CameraInit; UpdateCameraInfo replaces both together.
        /// </summary>
        private MindVisionCameraInfo _cameraInfo;

        /// <summary>
        /// The device handle identifier for the camera.
        /// </summary>
        public int _device;

        /// <summary>
        /// Contains the camera capability information including supported features and ranges.
        /// </summary>
        protected tSdkCameraCapbility _tCameraCapability;

        /// <summary>
        /// Contains the image resolution properties of the camera.
        /// </summary>
        protected tSdkImageResolution _tImageResolution;

        /// <summary>
        /// Event handler for image capture callbacks from the camera SDK.
        /// </summary>
        protected CAMERA_SNAP_PROC _captureCallback;

        /// <summary>
        /// Context pointer for the image capture callback.
        /// </summary>
        protected IntPtr _iCaptureCallbackCtx;

        /// <summary>
        /// Callback handler for camera connection status changes.
        /// </summary>
        protected CAMERA_CONNECTION_STATUS_CALLBACK _connectionCallback;

        /// <summary>
        /// Context pointer for the connection status callback.
        /// </summary>
        protected IntPtr _iConnectionCallbackCtx;
        /// <summary>
        /// Taken only by StartGrabbing, so its checks of the open, connected and grabbing flags and
        /// its switch to continuous mode happen as one step against other StartGrabbing calls.
        /// </summary>
        private readonly object _snaplock = new object();        // sync lock for snapping
        /// <summary>
        /// Held by OnGrabImage for the whole snap or poll, so concurrent GrabImage callers queue
        /// one after another; GetImageDataFromCallbackBuffer takes it again, which works because
        /// Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object _bufferlock = new object();      // sync lock for snapping
        /// <summary>
        /// Holds "Mono8" or a colour name depending only on the sensor's mono flag; GetPixelFormat
        /// sets "RGB24", while the Format setter stores "BGR24".
        /// </summary>
        private string _pixelFormat;
        /// <summary>
        /// Cached device values that getters refresh from the camera and setters update after
        /// reading back what the camera accepted.
        /// </summary>
        private double _exposure;
        private double _gamma;
        private double _gain;
        private int _width;
        private int _height;
        private int _offsetX;
        private int _offsetY;
        private MindVisionEnum.MVTriggerModeEnum _triggerMode;
        private MindVisionEnum.MVTriggerActivationEnum _triggerActivation;
        private double _triggerDelay;
        /// <summary>
        /// Read by every capture callback: Rotate90 and Rotate270 swap the bitmap's width and
        /// height, and any value other than None sends the frame through the rotation helper
        /// instead of a plain copy.
        /// </summary>
        private CameraTransformEnum _transform = CameraTransformEnum.None;
        private CameraExposureAutoEnum _exposureAuto = CameraExposureAutoEnum.Continuous;
        /// <summary>
        /// Returned unchanged by GetLineDebouncerTime until the LineDebouncerTime getter or setter
        /// succeeds against the camera and replaces it.
        /// </summary>
        private double _lineDebouncerTimee = 1000;
        /// <summary>
        /// Latest frame from the capture callback for the software-trigger path; OnGrabImage takes
        /// it and sets it to null, so a later snap cannot return the same frame again.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Same Bitmap reference as bitmap, set after the pixels are copied and unlocked; the
        /// continuous-grab poll in GetImageDataFromCallbackBuffer waits for it to become non-null
        /// and then clears it.
        /// </summary>
        private Bitmap bitmap1;
        /// <summary>
        /// Drives software-trigger snaps: OnGrabImage enables it and calls SoftTrigger, and
        /// StartGrabbing resets and disables it before switching to continuous acquisition.
        /// </summary>
        internal MindVisionSoftTriggerManager _softTriggerManager;
        private bool _isLostConnection;
        /// <summary>
        /// Manual-reset event: OnGrabImage resets it before each software trigger and the capture
        /// callback sets it in its finally block, so a waiting snap is released even when frame
        /// conversion throws.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Chooses between renting bitmaps from BitmapPool and allocating a new Bitmap per frame;
        /// the constructor overwrites the default from application settings.
        /// </summary>
        bool _useMemoryPool = true;

        /// <summary>
        /// Backs the read-only IOInfos property; nothing in this class adds entries to it.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        #endregion

        #region Events

        /// <summary>
        /// Occurs when an image has been captured and is available for processing.
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;

        /// <summary>
        /// Occurs when the camera connection has been lost.
        /// </summary>
        public event EventHandler ConnectionLost;

        #endregion



        #region Constructors
        /// <summary>
        /// Initializes a new instance of the MindVisionCamera class.
        /// </summary>
        /// <param name="info">The camera information used to identify and configure the camera.</param>
        public MindVisionDevice(CameraFeatures features, MindVisionCameraInfo info)
        {
            // Features is get-only, so this object is the single instance that
            // LoadParamRangeFromCamera and the property setters read and update for the device's
            // lifetime.
            Features = features;
            CameraInfo = info;
            _cameraInfo = info;
            _softTriggerManager = new MindVisionSoftTriggerManager();
            // Pooling is on when the setting is missing, because the default passed is "1"; any
            // other stored string turns it off and makes GetBitmap allocate a fresh Bitmap for
            // every frame.
            _useMemoryPool = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
        }

        /// <summary>
        /// Updates the camera info with the new device information.
        /// </summary>
        /// <param name="info"></param>
        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            // The as cast gives null for an info object of another type, and it sets both
            // CameraInfo and the typed copy to null in that case.
            CameraInfo = info as MindVisionCameraInfo;
            _cameraInfo = info as MindVisionCameraInfo;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes the camera connection and releases all resources.
        /// </summary>
        public void Close()
        {
            // Close, Destroy and DisConnect all end in the same handle release, so any of them can
            // end a session.
            DisConnect();
        }

        /// <summary>
        /// Connects to the camera with the specified settings.
        /// </summary>
        public void Connect()
        {
            // Returns early when either flag is already set, so a second Connect never runs
            // CameraInit on a live handle.
            if (IsOpen || IsConnected)
            {
                return;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} start.");
            }

            CameraSdkStatus status = CameraSdkStatus.CAMERA_STATUS_SUCCESS;
            var deviceInfo = _cameraInfo.DeviceInfo;
            // Unlike Open, this call runs on the caller's thread with no timeout, so Connect
            // blocks for as long as the SDK takes to initialise.
            status = MvApi.CameraInit(ref deviceInfo, -1, -1, ref _device);

            if (status == CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                status = MvApi.CameraGetCapability(_device, out _tCameraCapability);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraGetCapability status= {status}.");
                }
                CAMERA_SNAP_PROC pCaptureCallback = null;
                // The delegate is kept in a field so it stays reachable while native code holds a
                // pointer to it; a delegate held only in a local could be garbage collected, and a
                // later frame callback would then call into freed memory.
                _captureCallback = new CAMERA_SNAP_PROC(ImageCaptureCallback);
                status = MvApi.CameraSetCallbackFunction(_device, _captureCallback, _iCaptureCallbackCtx, ref pCaptureCallback);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraSetCallbackFunction status= {status}.");
                }
                // Kept in a field for the same reason as the capture delegate: the SDK calls it
                // later when the connection drops or returns.
                _connectionCallback = new CAMERA_CONNECTION_STATUS_CALLBACK(CameraConnectionEventCallbak);
                status = MvApi.CameraSetConnectionStatusCallback(_device, _connectionCallback, _iConnectionCallbackCtx);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraSetConnectionStatusCallback status= {status}.");
                }
                // Set output format based on sensor type
                if (_tCameraCapability.sIspCapacity.bMonoSensor != 0)
                {
                    status = MvApi.CameraSetIspOutFormat(_device, 0x01080001u);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraSetIspOutFormat status= {status}.");
                    }
                }
                else
                {
                    status = MvApi.CameraSetIspOutFormat(_device, 0x02180014u);
                }
                //  Set the maximum image resolution
                status = MvApi.CameraGetImageResolution(_device, out var resolution);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraGetImageResolution status= {status}.");
                }
                // Each step below writes its result into status, so the failure check after the
                // mirror call sees only that call's result; earlier results reach only the debug
                // log.
                resolution.iIndex = 0xFF;
                status = MvApi.CameraSetImageResolution(_device, ref resolution);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} CameraSetImageResolution status= {status}.");
                }
                // Turn off automatic exposure (manually control exposure times by software)
                status = MvApi.CameraSetAeState(_device, 0);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetAeState status= {status}.");
                }
                // Switches the SDK's lookup table mode to 0 before capture starts.
                status = MvApi.CameraSetLutMode(_device, 0);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetLutMode status= {status}.");
                }
                status = MvApi.CameraSetHardwareMirror(_device, 1, 1);

                // Both flags are set before the check so that DisConnect, which tests IsConnected,
                // takes its full teardown branch, and so that LoadParamRangeFromCamera, which
                // requires IsOpen, actually loads the ranges.
                IsOpen = true;
                IsConnected = true;
                if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    DisConnect();
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700018", $"Connect camera {CameraInfo.SN} failed with LoadParamRangeFromCamera status= {status}");
                }
                else
                {
                    try
                    {
                        // Ranges are loaded before CameraPlay starts streaming; if either call
                        // throws, the handle is released and the flags are cleared again.
                        LoadParamRangeFromCamera();
                        MvApi.CameraPlay(_device);
                    }
                    catch (Exception ex)
                    {
                        DisConnect();
                        RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700018", $"Connect camera {CameraInfo.SN} failed with LoadParamRangeFromCamera exception, Ex={ex.Message}");
                    }
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Connect camera {CameraInfo.SN} done.");
            }
        }

        /// <summary>
        /// Destroys the camera instance and releases all resources.
        /// </summary>
        public void Destroy()
        {
            // Same teardown as Close; events and callbacks registered with the SDK are not touched
            // here.
            DisConnect();
        }

        /// <summary>
        /// Disables stroboscopic lighting feature if supported by the camera.
        /// </summary>
        public void DisableStroboscopic()
        {

        }

        /// <summary>
        /// Disconnects from the camera and cleans up resources.
        /// </summary>
        public void DisConnect()
        {
            // When the connected flag is set, the handle is cleared, stopped and uninitialised and
            // both flags are cleared, with no exception handling.
            if (IsConnected)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Disconnect camera {CameraInfo.SN}.");
                }
                // A handle value of 0 means no device is held, so this teardown is skipped after
                // an earlier release.
                if (_device != 0)
                {
                    MvApi.CameraClearBuffer(_device);
                    MvApi.CameraStop(_device);
                    MvApi.CameraUnInit(_device);
                    // Zeroing the handle makes a repeated DisConnect a no-op for the SDK, and
                    // later MvApi calls receive 0 instead of a released handle.
                    _device = 0;
                }
                IsOpen = false;
                IsConnected = false;
            }
            else
            {
                // Reached after the lost-connection callback has already cleared the flags while
                // the handle is still held, or when Open's timed-out init finishes late.
                if (_device != 0)
                {
                    // Exceptions from releasing a handle the SDK may already consider gone are
                    // swallowed, so the cleanup never throws to its caller.
                    try
                    {
                        MvApi.CameraClearBuffer(_device);
                        MvApi.CameraStop(_device);
                        MvApi.CameraUnInit(_device);
                        _device = 0;
                        
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Handles camera connection status change events.
        /// </summary>
        /// <param name="hCamera">The camera handle.</param>
        /// <param name="MSG">The message type indicating connection status.</param>
        /// <param name="uParam">Additional parameter for the connection event.</param>
        /// <param name="pContext">Context pointer for the callback.</param>
        private void CameraConnectionEventCallbak(int hCamera, uint MSG, uint uParam, IntPtr pContext)
        {
             // A message value of 0 is the lost-connection case; every other value is handled as a
             // reconnect.
             if (MSG == 0)
            {
                // When the camera is disconnected, this callback is executed and the camera handle will no longer be available.
                // Subsequent operations on the camera handle will return an error code.
                // You can also destroy the camera handle here.
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Camera Lost connection {CameraInfo.SN}.");
                }                
                // The flags are cleared before DisConnect runs, so DisConnect takes its guarded
                // branch: the calls that release the handle are wrapped in a try and errors are
                // ignored.
                IsOpen = false;
                IsConnected = false;
                // Subscribers see IsOpen and IsConnected already false, and the handle is still
                // non-zero during their handlers because DisConnect runs afterwards.
                OnConnectionLost();
                DisConnect();
            }
            else
            {
                // When the camera is reconnected, this callback is executed.
                // The previous camera handle can continue to be used.
                // The camera parameters will be restored to their original values.
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Camera re- connection {CameraInfo.SN} with uParam={uParam}.");
                }
                // Only the flags are restored here; settings are not reapplied and
                // LoadParamRangeFromCamera is not rerun.
                IsOpen = true;
                IsConnected = true;
            }
            // Only a lost connection raises ConnectionLost and releases the handle. After a
            // reconnect the handle stays in use.
            return;
        }

        /// <summary>
        /// Enables stroboscopic lighting to minimize motion blur.
        /// </summary>
        /// <param name="lineSelector">The line selector for stroboscopic control.</param>
        /// <returns>True if successfully enabled; otherwise, false.</returns>
        public bool EnableStroboscopic(string lineSelector)
        {
            // Always reports failure and makes no camera call.
            return false;
        }

        /// <summary>
        /// Executes a software trigger for the camera.
        /// </summary>
        public void ExecuteSoftwareTrigger()
        {            
            // Execute the software trigger.
            if (MvApi.CameraSoftTriggerEx(_device, 0) != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                // A failed trigger is only logged; nothing is thrown, so a snap waiting on the
                // frame ends by its own timeout.
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700044", $"Execute software trigger failed.");
            }
		}

        /// <summary>
        /// Captures an image within the specified timeout period.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds for image capture.</param>
        /// <returns>An IImageData object containing the captured image, or null if capture fails.</returns>
        public IImageData GrabImage(int timeout)
        {
            // Image data is always returned, never null: failures come back as ImageDataImpl
            // objects that carry an error string.
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// Opens the camera connection and prepares it for use.
        /// </summary>
        public void Open()
        {
            // Unlike Connect, the start message is logged before the already-open check, so it
            // also appears for calls that return at once.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} start.");
            }
            if (IsOpen || IsConnected)
            {
                return;
            }
            CameraSdkStatus status = CameraSdkStatus.CAMERA_STATUS_SUCCESS;
            // The token cancels itself after ten seconds and serves both as the Task.Run token and
            // as the limit for the wait below.
            CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            bool isCanceled = false;
            var deviceInfo = _cameraInfo.DeviceInfo;
            // The lambda writes status and _device from the worker thread; they are read only
            // after the wait returns normally.
            var task = Task.Run(() => {
                status = MvApi.CameraInit(ref deviceInfo, -1, -1, ref _device);
            }, cts.Token);
            try
            {
                // Wait with a token throws OperationCanceledException when the ten seconds elapse,
                // even though CameraInit itself keeps running on the worker.
                task.Wait(cts.Token);
            }
            catch (OperationCanceledException)
            {
                // The flag makes Open return without touching a handle that the worker may still
                // be filling in.
                isCanceled = true;
                // A handle that the init opens after the wait gave up is released when it finishes.
                task.ContinueWith(t => DisConnect());
                // The status is cast from a raw number and is not read again, because the
                // isCanceled return comes first.
                status = (CameraSdkStatus)(-12);
            }
            finally
            {
                cts.Dispose();
            }

            // On timeout Open returns with IsOpen and IsConnected still false and no error logged,
            // so callers see this only through the flags.
            if (isCanceled)
            {
                return;
            }
            if (status == CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                status = MvApi.CameraGetCapability(_device, out _tCameraCapability);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraGetCapability status= {status}.");
                }

                CAMERA_SNAP_PROC pCaptureCallback = null;
                _captureCallback = new CAMERA_SNAP_PROC(ImageCaptureCallback);
                status = MvApi.CameraSetCallbackFunction(_device, _captureCallback, _iCaptureCallbackCtx, ref pCaptureCallback);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetCallbackFunction status= {status}.");
                }
                _connectionCallback = new CAMERA_CONNECTION_STATUS_CALLBACK(CameraConnectionEventCallbak);
                status = MvApi.CameraSetConnectionStatusCallback(_device, _connectionCallback, _iConnectionCallbackCtx);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetConnectionStatusCallback status= {status}.");
                }
                // Set output format based on sensor type
                if (_tCameraCapability.sIspCapacity.bMonoSensor != 0)
                {
                    status = MvApi.CameraSetIspOutFormat(_device, 0x01080001u);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetIspOutFormat status= {status}.");
                    }
                }
                else
                {
                    status = MvApi.CameraSetIspOutFormat(_device, 0x02180014u);
                }
                //  Set the maximum image resolution
                status = MvApi.CameraGetImageResolution(_device, out var resolution);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraGetImageResolution status= {status}.");
                }
                resolution.iIndex = 0xFF;
                status = MvApi.CameraSetImageResolution(_device, ref resolution);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetImageResolution status= {status}.");
                }
                // Turn off automatic exposure (manually control exposure times by software)
                status = MvApi.CameraSetAeState(_device, 0);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetAeState status= {status}.");
                }
                status = MvApi.CameraSetLutMode(_device, 0);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} CameraSetLutMode status= {status}.");
                }
                status = MvApi.CameraSetHardwareMirror(_device, 1, 1);

                // Set before the status check for the same reasons as in Connect: DisConnect needs
                // IsConnected true to clear the flags, and the range load needs IsOpen.
                IsOpen = true;
                IsConnected = true;

                // As in Connect, status here holds the mirror call's result only.
                if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    DisConnect();
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700018", $"Connect camera {CameraInfo.SN} failed with LoadParamRangeFromCamera status= {status}");
                }
                else
                {
                    try
                    {
                        LoadParamRangeFromCamera();
                        MvApi.CameraPlay(_device);
                    }
                    catch (Exception ex)
                    {
                        DisConnect();
                        RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700018", $"Connect camera {CameraInfo.SN} failed with LoadParamRangeFromCamera exception, Ex={ex.Message}");
                    }
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Open camera {CameraInfo.SN} done.");
            }
        }

        /// <summary>
        /// Starts continuous image acquisition from the camera.
        /// </summary>
        public void StartGrabbing()
        {
            // Logged on every call, including calls that then return because the camera is already
            // grabbing, closed or disconnected.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Start grabbing {CameraInfo.SN}.");
            }
            lock (_snaplock)
            {
                // Each guard returns silently, so a caller cannot tell a no-op from a successful
                // switch except by reading IsGrabbing.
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
                // In case a software trigger is currently active, stop OnSnapImageSoftTrigger() now
                _softTriggerManager.Reset(this);

                // all software triggers clear
                _softTriggerManager.Disable();

                // The TriggerMode setter already sets AcquisitionMode to Cycle for Continuous; the
                // next line sets it again directly.
                TriggerMode = MindVisionEnum.MVTriggerModeEnum.Continuous;
                AcquisitionMode = CameraAcquisitionModeEnum.Cycle;
                // From here GrabImage takes the polling path and reads bitmap1 instead of firing a
                // software trigger.
                IsGrabbing = true;
            }
        }

        /// <summary>
        /// Stops continuous image acquisition from the camera.
        /// </summary>
        public void StopGrabbing()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Stop grabbing {CameraInfo.SN}.");
            }
            // Only the flag changes: the camera stays in the trigger mode StartGrabbing set, and
            // the next GrabImage goes the software-trigger path.
            IsGrabbing = false;
        }
        #endregion


        #region Private Methods


        /// <summary>
        /// Loads camera parameter ranges from the device.
        /// </summary>
        private void LoadParamRangeFromCamera()
        {
            // Called right after Open or Connect have set IsOpen; when IsOpen is false, nothing in
            // Features changes.
            if (IsOpen)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Load paramters range from camera {CameraInfo.SN}.");
                }

                // Each getter resets or fills its own feature, so an SDK failure in one leaves
                // that feature unsupported without stopping the others.
                GetPixelFormat();
                GetExposureRange();
                GetGainRange();
                GetGammaRange();
                GetTriggerDelayRange();
                GetLineDebouncerTimeRange();
                GetImageResolutionRange();

                // These trigger features are fixed in code rather than read from the device: a
                // hardware trigger count of 1 to 255, delay and activation supported, and trigger
                // source not supported.
                var feature = Features;
                feature.TriggerMode.IsSupported = true;
                feature.HardTriggerNum.IsSupported = true;
                feature.HardTriggerNum.MinValue = 1;
                feature.HardTriggerNum.MaxValue = 255;
                feature.HardTrigger.IsSupported = true;
                feature.HardTriggerNum.IsSupported = true;
                feature.HardTriggerSource.IsSupported = false;
                feature.HardTriggerDelay.IsSupported = true;
                feature.HardTriggerActivation.IsSupported = true;
            }
        }

        /// <summary>
        /// Retrieves and configures the pixel format for image acquisition.
        /// </summary>
        private void GetPixelFormat()
        {
            // Both sensor kinds offer exactly one format, so Values is cleared and holds a single
            // entry afterwards.
            var feature = Features;
            feature.PixelFormat.IsSupported = false;

            // The mono flag from the capability struct, read during Open or Connect, decides the
            // name, matching the ISP output format chosen there.
            if (_tCameraCapability.sIspCapacity.bMonoSensor != 0)
            {
                _pixelFormat = "Mono8";
            }
            else
            {
                _pixelFormat = "RGB24";
            }
            feature.PixelFormat.IsSupported = true;
            Features.PixelFormat.Values.Clear();
            Features.PixelFormat.Values.Add(_pixelFormat);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Get pixelFormat from camera {CameraInfo.SN}, pixelFormat={_pixelFormat}, isSupport={feature.PixelFormat.IsSupported}.");
            }
        }

        /// <summary>
        /// Retrieves the exposure value range from the camera.
        /// </summary>
        public void GetExposureRange()
        {
            // The feature stays unsupported unless the range call succeeds, so callers can tell
            // that the limits were not loaded.
            var feature = Features;
            feature.Exposure.IsSupported = false;
            // Get exposure range.
            double exposureMin = 0;
            // These starting values are passed by reference and are overwritten when the SDK call
            // succeeds.
            double exposureMax = 1000000;
            double exposureInc = 1;
            var status = MvApi.CameraGetExposureTimeRange(_device, ref exposureMin, ref exposureMax, ref exposureInc);
            if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", " Get Exposure range faield.");
                return;
            }
            // A failed read of the current value is logged but the range is still published, and
            // _exposure keeps its previous value.
            status = MvApi.CameraGetExposureTime(_device, ref _exposure);
            if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", " Get Exposure value faield.");
            }
            feature.Exposure.MinValue = exposureMin;
            feature.Exposure.MaxValue = exposureMax;
            feature.Exposure.Increment = exposureInc;
            feature.Exposure.IsSupported = true;
        }

        /// <summary>
        /// Retrieves the gain value range from the camera.
        /// </summary>
        public void GetGainRange()
        {
            // Marked unsupported first, so an early return leaves Gain unsupported and its old
            // limits in place.
            var feature = Features;
            feature.Gain.IsSupported = false;
            // Get gain range.
            float gainMin, gainMax, gainInc;
            // The range comes back as floats and is stored in the feature's limits, which the Gain
            // setter then clamps against.
            var isGainSupport = MvApi.CameraGetAnalogGainXRange(_device, out gainMin, out gainMax, out gainInc);
            if(isGainSupport != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", " Get Gain range faield.");
                return;
            }
            int gain = 0;
            var status = MvApi.CameraGetAnalogGain(_device, ref gain);
            if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", " Get Gain value faield.");
            }
            else
            {
                // The raw SDK integer is stored here without scaling; the Gain getter and setter
                // divide by 10 when they refresh _gain.
                _gain = gain;
            }
            feature.Gain.MinValue = gainMin;
            feature.Gain.MaxValue = gainMax;
            feature.Gain.Increment = gainInc;
            feature.Gain.IsSupported = true;
        }

        /// <summary>
        /// Retrieves the gamma value range from the camera.
        /// </summary>
        public void GetGammaRange()
        {
            // The gamma limits are fixed in code at 0 to 2.5 in steps of 0.01 rather than read
            // from the camera, and Gamma is marked supported whether or not the read below
            // succeeds.
            var feature = Features;
            // Get gamma range.
            feature.Gamma.MinValue = 0;
            feature.Gamma.MaxValue = 2.5;
            feature.Gamma.Increment = 0.01;
            int gamma = 0;
            var status = MvApi.CameraGetGamma(_device, ref gamma);
            if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", " Get Gamma value faield.");
            }
            else
            {
                // The SDK reports gamma as an integer in hundredths, so a raw 100 becomes 1.0 and
                // a raw 250 becomes 2.5.
                _gamma = gamma / 100.0;
            }
            feature.Gamma.IsSupported = true;
        }

        /// <summary>
        /// Retrieves the trigger delay value range from the camera.
        /// </summary>
        public void GetTriggerDelayRange()
        {
            // No SDK query is made: the delay range is fixed at 0 to int.MaxValue in steps of 1,
            // and the TriggerDelay setter casts values to uint before sending them.
            var feature = Features;
            feature.HardTriggerDelay.MinValue = 0;
            feature.HardTriggerDelay.MaxValue = int.MaxValue;
            feature.HardTriggerDelay.Increment = 1;
            feature.HardTriggerDelay.IsSupported = true;
        }

        /// <summary>
        /// Retrieves the line debouncer time range from the camera.
        /// </summary>
        public void GetLineDebouncerTimeRange()
        {
            // A fixed range as well; the LineDebouncerTime setter passes values to the SDK
            // truncated to uint.
            var feature = Features;
            feature.LineDebouncerTime.MinValue = 0;
            feature.LineDebouncerTime.MaxValue = int.MaxValue;
            feature.LineDebouncerTime.Increment = 1;
            feature.LineDebouncerTime.IsSupported = true;
        }

        /// <summary>
        /// Retrieves the image resolution and ROI parameters from the camera.
        /// </summary>
        public void GetImageResolutionRange()
        {
            // All four crop features are marked unsupported before the read, so a failed
            // resolution query leaves cropping unavailable.
            var feature = Features;

            feature.CropWidth.IsSupported = false;
            feature.CropHeight.IsSupported = false;
            feature.CropX.IsSupported = false;
            feature.CropY.IsSupported = false;

            // Get Width.
            var statue = MvApi.CameraGetImageResolution(_device, out _tImageResolution);
            // The current resolution is stored in _tImageResolution, which the width, height and
            // offset setters later modify and send back.
            if(statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set Width failed.");
            }
            else
            {
                _width = _tImageResolution.iWidth;
                _height = _tImageResolution.iHeight;
                _offsetX = _tImageResolution.iHOffsetFOV;
                _offsetY = _tImageResolution.iVOffsetFOV;
                // The crop limits depend on the offsets and size just cached, so this call has to
                // follow the assignments above.
                UpdateCropRange();
                // These increments are published to callers; only the height step is enforced in
                // this class, by SetImageHeight rounding down to a multiple of 8.
                Features.CropWidth.Increment = 16;
                Features.CropHeight.Increment = 8;
                Features.CropX.Increment = 16;
                Features.CropY.Increment = 2;

                feature.CropWidth.IsSupported = true;
                feature.CropHeight.IsSupported = true;
                feature.CropX.IsSupported = true;
                feature.CropY.IsSupported = true;
                feature.Crop.IsSupported = true;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Get ROI from camera {CameraInfo.SN}, _Width={_width}, _Height={_height}" +
                $",_OffsetX = {_offsetX},_OffsetY={_offsetY}.");
            }
        }

        /// <summary>
        /// Gets the current image resolution from the camera.
        /// </summary>
        private void GetImageResolution()
        {
            // Get Width.
            var statue = MvApi.CameraGetImageResolution(_device, out _tImageResolution);           
            // Refreshes the cached size and offsets without touching the crop limits; the X, Y,
            // Width and Height getters call it on every read.
            if (statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set Width failed.");
            }
            else
            {
                _width = _tImageResolution.iWidth;
                _height = _tImageResolution.iHeight;
                _offsetX = _tImageResolution.iHOffsetFOV;
                _offsetY = _tImageResolution.iVOffsetFOV;
            }
            
        }

        /// <summary>
        /// Sets the image width and updates related parameters.
        /// </summary>
        /// <param name="value">The desired image width in pixels.</param>
        private void SetImageWidth(int value)
        {
            // The struct is changed before the SDK call, so after a failed set it holds the
            // rejected width while the cached fields keep the last accepted values.
            _tImageResolution.iWidth = value;
            _tImageResolution.iWidthFOV = value;
            // Width and offsets are sent unrounded; only height is snapped to a step in this
            // class.
            var statue = MvApi.CameraSetImageResolution(_device, ref _tImageResolution);
            if (statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set Width failed.");
                return;
            }
            // After a successful set the cached size and offsets are copied back from the struct,
            // and the crop limits are recomputed for the new width.
            _width = _tImageResolution.iWidth;
            _height = _tImageResolution.iHeight;
            _offsetX = _tImageResolution.iHOffsetFOV;
            _offsetY = _tImageResolution.iVOffsetFOV;
            UpdateCropRange();
        }

        /// <summary>
        /// Sets the image height and updates related parameters.
        /// </summary>
        /// <param name="value">The desired image height in pixels.</param>
        private void SetImageHeight(int value)
        {
            // height needs to be in step of 8. the sdk does not adjust for this. 
            int height = (value / 8) * 8;
            // Integer division rounds down, so 1083 becomes 1080 and any value below 8 becomes 0.
            _tImageResolution.iHeight = height;
            _tImageResolution.iHeightFOV = height;
            var statue = MvApi.CameraSetImageResolution(_device, ref _tImageResolution);
            if (statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set Height failed.");
                return;
            }
            _width = _tImageResolution.iWidth;
            _height = _tImageResolution.iHeight;
            _offsetX = _tImageResolution.iHOffsetFOV;
            _offsetY = _tImageResolution.iVOffsetFOV;
            UpdateCropRange();
        }

        /// <summary>
        /// Sets the image X offset and updates related parameters.
        /// </summary>
        /// <param name="value">The desired X offset in pixels.</param>
        private void SetImageXOffset(int value)
        {
            // Only the horizontal offset changes; width stays the same, so the offset and width
            // together are checked only by the SDK.
            _tImageResolution.iHOffsetFOV = value;
            var statue = MvApi.CameraSetImageResolution(_device, ref _tImageResolution);
            if (statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set iVOffsetFOV failed.");
                return;
            }
            _width = _tImageResolution.iWidth;
            _height = _tImageResolution.iHeight;
            _offsetX = _tImageResolution.iHOffsetFOV;
            _offsetY = _tImageResolution.iVOffsetFOV;
            UpdateCropRange();
        }

        /// <summary>
        /// Sets the image Y offset and updates related parameters.
        /// </summary>
        /// <param name="value">The desired Y offset in pixels.</param>
        private void SetImageYOffset(int value)
        {
            // Changes the vertical offset only; the crop maxima computed afterwards shrink the
            // allowed height by the new offset.
            _tImageResolution.iVOffsetFOV = value;
            var statue = MvApi.CameraSetImageResolution(_device, ref _tImageResolution);
            if (statue != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
            {
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set iHOffsetFOV failed.");
                return;
            }
            _width = _tImageResolution.iWidth;
            _height = _tImageResolution.iHeight;
            _offsetX = _tImageResolution.iHOffsetFOV;
            _offsetY = _tImageResolution.iVOffsetFOV;
            UpdateCropRange();
        }

        /// <summary>
        /// Updates the crop range limits based on current offsets and capabilities.
        /// </summary>
        private void UpdateCropRange()
        {
            // Capabilities are read from the device again on every call, and the returned status
            // is not checked.
            MvApi.CameraGetCapability(_device, out _tCameraCapability);
            // The maximum width is whatever fits to the right of the offset: with a sensor width
            // of 2448 and an X offset of 16, CropWidth can reach 2432.
            Features.CropWidth.MaxValue = _tCameraCapability.sResolutionRange.iWidthMax - _offsetX;
            // A reported minimum below 272 is raised to 272; for example, a sensor minimum of 64
            // is published as 272.
            Features.CropWidth.MinValue = _tCameraCapability.sResolutionRange.iWidthMin < 272 ? 272 : _tCameraCapability.sResolutionRange.iWidthMin;
            Features.CropHeight.MaxValue = _tCameraCapability.sResolutionRange.iHeightMax - _offsetY;
            Features.CropHeight.MinValue = _tCameraCapability.sResolutionRange.iHeightMin < 16 ? 16 : _tCameraCapability.sResolutionRange.iHeightMin;
            Features.CropX.MinValue = 0;
            // X offset range is bounded by the current width: with a 2448-wide sensor and a
            // 2000-wide image, CropX may go from 0 to 448.
            Features.CropX.MaxValue = _tCameraCapability.sResolutionRange.iWidthMax - _width;
            Features.CropY.MinValue = 0;
            Features.CropY.MaxValue = _tCameraCapability.sResolutionRange.iHeightMax - _height;
        }

        /// <summary>
        /// Gets the line debouncer time for digital input.
        /// </summary>
        /// <param name="lineSelector">The line selector for debouncer configuration.</param>
        /// <returns>The debouncer time value.</returns>
        public double GetLineDebouncerTime(string lineSelector)
        {
            // The selector is ignored and the camera is not queried; this returns the cached
            // debounce time, which stays 1000 until the LineDebouncerTime property reads or writes
            // the camera.
            return _lineDebouncerTimee;
        }


        /// <summary>
        /// Handles image capture callback from the camera SDK.
        /// </summary>
        /// <param name="hCamera">The camera handle.</param>
        /// <param name="pFrameBuffer">Pointer to the image buffer.</param>
        /// <param name="pFrameHead">Reference to the frame head information.</param>
        /// <param name="pContext">Context pointer for the callback.</param>
        [SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores", Justification = "Matches MindVision Callback")]
        public unsafe void ImageCaptureCallback(int hCamera, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr pContext)
        {
            // Runs on the SDK's callback thread for every frame, whether it came from a software
            // trigger, a hardware trigger or free running.
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", $"Sn={CameraInfo.SN} ImageCallbackFunc start MediaType={pFrameHead.uiMediaType} Width={pFrameHead.iWidth} Height={pFrameHead.iHeight}, IsTriggered = {pFrameHead.bIsTrigger}.");
            }

            try
            {
                var s = CpuClock.Current;
                // A 90 or 270 degree rotation swaps the axes, so a 2448 by 2048 frame needs a
                // bitmap 2048 wide and 2448 tall.
                bool isOverTurn = (this._transform == CameraTransformEnum.Rotate90 || this._transform == CameraTransformEnum.Rotate270);
                int channels = 1;       // 1 channels if the frame is a Mono8
                int pitch = pFrameHead.iWidth;      // Width for Mono8 (1 channel)
                // The sensor type chosen at open time decides the bitmap format, matching the ISP
                // output format set in Open and Connect: 8-bit indexed for mono, 24-bit RGB for
                // colour.
                if (_tCameraCapability.sIspCapacity.bMonoSensor != 0)
                {
                    if (isOverTurn)
                    {
                        // With pooling on, the rented bitmap is reused and overwritten with this
                        // frame's pixels.
                        bitmap = GetBitmap(pFrameHead.iHeight, pFrameHead.iWidth, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    }
                    else
                    {
                        bitmap = GetBitmap(pFrameHead.iWidth, pFrameHead.iHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    }
                    // An 8-bit indexed bitmap shows pixel values through its palette, so each
                    // index i is mapped to grey (i, i, i): 0 is black and 255 is white.
                    ColorPalette p = bitmap.Palette;
                    for (int i = 0; i < p.Entries.Length; i++)
                    {
                        p.Entries[i] = Color.FromArgb(i, i, i);
                    }
                    // Palette returns a copy, so the edited palette has to be assigned back for
                    // the grey entries to take effect.
                    bitmap.Palette = p;
                    channels = 1;
                }
                else
                {
                    if (isOverTurn)
                    {
                        bitmap = GetBitmap(pFrameHead.iHeight, pFrameHead.iWidth, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    }
                    else
                    {
                        bitmap = GetBitmap(pFrameHead.iWidth, pFrameHead.iHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    }
                    // The source rows are packed with no padding, so a colour row is exactly three
                    // bytes per pixel: a 1001-pixel row spans 3003 bytes.
                    pitch = pFrameHead.iWidth * 3; // Width * 3 for 24-bit color (3 channels)
                    channels = 3;
                }
                {
                    // Locking the whole bitmap gives a pointer to its pixel memory and its stride;
                    // GDI+ pads each row to a multiple of four bytes, so the stride can be larger
                    // than the source pitch.
                    var bitmapData = bitmap.LockBits(
                        new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                        ImageLockMode.ReadWrite,
                        bitmap.PixelFormat);

                    IntPtr destAddressPtr = bitmapData.Scan0;
                    // The SDK's byte count is used only for the single-block copy, where stride
                    // and pitch agree.
                    var buffSize = (int)pFrameHead.uBytes;
                   
                    #region Transform
                    if (_transform != CameraTransformEnum.None)
                    {
                        // Retrieved pointers from the bitmapData structure are valid and export the data directly to the location.
                        var rotationType = (DalreNo_Enum_RotationType)_transform - 1;
                        // do image transfrom 
                        var beginTime = CpuClock.Current;

                        // The rotation helper reads the packed source rows by pitch and writes the
                        // destination rows by the bitmap's stride, so any padding in the
                        // destination is handled there.
                        byte* pSrc = (byte*)pFrameBuffer.ToPointer();
                        byte* pDst = (byte*)destAddressPtr.ToPointer();
                        // The rotation type passed here is the transform's numeric value minus
                        // one.
                        DALRENOHelper.ImageRotationFunction(pSrc, pFrameHead.iWidth, pFrameHead.iHeight,
                           pitch, channels, rotationType, bitmapData.Stride, pDst);
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteInfo(VPModule.Camera, "Balser", $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - beginTime) * 1000} ms.");
                        }
					}
                    #endregion
                    #region no cache image
                    else
                    {
                        // Retrieved pointers from the bitmapData structure are valid, and export the data directly to the location.
                        if (bitmapData.Stride == pitch)
                        {
                            // no need to loop
                            CopyMemory(destAddressPtr, pFrameBuffer, (uint)buffSize);
                        }
                        else
                        {
                            // Row-by-row copy for padded bitmaps: a 1001-pixel colour row has a
                            // pitch of 3003 and a stride of 3004, so 3003 bytes are copied into
                            // each destination row and the padding byte is left as it was.
                            int copyStrides = Math.Min(pitch, bitmapData.Stride);

                            // The loop runs over the bitmap's height, which equals the frame
                            // height here, because rotated frames take the transform branch.
                            for (int j = 0; j < bitmap.Height; ++j)
                            {
                                // Modify the current offset instead of recalculating it. This reduces the number of calculations. 
                                Buffer.MemoryCopy(
                                    (void*)(pFrameBuffer + (j * pitch)),
                                    (void*)(bitmapData.Scan0 + (j * bitmapData.Stride)),
                                    copyStrides,
                                    copyStrides);
                            }
                        }
                    }
                    #endregion
                    // The pixels must be unlocked before the bitmap is published, since GDI+
                    // drawing on a locked bitmap fails.
                    bitmap.UnlockBits(bitmapData);
                    // Both fields now refer to the same Bitmap, and the same instance is wrapped
                    // for ImageArrived below, so a snap caller and event handlers share one
                    // object.
                    bitmap1 = bitmap;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", $"Sn={CameraInfo.SN} Frame ImageToBitmap TimeUsed={(CpuClock.Current - s) * 1000} ms.");
                    }
                }
                if (bitmap != null)
                {
                    // Handlers run synchronously inside the callback, before the finally block
                    // signals the wait event, so slow handlers delay a pending snap.
                    IImageData imageData = BitmapToImageData(bitmap);
                    // raise actual event when the image is ready
                    OnImageArrived(imageData);
                }
                else
                {
                    bitmap = null;
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700034", "Sn=" + CameraInfo.SN + " ImageCallbackFunc ImageToBitmap Is Null");
                }
                return;
            }
            catch (Exception ex)
            {
                // Conversion errors are logged but not rethrown, because the exception would
                // otherwise surface inside the SDK's native callback.
                RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700034", $"Sn={CameraInfo.SN} ImageCallbackFunc Failed.Ex:{ex}");
            }
            finally
            {
                // The event is signalled on success and on failure alike; a snap released after a
                // failure then finds bitmap null or holding an earlier frame.
                _snapImageWaitEvent.Set();
                if (InstanceLogBase.IsDebugEnable)
                {
                    var endTime = DateTime.Now;
                    RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", $"Sn={CameraInfo.SN} ImageCallbackFunc done MediaType={pFrameHead.uiMediaType} Width={pFrameHead.iWidth} Height={pFrameHead.iHeight}, IsTriggered = {pFrameHead.bIsTrigger}, timeused={(endTime-startTime).TotalMilliseconds}.");
                }
            }
        }


       
        #region ImageDataHelper
        /// <summary>
        /// Performs image grab operation with the specified timeout.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds for image grabbing.</param>
        /// <returns>An IImageData object containing the grabbed image.</returns>
        [SuppressMessage("Naming", "CA1707:Identifiers should not contain underscores", Justification = "Matches MindVision SDK")]
        private IImageData OnGrabImage(int timeout)
        {
            // The grabbing flag picks the path: while grabbing, the latest published frame is
            // polled; otherwise a software trigger is fired and this call waits for its frame.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", "Sn=" + CameraInfo.SN + " OnGrabImage start.");
            }
            IImageData imageData = null;
            // The lock covers the trigger and the wait, so two snapping callers cannot reset and
            // wait on the shared event at the same time.
            lock (_bufferlock)
            {
                if (IsGrabbing)
                {
                    // In continuous mode no trigger is sent; this waits until bitmap1 is filled by
                    // the callback or the timeout passes.
                    imageData = RetrieveImage(timeout);
                }
                else
                {
                    // enable the software trigger, so software triggers are possible
                    _softTriggerManager.Enable();
                    // The event is reset before the trigger is sent; resetting it afterwards could
                    // erase the signal of a frame that arrived quickly.
                    _snapImageWaitEvent.Reset();
                    // The manager fires the trigger for this device, and the frame arrives through
                    // ImageCaptureCallback, which sets the event.
                    _softTriggerManager.SoftTrigger(this);
                    // WaitOne counts milliseconds, so a timeout of 1000 with no frame in that
                    // second returns the timeout error below instead of null.
                    if (!_snapImageWaitEvent.WaitOne(timeout))
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done timeout.");
                        }

                        // Error results are ImageDataImpl objects that carry only a message, so
                        // callers must check them instead of testing for null.
                        return new ImageDataImpl("SnapImageTimeOut");
                    }
                    // Image was grabbed within the specified timeout

                    // 2.Image copy and convert
                    var image = this.bitmap;
                    // 3.Free memory and return
                    this.bitmap = null;
                    // bitmap is null when the callback's conversion threw before it assigned one,
                    // or when another snap already took the frame.
                    if(image == null)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done image is null.");
                        }
                        return new ImageDataImpl("SnapImageFailed");
                    }

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVisionCamera", "Sn=" + CameraInfo.SN + " OnGrabImage done.");
                    }

                    // The Bitmap is wrapped as it is, with no copy, so with pooling on the wrapped
                    // object is the pooled bitmap.
                    imageData = BitmapToImageData(image);
                }
            }
            return imageData;
        }

        /// <summary>
        /// Converts a Bitmap image to IImageData format.
        /// </summary>
        /// <param name="bmp">The Bitmap image to convert.</param>
        /// <returns>An IImageData object containing the converted image.</returns>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
             // Width and height come from the bitmap itself, so rotated frames report their
             // swapped dimensions.
             return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.Bitmap, true, null);            
        }

        /// <summary>
        /// Raises the ImageArrived event.
        /// </summary>
        /// <param name="image">The image data that arrived.</param>
        protected virtual void OnImageArrived(IImageData image)
        {
            // Raised on the SDK's callback thread; the null-conditional call skips it when no
            // handler is attached.
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// Raises the ConnectionLost event.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            // Invoked from the lost-connection callback before the handle is released.
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reached only from OnGrabImage while _bufferlock is held.
        /// </summary>
        private IImageData RetrieveImage(int timeout)
        {
            return GetImageDataFromCallbackBuffer(timeout);
        }

        private IImageData GetImageDataFromCallbackBuffer(int timeout)
        {
            // Reentering the lock is allowed on the owning thread; callers on other threads block
            // until the poll finishes.
            lock (_bufferlock)
            {
                DateTime start = DateTime.Now;
                // Polls instead of waiting on the event, so a frame that arrived before this call
                // is returned at once.
                while (true)
                {
                    if (bitmap1 != null)
                    {
                        break;
                    }
                    // The elapsed time is checked after the frame test, so a timeout of 0 still
                    // checks twice, about 10 ms apart, before giving up.
                    if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    {
                        break;
                    }
                    // A 10 ms sleep between checks means a 500 ms timeout makes about 50 checks,
                    // and a frame may wait up to 10 ms before it is picked up.
                    Thread.Sleep(10);
                }
                // The field is cleared after taking it, so each published frame is returned to at
                // most one grab call.
                if (bitmap1 != null)
                {
                    // 2.Image copy and convert
                    var bmp = bitmap1;
                    // 3.Free memory and return
                    bitmap1 = null;
                    return BitmapToImageData(bmp);
                }
                else
                {
                    // Timeouts come back as an error-carrying ImageDataImpl, never as null.
                    return new ImageDataImpl("Get MindVisionRobot Image Failed. Error:");
                }
            }
        }

        /// <summary>
        /// Width and height are taken in that order; callers pass them swapped for 90 and 270
        /// degree rotations.
        /// </summary>
        private Bitmap GetBitmap(int weight, int height, System.Drawing.Imaging.PixelFormat pf)
        {
            Bitmap bitmap = null;
            // Any format other than 24-bit RGB is rented as Mono, which matches the two formats
            // the capture callback asks for.
            if (_useMemoryPool)
            {
                var format = Core.PixelFormat.Mono;
                if (pf == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                {
                    format = Core.PixelFormat.Rgb24;
                }
                // The rented item's Control is cast with as, so a pooled object that is not a
                // Bitmap gives null here.
                var bitmapItem = BitmapPool.Rent(weight, height, format);
                bitmap = bitmapItem.Control as Bitmap;
            }
            else
            {
                // Without the pool, each frame allocates a new bitmap of the exact format
                // requested.
                bitmap = new Bitmap(weight, height, pf);
            }

            return bitmap;
        }


        /// <summary>
        /// Gets or sets the pixel format for image acquisition.
        /// </summary>
        public string Format
        {
            get
            {
                return this._pixelFormat;
            }
            set
            {
                // The requested value is only logged; the stored name depends solely on the sensor
                // type, so no camera format change is made.
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Format " + value + ".");
                }
                if (_tCameraCapability.sIspCapacity.bMonoSensor != 0)
                {
                    this._pixelFormat = "Mono8";
                }
                else
                {
                    this._pixelFormat = "BGR24";
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether the camera sensor is a color sensor.
        /// </summary>        
        private bool IsColor
        {
            // True when the capability struct read at open time reports a non-mono sensor.
            get
            {
                return (_tCameraCapability.sIspCapacity.bMonoSensor == 0);
            }
        }

        /// <summary>
        /// Gets or sets the exposure time in microseconds.
        /// </summary>
        public double Exposure
        {
            get
            {
                // Each read queries the camera and refreshes the cache; the SDK status is not
                // checked, so after a failed read the previous value is returned.
                MvApi.CameraGetExposureTime(_device, ref _exposure);
                return _exposure;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Exposure {value}.");
                }
                try
                {
                    DateTime startTime = DateTime.Now;
                    // The request is clamped to the range loaded by GetExposureRange: with a range
                    // of 20 to 100000, a request of 200000 sends 100000 and a request of 5 sends
                    // 20.
                    double expInUs = value > this.Features.Exposure.MaxValue ? this.Features.Exposure.MaxValue : value;
                    expInUs = expInUs < this.Features.Exposure.MinValue ? this.Features.Exposure.MinValue : expInUs;
                    MvApi.CameraSetExposureTime(_device, expInUs);
                    DateTime setTime = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Set Exposure time used = {(setTime - startTime).TotalMilliseconds}");
                    }

                    // The value the camera accepted is read back after setting, so the cache holds
                    // the actual exposure, which may be rounded by the device.
                    MvApi.CameraGetExposureTime(_device, ref _exposure);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Get Exposure time used = {(DateTime.Now - setTime).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $" Set Exposure exception with " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets or sets the analog gain value for the camera.
        /// </summary>
        public double Gain
        {
            get
            {
                int gain = 0;
                MvApi.CameraGetAnalogGain(_device, ref gain);
                // The SDK works in tenths, so a raw value of 35 reads as 3.5.
                _gain = gain / 10.0;
                return _gain;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Gain {value}.");
                }
                try
                {
                    DateTime startTime = DateTime.Now;
                    // The clamp uses the float range GetGainRange loaded, before the value is
                    // scaled to tenths.
                    double g = value > this.Features.Gain.MaxValue ? this.Features.Gain.MaxValue : value;
                    g = g < this.Features.Gain.MinValue ? this.Features.Gain.MinValue : g;
                    // The cast truncates, so 2.37 becomes 23 and reads back as 2.3.
                    MvApi.CameraSetAnalogGain(_device, (int)(g * 10.0));
                    DateTime setTime = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Set Gain time used = {(setTime - startTime).TotalMilliseconds}");
                    }

                    int gain = 0;
                    MvApi.CameraGetAnalogGain(_device, ref gain);
                    // The cache takes the device's read-back value, not the requested one.
                    _gain = gain / 10.0;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Get Gain time used = {(DateTime.Now - setTime).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $" Set Gain exception with " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets or sets the gamma value for the camera.
        /// </summary>
        public double Gamma
        {
            get
            {
                int gamma = 0;
                MvApi.CameraGetGamma(_device, ref gamma);
                // Divides the raw SDK integer by 100, the same hundredths scale GetGammaRange
                // uses.
                _gamma = gamma / 100.00;
                return _gamma;
            }
            set
            {
                try
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Gamma {value}.");
                    }
                    DateTime startTime = DateTime.Now;
                    // Clamped to the fixed 0 to 2.5 range, so raw values sent to the SDK stay
                    // between 0 and 250.
                    double g = value > this.Features.Gamma.MaxValue ? this.Features.Gamma.MaxValue : value;
                    g = g < this.Features.Gamma.MinValue ? this.Features.Gamma.MinValue : g;
                    // The conversion truncates: 1.234 is sent as 123 and reads back as 1.23.
                    MvApi.CameraSetGamma(_device, (int)(g * 100));
                    DateTime setTime = DateTime.Now;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Set Gamma time used = {(setTime - startTime).TotalMilliseconds}");
                    }

                    int gamma = 0;
                    MvApi.CameraGetGamma(_device, ref gamma);
                    _gamma = gamma / 100.00;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Camera, "MindVision", $" Get Gamma time used = {(DateTime.Now - setTime).TotalMilliseconds}");
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $" Set Gamma exception with " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets or sets the X offset for the region of interest (ROI).
        /// </summary>
        public int X
        {
            get
            {
                // Every read queries the device, so the value reflects any change made through the
                // SDK outside this class.
                GetImageResolution();
                return _offsetX;
            }
            set
            {
                // No clamping happens here; the SDK decides whether the offset fits, and on
                // failure the change is only logged.
                SetImageXOffset(value);
            }
        }

        /// <summary>
        /// Gets or sets the Y offset for the region of interest (ROI).
        /// </summary>
        public int Y
        {
            get
            {
                GetImageResolution();
                return _offsetY;
            }
            set
            {
                SetImageYOffset(value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the image in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                // Each read of the size refreshes all four cached values at once.
                GetImageResolution();
                return _width;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Width {value}.");
                }
                // Width is sent unrounded, unlike Height, which is snapped down to a multiple of
                // 8.
                SetImageWidth(value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the image in pixels.
        /// </summary>
        public int Height
        {
            get
            {
                GetImageResolution();
                return _height;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set Height {value}.");
                }
                SetImageHeight(value);
            }
        }

        /// <summary>
        /// Gets or sets the trigger activation mode for external trigger signals.
        /// </summary>
        public MindVisionEnum.MVTriggerActivationEnum TriggerActivation
        {
            get
            {
                // Starts at 0, so a failed read still returns, and caches, the enum value whose
                // number is 0.
                int triggerActivation = 0;
                var state = MvApi.CameraGetExtTrigSignalType(_device, ref triggerActivation);
                if(state != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", $" Get TriggerActivation  failed.");
                }
                _triggerActivation =(MindVisionEnum.MVTriggerActivationEnum)triggerActivation;
                return _triggerActivation;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set TriggerActivation {value}.");
                }

                // The enum's numeric value goes straight to the SDK, and the cache is updated only
                // by the getter.
                var state = MvApi.CameraSetExtTrigSignalType(_device, (int)value);
                if(state != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $" Set TriggerActivation  failed.");
                }

            }
        }

        /// <summary>
        /// Gets or sets the trigger mode for camera operation.
        /// </summary>
        public MindVisionEnum.MVTriggerModeEnum TriggerMode
        {
            get
            {
                int mode = 0;
                var status = MvApi.CameraGetTriggerMode(_device, ref mode);
                if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", "Get TriggerMode Failed.");
                }
                // Every read overwrites the cache, including after a failed SDK call, when the
                // mode is still 0.
                _triggerMode = (MindVisionEnum.MVTriggerModeEnum)mode;
                return _triggerMode;
            }
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Camera, "MindVision", $"Set TriggerMode {value}.");
                }
                // The enum's numeric value is sent to the SDK as it is.
                int mode = (int)value;
                var status = MvApi.CameraSetTriggerMode(_device, mode);
                if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $"Set TriggerMode {value} Failed.");
                    MvApi.CameraGetTriggerMode(_device, ref mode);
                    _triggerMode = (MindVisionEnum.MVTriggerModeEnum)mode;
                }
                _triggerMode = value;

                // The acquisition mode follows the trigger mode: Continuous gives Cycle, Software
                // and FrameStart give Trigger, and any other mode leaves AcquisitionMode
                // unchanged.
                switch (_triggerMode)
                {
                    case MindVisionEnum.MVTriggerModeEnum.Continuous:
                        // true = Continuous acquisition
                        AcquisitionMode = CameraAcquisitionModeEnum.Cycle;
                        break;
                    case MindVisionEnum.MVTriggerModeEnum.Software:
                    case MindVisionEnum.MVTriggerModeEnum.FrameStart:
                        // false = Trigger acquisition
                        AcquisitionMode = CameraAcquisitionModeEnum.Trigger;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the trigger delay time in microseconds.
        /// </summary>
        public double TriggerDelay
        {
            get
            {
                uint p = 0;
                var state = MvApi.CameraGetTriggerDelayTime(_device, ref p);
                if (state != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", "Get TriggerDelay Failed.");
                }
                else
                {
                    // The SDK reports an unsigned integer; the cache is updated only when the read
                    // succeeds.
                    _triggerDelay = p;
                }
                return _triggerDelay;
            }
            set
            {
                // The cast to uint drops the fraction, so 12.7 is sent as 12, while the cache
                // below stores 12.7.
                uint _value = (uint)value;
                var state = MvApi.CameraSetTriggerDelayTime(_device, _value);
                if (state != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", $"Set TriggerDelay {value} Failed.");
                    return;
                }
                _triggerDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets the debounce time for digital input signals in microseconds.
        /// </summary>
        public double LineDebouncerTime
        {
            get
            {
                uint p = 0;
                var state = MvApi.CameraGetExtTrigJitterTime(_device, ref p);
                if (state != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x00700042", $" Get LineDebouncerTime failed.");
                }
                else
                {
                    _lineDebouncerTimee = p;
                }
                return _lineDebouncerTimee;
            }
            set
            {
                // As with TriggerDelay, the value is sent to the SDK truncated to uint, and the
                // cache stores the original double only if the call succeeds.
                var status = MvApi.CameraSetExtTrigJitterTime(_device, (uint)value);
                if (status != CameraSdkStatus.CAMERA_STATUS_SUCCESS)
                {
                    RunningLog.WriteError(VPModule.Camera, "Camera", "MindVision", "0x0070003E", " Set LineDebouncerTime failed.");
                    return;
                }
                _lineDebouncerTimee = value;
            }
        }

        /// <summary>
        /// Gets or sets the image transformation mode (rotation and flip).
        /// </summary>
        public CameraTransformEnum Transform
        { 
            get
            {
                return _transform;
            }
            set
            {
                // Nothing is sent to the camera; the transform takes effect from the next capture
                // callback.
                _transform = value;
            }
        }

        /// <summary>
        /// Gets or sets the automatic exposure mode for the camera.
        /// </summary>
        public CameraExposureAutoEnum AutoExposureType
        {
            get
            {
                return _exposureAuto;
            }
            set
            {
                // The enum's numeric value is sent to the SDK as the auto-exposure state; the
                // cache is updated even if the call fails, since the status is not checked.
                MvApi.CameraSetAeState(_device, (uint)value);
                _exposureAuto = value;
            }
        }


        /// <summary>
        /// Gets the I/O signal configuration information for the camera.
        /// </summary>
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos
        {
            // Exposes the dictionary through a read-only interface; callers holding only IOInfos
            // cannot add to it.
            get
            {
                return _ioInfos;
            }
        }

        /// <summary>
        /// Gets the target image value/brightness for automatic exposure control.
        /// </summary>
        public double AutoTargetValue
        {
            // These auto-exposure area settings are plain stored values; no code in this class
            // sends them to the camera.
            get; set;
        }

        /// <summary>
        /// Gets a value indicating whether to use automatic white balance within the auto AOI.
        /// </summary>
        public bool AutoAOIUsageWhiteBalance
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the X offset of the automatic exposure area of interest.
        /// </summary>
        public int AutoAOIOffsetX
        {
            get; set;
        }
        /// <summary>
        /// Gets or sets the Y offset of the automatic exposure area of interest.
        /// </summary>
        public int AutoAOIOffsetY
        {
            get; set;
        }
        /// <summary>
        /// Gets or sets the width of the automatic exposure area of interest.
        /// </summary>
        public int AutoAOIWidth
        {
            get; set;
        }
        /// <summary>
        /// Gets or sets the height of the automatic exposure area of interest.
        /// </summary>
        public int AutoAOIHeight
        {
            get; set;
        }
        /// <summary>
        /// This explicit interface implementation keeps its own value, separate from the public
        /// TriggerMode above, and never reaches the camera.
        /// </summary>
        CameraTriggerModeEnum IVPCameraDevice.TriggerMode
        {
            get;set;
        }
        CameraTriggerActivationEnum IVPCameraDevice.TriggerActivation
        {
            get;set;
        }
        /// <summary>
        /// Like the other auto-properties below, this only stores what callers assign;
        /// StartGrabbing and the TriggerMode setter write AcquisitionMode this way.
        /// </summary>
        public CameraTriggerSourceEnum TriggerSource
        {
            get; set;
        }

        public CameraTiggerSelectorEnum TriggerSelector
        {
            get;set;
        }

        public int HardImageNum
        {
            get;set;
        }

        public bool IsStroboscopicPhoto
        {
            get;set;
        }

        public string StroboscopicOutput
        {
            get; set;
        }

        public double AcquisitionFrequency
        {
            get;set;
        }
        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get; set;
        }


        /// <summary>
        /// Always Areascan; there is no setter.
        /// </summary>
        public CameraScanTypeEnum ScanType
        {
            get
            {
                return CameraScanTypeEnum.Areascan;
            }
        }
 
        /// <summary>
        /// Written only by this class: Open, Connect and the connection callback set the two
        /// connection flags, and DisConnect clears them.
        /// </summary>
        public bool IsOpen
        {
            get;set;
        }

        public bool IsConnected
        {
            get;set;
        }

        public bool IsGrabbing
        {
            get; set;
        }

        /// <summary>
        /// Assigned once in the constructor; the range loaders and setters change its contents, not
        /// the reference.
        /// </summary>
        public CameraFeatures Features { get; }
        /// <summary>
        /// Kept in sync with _cameraInfo by the constructor and UpdateCameraInfo; the connect and
        /// capture logs read its SN.
        /// </summary>
        public IVPCameraInfo CameraInfo
        {
            get;set;
        }
        public string LineSelector 
        { 
            get;set;
        }
        public string LineMode 
        { 
            get;set;
        }
        public string LineSource 
        { 
            get;set;
        }
        /// <summary>
        /// Exposes the same manager instance OnGrabImage and StartGrabbing use, so triggers fired
        /// through it also complete pending snaps.
        /// </summary>
        public IVpCameraSoftTriggerManager SoftTriggerManager 
        {
            get
            {
                return _softTriggerManager;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Native block copy used by the capture callback when the bitmap stride equals the source
        /// pitch; it copies count bytes from src to dest in one call.
        /// </summary>
        [DllImport(@"Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
    }
}
