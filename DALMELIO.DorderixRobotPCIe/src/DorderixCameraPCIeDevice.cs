/*
 * Wraps one camera behind a frame-grabber card as an IVPCameraDevice, using the frame-grabber SDK
 * for the handles, the features and the image stream. Open opens the chain of interface, device
 * and stream, registers the image and exception callbacks, and then reads every supported feature
 * into Features and the cached fields. Property setters send their values through the
 * TryGet/TrySet helpers, which refuse to work unless the device is open and which clamp values to
 * the camera's ranges. Each frame arrives on ImageCallbackFunc, which copies or rotates it into a
 * Bitmap, puts it in the two snap slots, raises ImageArrived and signals _snapImageWaitEvent.
 * GrabImage either runs a single-frame snap that waits on that event, or, while grabbing, polls
 * the slot the callback fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

using static WelmeFen.BasicFunctions;

using MvFGCtrlC.NET;

using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Log = DALMELIO.Core.Log;

namespace DALMELIO.DorderixRobotPCIe
{
    public class DorderixCameraPCIeDevice : IVPCameraDevice
    {
        #region Private Fields

        /// <summary>
        /// Module tag passed to every RunningLog call in this class.
        /// </summary>
        private const string TAG = "DorderixRobotCamera";
        /// <summary>
        /// Exception type code that ExceptionCallbackFunc treats as a lost device, which tears the
        /// connection down and raises ConnectionLost.
        /// </summary>
        private const int DeviceLostException = 0x10000001;

        /// <summary>
        /// Shared system handle taken from the helper in the constructor; OnCloseCamera never
        /// closes or clears it.
        /// </summary>
        private CSystem _cSystem;
        /// <summary>
        /// Interface, device and stream handles are opened in that order by Open and are closed in
        /// reverse order by OnCloseCamera, which sets each one back to null.
        /// </summary>
        private CInterface _cInterface;
        private CDevice _device;
        /// <summary>
        /// Feature accessor built on _device in Open; every TryGet/TrySet helper and Load*Feature
        /// call reads and writes through it.
        /// </summary>
        private CParam _deviceParam;
        public CStream _cStream;
        /// <summary>
        /// Set true by Open only after the stream and callbacks are registered, and set false by
        /// OnCloseCamera or when parameter loading throws; IsOpen returns it, so every helper
        /// depends on it.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Latest frame written by ImageCallbackFunc; OnGrabImage takes it after a single snap and
        /// clears it.
        /// </summary>
        private Bitmap _snapBitmap;
        /// <summary>
        /// Refers to the same Bitmap instance as _snapBitmap, not a copy of it.
        /// </summary>
        private Bitmap _snapBitmap1;
        /// <summary>
        /// Reset and disabled at the start of StartGrabbing.
        /// </summary>
        internal DorderixCameraPCIeSoftTriggerManager _softTriggerManager;
        /// <summary>
        /// Taken only by StartGrabbing, so two concurrent starts cannot both configure and start
        /// the stream.
        /// </summary>
        private readonly object _snaplock = new object();
        /// <summary>
        /// Guards the snap path, the polling path and StopGrabber against each other. OnGrabImage
        /// already holds this lock when it calls GetImageDataFromDorderixBuffer, which takes it
        /// again; that is allowed because Monitor locks are reentrant.
        /// </summary>
        private readonly object _bufferlock = new object();
        /// <summary>
        /// Measures elapsed time in the polling loop of GetImageDataFromDorderixBuffer.
        /// </summary>
        private Stopwatch _ss = new Stopwatch();

        /// <summary>
        /// Reset before a single snap and set in the finally block of ImageCallbackFunc, so a
        /// waiting snap wakes even when converting the frame threw.
        /// </summary>
        protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Both callback delegates are built once in the constructor and kept in fields. This holds
        /// them alive as long as the device object, for the native code that calls back through
        /// them.
        /// </summary>
        private CCallback.ExceptionDelegate _cbExceptiondelegate = null;
        private CStream.ImageDelegate _cbImagedelegate = null;
        /// <summary>
        /// Created in Open to attach ExceptionCallbackFunc to the device.
        /// </summary>
        private CCallback _cCallback;

        /// <summary>
        /// Offset added to DigitalShift values when their minimum is negative, so the Gain exposed
        /// to callers starts at 0; see LoadGainFeature.
        /// </summary>
        private double _digitalShitMin = 0;
        /// <summary>
        /// True when LoadGainFeature could not read "Gain" and fell back to "DigitalShift"; the
        /// Gain setter then writes DigitalShift.
        /// </summary>
        private bool _isDigitalShitEnabled = false;

        /// <summary>
        /// Replaced by the value LoadParamFromCamera reads from DeviceScanType; an empty or unknown
        /// value gives AreaScan.
        /// </summary>
        private CameraScanTypeEnum _scanType = CameraScanTypeEnum.AreaScan;
        /// <summary>
        /// The cached values below mirror the camera after LoadParamFromCamera, and the property
        /// getters return them without querying the device.
        /// </summary>
        private CameraAcquisitionModeEnum _acquisitionMode;
        private string _pixelFormat;
        private double _exposure;
        private double _gain;
        private double _gamma;
        private double _triggerDelay;
        private DorderixCameraPCIePreampGainEnum _preampGain;

        /// <summary>
        /// Receives the DigitalShift value written by the Gain setter, while _gain keeps the value
        /// callers see.
        /// </summary>
        private double _oldGain;

        /// <summary>
        /// Crop region in sensor pixels; the X/Y/Width/Height setters read all four back from the
        /// camera after each write.
        /// </summary>
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        private double _lineDebouncerTime;
        private CameraExposureAutoEnum _exposureAuto;

        private CameraTriggerActivationEnum _triggerActivation;
        private DorderixCameraPCIeTriggerSourceEnum _triggerSource;
        private CameraTransformEnum _transform;

        private CameraTiggerSelectorEnum _triggerSelector;
        /// <summary>
        /// Starts as On, but Open overwrites it with the mode read from the camera before it
        /// compares the value with Off.
        /// </summary>
        private CameraTriggerModeEnum _triggerMode = CameraTriggerModeEnum.On;

        private string _lineSelector;
        private string _lineSource;
        private string _lineMode;

        /// <summary>
        /// Copies count bytes from src to dest; used for whole-frame copies, row-by-row copies and
        /// CopyBitmap.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "CopyMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds _ioInfos by selecting each LineSelector value on the camera in turn and reading
        /// that line's LineMode options, debouncer time and strobe flag. Lines that cannot be
        /// selected, or that offer no LineMode, get no entry. The camera's LineSelector is left on
        /// the last line selected.
        /// </summary>
        private void LoadIOInfos()
        {
            // Clears the map first, so calling this again does not keep entries from an earlier
            // load.
            _ioInfos.Clear();

            var ioInfos = _ioInfos;

            CameraEnumFeature supportLineSelectors = new CameraEnumFeature("LineSelector");
            CameraEnumFeature supportLineModes = new CameraEnumFeature("LineMode");
            // Only the list of supported lines matters here; the current selection is discarded.
            LoadEnumFeature(_deviceParam, "LineSelector", supportLineSelectors, out string dummy);
            if (supportLineSelectors.IsSupported)
            {
                foreach (var line in supportLineSelectors.Values)
                {
                    // LineMode, LineDebouncerTime and StrobeEnable apply to the line currently
                    // selected, so the line is selected before they are read.
                    if (TrySetEnumValue("LineSelector", line))
                    {
                        supportLineModes.Clear();
                        LoadEnumFeature(_deviceParam, "LineMode", supportLineModes, out string currentLineMode);
                        if (supportLineModes.IsSupported)
                        {
                            CameraIOInfo ioInfo = new CameraIOInfo();
                            ioInfos.Add(line, ioInfo);
                            ioInfo.SupportLineModes.AddRange(supportLineModes.Values);
                            ioInfo.Line = line;
                            ioInfo.CanOutput = supportLineModes.Contains(CameraFeatureNames.LineMode.Output);
                            ioInfo.CanRead = supportLineModes.Contains(CameraFeatureNames.LineMode.Input);
                            ioInfo.CanStroboscopic = supportLineModes.Contains(CameraFeatureNames.LineMode.Strobe);
                            ioInfo.CanWrite = supportLineModes.Contains(CameraFeatureNames.LineMode.Strobe);
                            // If the mode string does not parse, the entry stays in the map with
                            // its default LineMode, and its debouncer time and strobe flag are not
                            // read.
                            if (!Enum.TryParse(currentLineMode, out CameraLineModeEnum mode))
                            {
                                if (Log.InstanceLogBase.IsWarningEnable)
                                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} LoadIOInfos Cannot parse line mode of " + currentLineMode);
                            }
                            else
                            {
                                ioInfo.LineMode = mode;
                                // If the read fails, the entry keeps its default debouncer time.
                                if (TryGetIntValue("LineDebouncerTime",out int v))
                                    ioInfo.IOLineDebouncerTimeAbs = v;
                                // TryGetBoolValue sets b to false on failure, so a line without
                                // StrobeEnable is recorded as not strobing.
                                TryGetBoolValue("StrobeEnable", out bool b);
                                ioInfo.IsStroboscopicEnabled = b;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Turns strobe off on every line first, so at most one line strobes through this method.
        /// It returns true only when the line is in IOInfos, can strobe, and the LineSelector,
        /// LineMode and StrobeEnable writes all succeed. On any failure the other lines remain
        /// disabled.
        /// </summary>
        public bool EnableStroboscopic(string line)
        {
            DisableStroboscopic();
            if (IOInfos.TryGetValue(line, out CameraIOInfo info))
            {
                if (info.CanStroboscopic)
                {
                    if (TrySetEnumValue("LineSelector", line))
                    {
                        if (TrySetEnumValue("LineMode", CameraFeatureNames.LineMode.Strobe))
                        {
                            if (TrySetBoolValue("StrobeEnable", true))
                            {
                                info.LineMode = CameraLineModeEnum.Strobe;
                                info.IsStroboscopicEnabled = true;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes only to lines whose cached flag says strobe is on. The results of the writes are
        /// ignored, and the cached flag is cleared either way.
        /// </summary>
        public void DisableStroboscopic()
        {
            foreach (var info in IOInfos.Values)
            {
                if (info.CanStroboscopic)
                {
                    if (info.IsStroboscopicEnabled)
                    {
                        TrySetEnumValue("LineSelector", info.Line);
                        TrySetBoolValue("StrobeEnable", false);
                        info.IsStroboscopicEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The value is truncated to an int for the camera, so 12.7 is written as 12, and
        /// TrySetIntValue may clamp it further or round it down to the increment. The cache stores
        /// the requested double. It returns false for a line that is not in IOInfos.
        /// </summary>
        public bool SetLineDebouncerTime(string line, double debouncerTime)
        {
            if (IOInfos.TryGetValue(line, out CameraIOInfo info))
            {
                if (TrySetEnumValue("LineSelector", line))
                {
                    if (TrySetIntValue("LineDebouncerTime", (int)debouncerTime))
                    {
                        info.IOLineDebouncerTimeAbs = debouncerTime;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cached value without querying the camera, and 0 for a line that is not in
        /// IOInfos.
        /// </summary>
        public double GetLineDebouncerTime(string line)
        {
            if (IOInfos.TryGetValue(line, out CameraIOInfo info))
            {
                return info.IOLineDebouncerTimeAbs;
            }
            return 0;
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Chooses between renting bitmaps from BitmapPool and allocating new ones in GetBitmap; it
        /// is read from the app settings in the constructor.
        /// </summary>
        private bool _useMemoryPool = true;

        /// <summary>
        /// Opens nothing; Open does that. bool.Parse throws FormatException if the setting is
        /// neither "true" nor "false", ignoring case.
        /// </summary>
        internal DorderixCameraPCIeDevice(CameraFeatures features, DorderixCameraPCIeInfo info)
        {
            Features = features;
            Info = info;
            _cSystem = DorderixCameraPCIeHelper.SystemHandler;
            _softTriggerManager = new DorderixCameraPCIeSoftTriggerManager();
            _cbExceptiondelegate = ExceptionCallbackFunc;
            _cbImagedelegate = ImageCallbackFunc;

            _useMemoryPool = bool.Parse(ResourceManager.AppSettings("ImageMemoryPool", "UseMemoryPoolInCamera", "true"));
        }

        #endregion

        #region Implenment of IVPCameraDevice

        /// <summary>
        /// Replaces the info that Open uses for the card and camera IDs; an info of any other type
        /// becomes null through the as cast.
        /// </summary>
        public void UpdateCameraInfo(IVPCameraInfo info)
        {
            Info = info as DorderixCameraPCIeInfo;
        }

        /// <summary>
        /// Runs on the SDK's callback thread once per frame. It allocates a bitmap, with width and
        /// height swapped for 90 and 270 degree rotations, then copies or rotates the frame into
        /// it. It then publishes the bitmap in both snap slots, raises ImageArrived, and finally
        /// signals _snapImageWaitEvent.
        /// </summary>
        private void ImageCallbackFunc(ref MV_FG_BUFFER_INFO stBufferInfo, IntPtr pUser)
        {
            if (Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Camera, TAG, $"Sn={Info.SN} ImageCallbackFunc FrameNum={stBufferInfo.nFrameID}" +
                    $" FrameW={stBufferInfo.nWidth}, FrameH={stBufferInfo.nHeight},FrameLen={stBufferInfo.nSize} FrameCounter={stBufferInfo.nFrameCounter}" +
                    $" TriggerIndex={stBufferInfo.nTriggerIndex}");

            var ss = CpuClock.Current;
            try
            {
                // Bytes in one source row: the pixel width for mono, and three times the width for
                // color, so a 2048-wide RGB frame has 6144-byte rows.
                int m2dwidth = (int)stBufferInfo.nWidth;
                // A 90 or 270 degree rotation swaps the output size, so a 2448x2048 frame becomes
                // a 2048x2448 bitmap.
                bool transform90 = (_transform == CameraTransformEnum.Rotate90 ||
                  _transform == CameraTransformEnum.Rotate270);
                int chanel = 1;
                var width = (int)stBufferInfo.nWidth;
                var height = (int)stBufferInfo.nHeight;

                if (DorderixCameraPCIeHelper.IsMono(stBufferInfo.enPixelType))
                {
                    _snapBitmap = transform90 ? GetBitmap(height, width, PixelFormat.Format8bppIndexed) : GetBitmap(width, height, PixelFormat.Format8bppIndexed);
                    // An 8bpp indexed bitmap has 256 palette entries, and entry i is set to gray
                    // level i so that pixel values show as gray. The Palette getter returns a
                    // copy, so the edited copy must be assigned back.
                    var lut = _snapBitmap.Palette;
                    for (int i = 0; i < lut.Entries.Length; ++i)
                    {
                        lut.Entries[i] = Color.FromArgb(i, i, i);
                    }
                    _snapBitmap.Palette = lut;
                    chanel = 1;

                }
                else
                {

                    // Any pixel type that IsMono rejects is copied as three bytes per pixel into a
                    // 24bpp bitmap.
                    _snapBitmap = transform90 ? GetBitmap(height, width, PixelFormat.Format24bppRgb) : GetBitmap(width, height, PixelFormat.Format24bppRgb);
                    m2dwidth = (width) * 3;
                    chanel = 3;
                }


                // LockBits provides Scan0 and Stride; GDI+ pads each stride up to a multiple of 4
                // bytes.
                BitmapData bmData = _snapBitmap.LockBits(new Rectangle(0, 0, _snapBitmap.Width,
                         _snapBitmap.Height), ImageLockMode.ReadWrite, _snapBitmap.PixelFormat);
                IntPtr ptr = bmData.Scan0;
                int length = (int)stBufferInfo.nSize;
                IntPtr pBuffer = stBufferInfo.pBuffer;

                if (_transform != CameraTransformEnum.Normal)
                {
                    // The rotation type is the transform value minus one, so CameraTransformEnum
                    // and DalreNo_Enum_RotationType must keep the same order, with Normal sitting
                    // just before the first rotation. Normal never gets here because of the check
                    // above.
                    var rotateType = (DalreNo_Enum_RotationType)((int)_transform - 1);
                    var curtimert = CpuClock.Current;
                    unsafe
                    {
                        
                        var inBuffer = (byte*)pBuffer.ToPointer();
                        var outBuffer = (byte*)ptr.ToPointer();
                        // Writes the rotated pixels straight into the locked bitmap, using
                        // bmData.Stride for the output rows and m2dwidth for the input rows.
                        DALRENOHelper.ImageRotationFunction(inBuffer, width, height, m2dwidth, chanel, rotateType, bmData.Stride, outBuffer);
                    }
                    if (Log.InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteInfo(VPModule.Camera, TAG, $"Sn={CameraInfo.SN} DoTransform TimeUsed={(CpuClock.Current - curtimert) * 1000} ms.");
                }
                else
                {
                    // When there is no padding, one block copy of nSize bytes is enough; a
                    // 2048-wide mono frame has stride 2048. A 2590-wide mono frame has stride
                    // 2592, so it takes the row-by-row branch.
                    if (bmData.Stride == m2dwidth)
                    {
                        CopyMemory(ptr, stBufferInfo.pBuffer, (uint)length);
                    }
                    else
                    {
                        int rowBytes = m2dwidth;
                        // Copies each row from its packed source offset to its padded destination
                        // offset. Each row writes its own range, so the rows can be copied in
                        // parallel.
                        Parallel.For(0, _snapBitmap.Height, j =>
                        {
                            CopyMemory(ptr + j * bmData.Stride, pBuffer + j * rowBytes, (uint)rowBytes);
                        });
                    }
                }

                // The bits must be unlocked before the bitmap is handed to the event or to a grab
                // caller.
                _snapBitmap.UnlockBits(bmData);

                // _snapBitmap1 is the slot that GetImageDataFromDorderixBuffer polls while grabbing
                // continuously. _snapBitmap is the one OnGrabImage takes after a single snap.
                _snapBitmap1 = _snapBitmap;

                if (Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.Camera, TAG, $"Sn={CameraInfo.SN} Frame ImageToBitmap TimeUsed={(CpuClock.Current - ss) * 1000} ms.");
                if (_snapBitmap != null)
                {
                    // The event gets its own wrapper around the same Bitmap that a later grab may
                    // wrap again.
                    IImageData imageData = BitmapToImageData(_snapBitmap);
                    OnImageArrived(imageData);
                }
                else
                {
                    _snapBitmap = null;
                    RunningLog.WriteError(VPModule.Camera, TAG, "0x00700010", $"Sn={CameraInfo.SN} ImageCallbackFunc ImageToBitmap Is Null");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Camera, TAG, "0x00700010", $"Sn={Info.SN} ImageCallbackFunc Failed.Ex:{ex}");
            }
            finally
            {
                // Signals the event whether or not the frame converted, so a single snap never
                // waits out its full timeout because of an exception here.
                RunningLog.WriteInfo(VPModule.Camera, TAG, "0x00700010", $"Sn={Info.SN} ImageCallbackFunc TimeUsed={(CpuClock.Current - ss) * 1000} ms.");
                _snapImageWaitEvent.Set();
            }
        }

        /// <summary>
        /// For the device-lost code, this closes every handle and then raises ConnectionLost. Every
        /// exception type, including device lost, is then logged as a warning.
        /// </summary>
        private void ExceptionCallbackFunc(MV_FG_EXCEPTION_TYPE enExceptionType, IntPtr pUser)
        {

            if (DeviceLostException == (int)enExceptionType)
            {
                DisConnect();
                OnConnectionLost();
            }
            RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} ExceptionCallback: Error:{enExceptionType}");
        }
        /// <summary>
        /// Close, Destroy and DisConnect all run the same teardown.
        /// </summary>
        public void Close()
        {
            OnCloseCamera(_device);
        }

        /// <summary>
        /// Does nothing; Open does the connecting.
        /// </summary>
        public void Connect()
        {
        }

        public void Destroy()
        {
            OnCloseCamera(_device);
        }

        /// <summary>
        /// Does nothing unless connected. It stops acquisition, detaches the image callback and
        /// closes the stream, detaches the exception callback and closes the device, then closes
        /// the interface. A failing step is logged and the teardown continues, and _isConnected
        /// ends up false. The camera argument is not used.
        /// </summary>
        private void OnCloseCamera(CDevice camera)
        {
            if (_isConnected)
            {
                int nRet = 0;
                //check status
                if (IsGrabbing)
                {
                    nRet = _cStream.StopAcquisition();
                    if (nRet != 0)
                    {
                        RunningLog.WriteError(VPModule.Camera, "DorderixRobotPCIe", "0x0070002B", "OnCloseCamera Stop acquistion failed, ErrorCode:" + GetErrorMessage(nRet));
                    }
                    // IsGrabbing is cleared even when stopping failed.
                    IsGrabbing = false;
                }

                if (_cSystem != null)
                {
                    // Detaches ImageCallbackFunc before the stream is closed.
                    nRet = _cStream.RegisterImageCallBack(null, IntPtr.Zero, true);

                    nRet = _cStream.CloseStream();
                    if (nRet != 0)
                    {
                        RunningLog.WriteError(VPModule.Camera, "DorderixRobotPCIe", "0x0070002B", "OnCloseCamera Close Stream failed, ErrorCode:" + GetErrorMessage(nRet));
                    }
                    _cStream = null;
                }

                if (_device != null)
                {
                    _cCallback.RegisterExceptionCallBack(null, IntPtr.Zero);
                    nRet = _device.CloseDevice();
                    if (nRet != 0)
                    {
                        RunningLog.WriteError(VPModule.Camera, "DorderixRobotPCIe", "0x0070002B", "OnCloseCamera Close Device failed, ErrorCode:" + GetErrorMessage(nRet));
                    }
                    _device = null;
                }

                if (_cInterface != null)
                {
                    nRet = _cInterface.CloseInterface();
                    if (nRet != 0)
                    {
                        RunningLog.WriteError(VPModule.Camera, "DorderixRobotPCIe", "0x0070002B", "OnCloseCamera Close Interface failed, ErrorCode:" + GetErrorMessage(nRet));
                    }
                    _cInterface = null;
                }
                _isConnected = false;
            }
        }

        public void DisConnect()
        {
            OnCloseCamera(_device);
        }

        /// <summary>
        /// Takes the polling path while grabbing and the single-snap path otherwise; see
        /// OnGrabImage.
        /// </summary>
        public IImageData GrabImage(int timeout)
        {
            return OnGrabImage(timeout);
        }

        /// <summary>
        /// Does nothing if already connected. If the interface or the device fails to open, it logs
        /// a warning and returns with _isConnected still false. Otherwise it turns trigger mode
        /// off, opens stream 0 with a single buffer, registers both callbacks, and then loads the
        /// IO lines and parameters.
        /// </summary>
        public void Open()
        {

            if (_isConnected)
            {
                return;
            }
            DorderixCameraPCIeCameraInfo h_info = Info.CameraInfo;
            // Opens the interface using the card index from the camera info.
            int nRet = _cSystem.OpenInterface(h_info.CardIndex, out _cInterface);//不用管理接口，SDK内部管理。
            if (!IsOK(nRet))//打开设备
            {
                if (Log.InstanceLogBase.IsWarningEnable)

                    RunningLog.WriteWarning(VPModule.Camera, TAG,
                        $"Sn={Info.SN} OpenInterface index={h_info.CardIndex},{h_info.CardModelName}-" +
                        $"{h_info.CardSerialNo}({h_info.CardID}) Failed.Ret={GetErrorMessage(nRet)}");
                return;
            }

            //打开相机
            nRet = _cInterface.OpenDeviceByID(h_info.CameraID, out _device);
            if (!IsOK(nRet))
            {
                // warning here
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} OpenDevice index={h_info.CameraIndex},{h_info.CameraModelName}-" +
                        $"{h_info.CameraSerialNo}({h_info.CameraID}) Failed.Ret={GetErrorMessage(nRet)}");
                return;
            }

            //create handle            
            _deviceParam = new CParam(_device);

            //setting trigger off
            nRet = _deviceParam.SetEnumValueByString("TriggerMode", "Off");

            nRet = _device.OpenStream(0, out _cStream);

            //setting stream buffers num
            nRet = _cStream.SetBufferNum(1);

            //register image callback
            nRet = _cStream.RegisterImageCallBack(_cbImagedelegate, IntPtr.Zero, true);

            //register msgcallback
            _cCallback = new CCallback(_device);
            _cCallback.RegisterExceptionCallBack(_cbExceptiondelegate, IntPtr.Zero);

            IsGrabbing = false;

            // Must be set before LoadIOInfos and LoadParamFromCamera, because every TryGet/TrySet
            // helper they call refuses to work unless IsOpen is true.
            _isConnected = true;

            // If loading throws, _isConnected is set back to false and the error is logged; the
            // handles stay open and Open does not rethrow.
            try
            {
                LoadIOInfos();

                LoadParamFromCamera(_deviceParam);

                //close trigger
                // The setter does nothing when the mode is unchanged, so the cached mode is set to
                // On first; turning trigger off then registers the callback and starts acquisition.
                if (_triggerMode == CameraTriggerModeEnum.Off)
                {
                    _triggerMode = CameraTriggerModeEnum.On;
                    TriggerMode = CameraTriggerModeEnum.Off;
                }
            }
            catch (Exception ex)
            {
                _isConnected = false;
                RunningLog.WriteError(VPModule.Camera, TAG, "0x00700000", "Connect failed during loading camera parameters: " + ex.Message);
            }

        }

        /// <summary>
        /// Every SDK call in this class reports success as 0.
        /// </summary>
        private static bool IsOK(int dorderixRet)
        {
            return dorderixRet == 0;
        }

        /// <summary>
        /// Re-reads every feature from the camera; does nothing while closed.
        /// </summary>
        public void LoadAllParamFromCamera()
        {
            if (IsOpen)
            {
                LoadParamFromCamera(_deviceParam);
            }
        }


        /// <summary>
        /// Called after a pixel format change to re-read exposure, gain, gamma and the crop region
        /// and their ranges. For any format other than Mono8 or RGB8 it also resets the transform
        /// to Normal, the same rule the Transform setter applies.
        /// </summary>
        private void LoadParamFromCameraWhenFormatChanged()
        {
            if (IsOpen)
            {
                var _ = _device;
                var features = Features;
                LoadFloatFeature(_deviceParam, "ExposureTime", features.Exposure, out _exposure);
                LoadGainFeature(_deviceParam, "Gain", features.Gain, out _gain);
                LoadFloatFeature(_deviceParam, "Gamma", features.Gamma, out _gamma);

                LoadIntFeature(_deviceParam, "Width", features.CropWidth, out _width);
                LoadIntFeature(_deviceParam, "Height", features.CropHeight, out _height);
                LoadIntFeature(_deviceParam, "OffsetX", features.CropX, out _x);
                LoadIntFeature(_deviceParam, "OffsetY", features.CropY, out _y);

                if (this._pixelFormat != "Mono8" && this._pixelFormat != "RGB8")
                    this._transform = CameraTransformEnum.Normal;
            }
        }
        /// <summary>
        /// Refreshes Features and every cached field from the camera. Several probes write to the
        /// device: DigitalShiftEnable is set to true, the current gamma is written back with
        /// GammaEnable tried if that fails, and ExposureAuto is forced Off. The hard-trigger
        /// support flags are derived last, because they need TriggerSelector loaded.
        /// </summary>
        private void LoadParamFromCamera(CParam paramHandler)
        {
            var features = Features;
            LoadEnumFeature(paramHandler, "DeviceScanType", features.DeviceScanType, out string value);
            _scanType = value == CameraFeatureNames.DeviceScanType.Linescan ? CameraScanTypeEnum.LineScan : CameraScanTypeEnum.AreaScan;

            // The hard trigger count range is fixed at 1 to 255 rather than read from the camera.
            features.HardTriggerNum.IsSupported = true;
            features.HardTriggerNum.MinValue = 1;
            features.HardTriggerNum.MaxValue = 255;

            // Load pixel format enum
            LoadPixelFormatFeature(paramHandler, "PixelFormat", features.PixelFormat, out _pixelFormat);
            // Chooses between Gain and the DigitalShift fallback and sets _isDigitalShitEnabled;
            // see LoadGainFeature.
            LoadGainFeature(paramHandler, "Gain", features.Gain, out _gain);

            // check whether device uses DigitalShiftEnable mode
            bool digitalShiftEnable = false;
            // Writes DigitalShiftEnable as true and reads it back. Gain.IsSupported then follows
            // the readback, replacing what LoadGainFeature set, so a camera that rejects
            // DigitalShiftEnable reports gain as unsupported.
            TrySetBoolValue("DigitalShiftEnable", true);
            TryGetBoolValue("DigitalShiftEnable", out digitalShiftEnable);
            features.Gain.IsSupported = digitalShiftEnable;

            //Load preampGain enum
            LoadEnumFeature(paramHandler, "PreampGain", features.PreampGain, out string preampGain);
            // If the string does not parse, Enum.TryParse leaves _preampGain at its default value.
            if (!Enum.TryParse(preampGain, out _preampGain))
                RunningLog.WriteError(VPModule.Camera, "DorderixCameraPCIe", "0x00700018", "PreampGain load failed.");

            // load exposure value
            LoadFloatFeature(paramHandler, "ExposureTime", features.Exposure, out _exposure);

            // load gamma value
            LoadFloatFeature(paramHandler, "Gamma", features.Gamma, out _gamma);

            // Writes back the gamma just read. Only if that write fails does it try GammaEnable
            // and let that readback decide Gamma.IsSupported; otherwise the flag set by
            // LoadFloatFeature stands.
            if (!TrySetFloatValue("Gamma", _gamma))
            {
                bool gammaEnable = false;
                TrySetBoolValue("GammaEnable", true);
                TryGetBoolValue("GammaEnable", out gammaEnable);
                features.Gamma.IsSupported = gammaEnable;
            }

            // Crop is reported as supported without asking the camera.
            features.Crop.IsSupported = true;

            // load width value
            LoadIntFeature(paramHandler, "Width", features.CropWidth, out _width);

            // load height value
            LoadIntFeature(paramHandler, "Height", features.CropHeight, out _height);

            // load offset x value
            LoadIntFeature(paramHandler, "OffsetX", features.CropX, out _x);

            // load offset y value
            LoadIntFeature(paramHandler, "OffsetY", features.CropY, out _y);

            //load LineDebouncerTime value
            LoadIntFeature(paramHandler, "LineDebouncerTime", features.LineDebouncerTime, out int value2);
            _lineDebouncerTime = value2;

            // Load auto exposure  mode
            LoadEnumFeature(paramHandler, "ExposureAuto", features.ExposureAuto, out string aet);
            _exposureAuto = CameraHelper.ConvertExposureAutoFromString(aet);
            // Whenever the camera has auto exposure on, it is switched off. The cache is then set
            // to Off even if the write failed.
            if (_exposureAuto != CameraExposureAutoEnum.Off)
            {
                TrySetEnumValue(ref _exposureAuto, "ExposureAuto", CameraExposureAutoEnum.Off, CameraHelper.ConvertExposureAutoToString, CameraHelper.ConvertExposureAutoFromString);
                _exposureAuto = CameraExposureAutoEnum.Off;
            }

            LoadEnumFeature(paramHandler, "AcquisitionMode", features.AcquisitionMode, out string acqMode);

            _acquisitionMode = CameraHelper.ConvertAcquisitionModeFromString(acqMode);

            // Load trigger source enum
            LoadEnumFeature(paramHandler, "TriggerSource", features.HardTriggerSource, out string ts);
            LoadEnumFeature(paramHandler, "TriggerSelector", features.TriggerSelector, out string tss);
            LoadEnumFeature(paramHandler, "TriggerMode", features.TriggerMode, out string tm);
            LoadEnumFeature(paramHandler, "TriggerActivation", features.HardTriggerActivation, out string ta);

            //load line selector
            LoadEnumFeature(paramHandler, "LineSelector", features.LineSelector, out _lineSelector);

            //load trigger delay
            LoadFloatFeature(paramHandler, "TriggerDelay", features.HardTriggerDelay, out _triggerDelay);

            //load line source
            LoadEnumFeature(paramHandler, "LineSource", features.LineSource, out _lineSource);

            //load line mode
            LoadEnumFeature(paramHandler, "LineMode", features.LineMode, out _lineMode);

            _triggerActivation = CameraHelper.ConvertTriggerActivationFromString(ta);
            _triggerSource =ConvertTriggerSourceFromString(ts);
            _triggerMode = CameraHelper.ConvertTriggerModeFromString(tm);
            _triggerSelector = CameraHelper.ConvertTriggerSelectorFromString(tss);

            // Hard trigger counts as supported when a trigger source exists and the selector
            // offers FrameStart or FrameBurstStart. AcquisitionStart and LineStart use the same
            // test with their own selector value.
            features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart) || features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameBurstStart));
            features.AcquisitionStart.IsSupported = features.HardTriggerSource.IsSupported && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.AcquisitionStart));
            features.LineStart.IsSupported = features.HardTriggerSource.IsSupported && (features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.LineStart));
        }

        /// <summary>
        /// Matches exact strings only; any other string, including an empty one from a failed load,
        /// maps to TriggerSoftware.
        /// </summary>
        private DorderixCameraPCIeTriggerSourceEnum ConvertTriggerSourceFromString(string triggerSource)
        {
            DorderixCameraPCIeTriggerSourceEnum triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;

            if ("Software" == triggerSource)
            {
                triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;
            }
            else if ("Line0" == triggerSource)
            {
                triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.Line0;
            }
            else if ("Line2" == triggerSource)
            {
                triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.Line2;
            }
            else if ("Counter0" == triggerSource)
            {
                triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.Counter0;
            }
            else if ("LinkTrigger0" == triggerSource)
            {
                triggerSourceEnums = DorderixCameraPCIeTriggerSourceEnum.LinkTrigger0;
            }

            return triggerSourceEnums;
        }

        /// <summary>
        /// Works like LoadEnumFeature, but keeps only the formats that IsSupportFormat accepts. If
        /// the current format was filtered out or could not be matched, the value becomes Mono8 and
        /// Mono8 is written to the camera.
        /// </summary>
        private void LoadPixelFormatFeature(CParam paramHandler, string name, CameraEnumFeature feature, out string value)
        {
            feature.Clear();
            feature.IsSupported = false;
            value = string.Empty;
            var val = new MV_FG_ENUMVALUE();
            int r = paramHandler.GetEnumValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"LoadPixelFormatFeature Param='{name}'", r);
                return;
            }
            uint supportedNum = val.nSupportedNum;
            //get  support Pixtype
            feature.IsSupported = supportedNum != 0;
            for (int i = 0; i < supportedNum; i = i + 1)
            {
                uint enumValue = val.nSupportValueArray[i];

                // keep only supported formats
                if (DorderixCameraPCIeHelper.IsSupportFormat((MV_FG_PIXEL_TYPE)((int)enumValue)))
                {
                    feature.Values.Add(val.strSymbolicArray[i].strInfo);//get supported value strings
                    //get current pixeltype   
                    if (enumValue == val.nCurValue)
                    {
                        value = val.strSymbolicArray[i].strInfo;
                    }
                }
            }

            if (string.IsNullOrEmpty(value))
            {
                value = "Mono8";
                TrySetEnumValue(ref _pixelFormat, "PixelFormat", value);
            }
        }

        /// <summary>
        /// Clears the feature and marks it unsupported, then fills it with the symbolic names of
        /// every supported value. The out value is the name whose number equals the current value,
        /// or empty if the read failed or nothing matched.
        /// </summary>
        private void LoadEnumFeature(CParam paramHandler, string name, CameraEnumFeature feature, out string value)
        {
            feature.Clear();
            feature.IsSupported = false;
            value = string.Empty;
            var val = new MV_FG_ENUMVALUE();
            int r = paramHandler.GetEnumValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"LoadEnumFeature Param='{name}'", r);
                return;
            }
            uint supportedNum = val.nSupportedNum;

            //get supported values
            feature.IsSupported = supportedNum != 0;
            for (int i = 0; i < supportedNum; i = i + 1)
            {
                uint enumValue = val.nSupportValueArray[i];
                feature.Values.Add(val.strSymbolicArray[i].strInfo);//get supported value strings
                //get current value
                if (enumValue == val.nCurValue)
                {
                    value = val.strSymbolicArray[i].strInfo;
                }
            }
        }

        /// <summary>
        /// Reads Gain first. If that fails, it switches to DigitalShift and shifts the range so
        /// that it starts at 0. For example, a DigitalShift range of -6..6 with current -2 gives
        /// _digitalShitMin 6, value 4, range 0..12 and Increment 1. If both reads fail, the feature
        /// stays unsupported, value is 0, and _isDigitalShitEnabled remains true.
        /// </summary>
        private void LoadGainFeature(CParam paramHandler, string name, CameraRangeFeature feature, out double value)
        {
            feature.IsSupported = false;
            value = 0;
            var val = new MV_FG_FLOATVALUE();
            var r = paramHandler.GetFloatValue(name, ref val);
            if (IsOK(r))
            {
                value = val.fCurValue;
                feature.MinValue = val.fMin;
                feature.MaxValue = val.fMax;
                feature.IsSupported = true;
                _isDigitalShitEnabled = false;
            }
            else
            {
                _isDigitalShitEnabled = true;
                // fall back to digital shift
                r = paramHandler.GetFloatValue("DigitalShift", ref val);
                if (!IsOK(r))
                {
                    // warning
                    LogErrorMessage($"LoadFloatFeature Param='{name}' Feature", r);
                    return;
                }

                if (val.fMin < 0)
                {
                    _digitalShitMin = Math.Abs(val.fMin);
                    value = val.fCurValue + _digitalShitMin;
                    feature.MinValue = 0;
                    feature.MaxValue = val.fMax + _digitalShitMin;
                }
                else
                {
                    value = val.fCurValue;
                    feature.MinValue = val.fMin;
                    feature.MaxValue = val.fMax;
                }
                feature.Increment = 1;
                feature.IsSupported = true;


            }
        }


        /// <summary>
        /// Reads the current value and the min/max into the feature; Increment is not touched. On
        /// failure the feature is unsupported and value is 0.
        /// </summary>
        private void LoadFloatFeature(CParam paramHandler, string name, CameraRangeFeature feature, out double value)
        {
            feature.IsSupported = false;
            value = 0;
            var val = new MV_FG_FLOATVALUE();
            var r = paramHandler.GetFloatValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"LoadFloatFeature Param='{name}' Feature", r);
                return;
            }
            value = val.fCurValue;
            feature.MinValue = val.fMin;
            feature.MaxValue = val.fMax;
            feature.IsSupported = true;
        }

        /// <summary>
        /// Like LoadFloatFeature, but also copies the increment; the current value is cast to int.
        /// </summary>
        private void LoadIntFeature(CParam paramHandler, string name, CameraRangeFeature feature, out int value)
        {
            feature.IsSupported = false;
            value = 0;
            var val = new MV_FG_INTVALUE();
            var r = paramHandler.GetIntValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"LoadIntFeature Param='{name}' Feature", r);
                return;
            }
            value = (int)val.nCurValue;
            feature.MinValue = val.nMin;
            feature.MaxValue = val.nMax;
            feature.Increment = val.nInc;
            feature.IsSupported = true;
        }

        /// <summary>
        /// Returns true after a successful read even when no symbol matches the current value, in
        /// which case value stays null.
        /// </summary>
        private bool TryGetEnumValue(string name, out string value)
        {
            value = null;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " TryGetEnumValue name='" + name + "' Failed. Since device is not opened");
                return false;
            }
            var val = new MV_FG_ENUMVALUE();
            int r = _deviceParam.GetEnumValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TryGetEnumValue Param='{name}'.", r);
                return false;
            }
            uint supportedNum = val.nSupportedNum;

            for (int i = 0; i < supportedNum; i = i + 1)
            {
                uint enumValue = val.nSupportValueArray[i];
                if (enumValue == val.nCurValue)
                {
                    value = val.strSymbolicArray[i].strInfo;//get supported value strings
                }
            }

            return true;
        }

        /// <summary>
        /// Converts both enum values to strings and writes the new one. On success the cache is
        /// converted back from the new string; on failure oldValue is unchanged.
        /// </summary>
        private bool TrySetEnumValue<T>(ref T oldValue, string name, T newValue, Func<T, string> toStrFunc, Func<string, T> fromStrFunc)
        {
            string oldStr = toStrFunc(oldValue);
            string newStr = toStrFunc(newValue);
            if (TrySetEnumValue(ref oldStr, name, newStr))
            {
                oldValue = fromStrFunc(oldStr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The cache takes the new string only when the write succeeds.
        /// </summary>
        private bool TrySetEnumValue(ref string oldValue, string name, string value)
        {
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;
        }


        /// <summary>
        /// On success the cache stores the requested value, not the clamped one. A request of
        /// 200000 against a max of 100000 writes 100000 but caches 200000. On failure the cache is
        /// re-read from the camera, and it becomes 0 if that read also fails, for example while
        /// closed.
        /// </summary>
        private bool TrySetFloatValue(ref double oldValue, string name, double value)
        {
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }
            TryGetFloatValue(name, out oldValue);
            return false;
        }

        /// <summary>
        /// Writes, reads back, and returns true only if the device holds exactly the requested
        /// value. With min 8 and increment 8, a request of 1001 is written as 1000, the cache
        /// becomes 1000 and the result is false. If the write itself fails, the read is skipped and
        /// oldValue is unchanged.
        /// </summary>
        protected bool TrySetIntValue(ref int oldValue, string name, int value)
        {
            return TrySetIntValue(name, value) && TryGetIntValue(name, out oldValue) && value == oldValue;
        }

        /// <summary>
        /// Sends the value by its symbolic name; the device must be open.
        /// </summary>
        private bool TrySetEnumValue(string name, string value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " TrySetEnumValue name='" + name + "' value='" + value + "' Failed. Since device is not opened");
                return false;
            }
            int r = _deviceParam.SetEnumValueByString(name, value);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"SetEnumValueByString Param='{name}' value='{value}'.", r);
                return false;
            }
            return true;
        }

        private bool TryGetFloatValue(string name, out double value)
        {
            value = 0;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " TryGetFloatValue name='" + name + "' Failed. Since device is not opened");
                return false;
            }
            var val = new MV_FG_FLOATVALUE();
            int r = _deviceParam.GetFloatValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TryGetFloatValue Param='{name}'.", r);
                return false;
            }
            value = val.fCurValue;
            return true;
        }

        /// <summary>
        /// Reads the range first, clamps an out-of-range value after logging a warning, then writes
        /// it as a float, so a gain of 30 with max 24 writes 24 and returns true.
        /// </summary>
        private bool TrySetFloatValue(string name, double value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} TrySetFloatValue name='{name}' value='{value}' Failed. Since device is not opened");
                return false;
            }
            var val = new MV_FG_FLOATVALUE();
            int r = _deviceParam.GetFloatValue(name, ref val);
            if (!IsOK(r))
            {
                LogErrorMessage($"TrySetFloatValue GetFloatValue Param='{name}' value='{value}'.", r);
                return false;
            }
            var min = val.fMin;
            var max = val.fMax;
            if (value < min || value > max)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} TrySetFloatValue  name='{name}' value='{value}' min={min} max={max} Failed. Since value is OutofRange");
                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }
            // The cast to float keeps only about seven significant digits.
            r = _deviceParam.SetFloatValue(name, (float)value);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TrySetFloatValue SetFloatValue Param='{name}' value='{value}'.", r);
                return false;
            }
            return true;
        }

        private bool TryGetIntValue(string name, out int value)
        {
            value = 0;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " TryGetIntValue name='" + name + "' Failed. Since device is not opened");
                return false;
            }
            var val = new MV_FG_INTVALUE();
            int r = _deviceParam.GetIntValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"[Camera][DorderixRobotCamera] TryGetIntValue Param='{name}'.", r);
                return false;
            }
            value = (int)val.nCurValue;
            return true;
        }

        /// <summary>
        /// Clamps the value to the range, then snaps it down onto the increment grid that starts at
        /// min. For example, min 0, increment 4 and value 1023 writes 1020.
        /// </summary>
        private bool TrySetIntValue(string name, int value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} TrySetIntValue name='{name}' value='{value}' Failed. Since device is not opened");
                return false;
            }
            var val = new MV_FG_INTVALUE();
            int r = _deviceParam.GetIntValue(name, ref val);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TrySetIntValue GetIntValue Param='{name}' value='{value}'.", r);
                return false;
            }
            var min = val.nMin;
            var max = val.nMax;
            if (value < min || value > max)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} TrySetIntValue  name='{name}' value='{value}' min={min} max={max} Failed. Since value is OutofRange");
                value = (int)Math.Min(value, max);
                value = (int)Math.Max(value, min);
            }

            var inc = (int)val.nInc;
            if (inc > 1)
            {
                // Integer division truncates, so values are always rounded toward min, never up.
                value = (int)min + (value - (int)min) / inc * inc;
            }

            r = _deviceParam.SetIntValue(name, value);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TrySetIntValue SetIntValue Param='{name}' value='{value}'.", r);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false with value false when closed or when the read fails.
        /// </summary>
        protected bool TryGetBoolValue(string name, out bool value)
        {
            value = false;
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " TryGetBoolValue name='" + name + "' Failed. Since device is not opened");
                return false;
            }
            bool t_value = false;
            int r = _deviceParam.GetBoolValue(name, ref t_value);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TryGetBoolValue Param='{name}'.", r);
                return false;
            }
            value = t_value;
            return true;
        }

        /// <summary>
        /// Returns false when closed or when the SDK rejects the write.
        /// </summary>
        protected bool TrySetBoolValue(string name, bool value)
        {
            if (!IsOpen)
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, $"Sn={Info.SN} TrySetBoolValue name='{name}' value='{value}' Failed. Since device is not opened");
                return false;
            }
            int r = _deviceParam.SetBoolValue(name, value);
            if (!IsOK(r))
            {
                // warning
                LogErrorMessage($"TrySetBoolValue name='{name}' value='{value}' Failed.", r);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs under _snaplock and returns early when already grabbing or closed. It resets and
        /// disables the soft trigger manager, switches trigger mode on, and selects FrameStart if
        /// the camera offers it, otherwise LineStart. It then starts continuous acquisition, so
        /// with trigger mode on, frames arrive when a trigger fires.
        /// </summary>
        public void StartGrabbing()
        {
            lock (_snaplock)
            {
                if (IsGrabbing)
                    return;
                if (!IsOpen)
                    return;
                if (!IsConnected)
                    return;

                _softTriggerManager.Reset(this);
                _softTriggerManager.Disable();

                // If the mode actually changes, the TriggerMode setter stops the stream and
                // re-registers the image callback; see that setter.
                TriggerMode = CameraTriggerModeEnum.On;

                if (Features.TriggerSelector.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
                    TriggerSelector  = CameraTiggerSelectorEnum.FrameStart;
                else
                    TriggerSelector = CameraTiggerSelectorEnum.LineStart;

                // Acquisition mode is set before the stream starts. IsGrabbing reflects only
                // whether StartAcquisition succeeded.
                AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                var result = _cStream.StartAcquisition();
                IsGrabbing = IsOK(result);

            }
        }

        /// <summary>
        /// IsGrabbing is cleared even when the stream is null and nothing was stopped.
        /// </summary>
        public void StopGrabbing()
        {
            StopGrabber(_cStream);
            IsGrabbing = false;
        }

        /// <summary>
        /// Takes _bufferlock, so it waits for any grab in progress. It leaves the acquisition mode
        /// at SingleFrame, ready for the next snap; trigger mode is not changed.
        /// </summary>
        private void StopGrabber(CStream stream)
        {
            if (stream == null) return;
            lock (_bufferlock)
            {
                stream.StopAcquisition();
                AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
            }
        }

        /// <summary>
        /// While grabbing, it waits for the next frame from the callback. Otherwise it does one
        /// snap: set SingleFrame, start, wait up to timeout milliseconds for the callback, and
        /// stop. A timeout returns an error image instead of throwing.
        /// </summary>
        private IImageData OnGrabImage(int timeout)
        {


            lock (_bufferlock)
            {
                if (IsGrabbing)
                {
                    return RetrieveImage(timeout);
                }
                var ss = CpuClock.Current;
                {
                    // Resets before starting, so a Set left over from an earlier frame cannot
                    // satisfy this wait.
                    _snapImageWaitEvent.Reset();

                    AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;

                    _cStream.StartAcquisition();

                    // Timeout.Infinite (-1) waits without limit; 0 returns at once unless the
                    // event is already set.
                    if (!_snapImageWaitEvent.WaitOne(timeout))
                    {
                        RunningLog.WriteInfo(VPModule.Camera, TAG, $"Sn={Info.SN} OnGrabImage timeout TimeUsed={(CpuClock.Current - ss) * 1000} ms.");
                        _cStream.StopAcquisition();
                        return new ImageDataImpl("SnapImageTimeOut");
                    }
                    else
                    {
                        // Takes the frame and clears both slots, so a later poll does not return
                        // this snap again.
                        var bitmap = _snapBitmap;
                        _snapBitmap = null;
                        _snapBitmap1 = null;
                        _cStream.StopAcquisition();

                        if (bitmap == null)
                            return new ImageDataImpl("SnapImageFailed");

                        RunningLog.WriteInfo(VPModule.Camera, TAG, $"Sn={Info.SN} OnGrabImage TimeUsed={(CpuClock.Current - ss) * 1000} ms.");
                        return BitmapToImageData(bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Used by the TriggerMode setter around a mode change; a failure is only logged.
        /// </summary>
        public void RegisterImageCallBack()
        {
            int result = _cStream.RegisterImageCallBack(_cbImagedelegate, IntPtr.Zero, true);
            if (!IsOK(result))
                LogErrorMessage($"RegisterImageCallBack", result);
        }

        /// <summary>
        /// Passing a null delegate detaches the image callback; a failure is only logged.
        /// </summary>
        public void UnRegisterImageCallBack()
        {
            int result = _cStream.RegisterImageCallBack(null, IntPtr.Zero, true);
            if (!IsOK(result))
                LogErrorMessage($"UnRegisterImageCallBack", result);
        }

        private IImageData RetrieveImage(int timeout)
        {
            return GetImageDataFromDorderixBuffer(timeout);
        }


        /// <summary>
        /// Raised on the SDK callback thread once per successfully converted frame.
        /// </summary>
        public event EventHandler<ImageArrivedEventArgs> ImageArrived;

        /// <summary>
        /// Raised after the teardown that a device-lost exception triggers.
        /// </summary>
        public event EventHandler ConnectionLost;

        protected virtual void OnImageArrived(IImageData image)
        {
            ImageArrived?.Invoke(this, new ImageArrivedEventArgs(image));
        }

        /// <summary>
        /// Wraps the bitmap with its width and height.
        /// </summary>
        private IImageData BitmapToImageData(Bitmap bmp)
        {
            return new ImageDataImpl(bmp, bmp.Width, bmp.Height, ImageType.BGR, true);
        }


        /// <summary>
        /// Polls _snapBitmap1 every 10 ms until a frame is there or timeout milliseconds pass, then
        /// takes the frame and clears the slot so each frame is returned at most once. A frame that
        /// arrived before the call is returned at once. A timeout of 0 or less skips the loop and
        /// returns "Timeout" immediately. _bufferlock is held for the whole wait.
        /// </summary>
        private IImageData GetImageDataFromDorderixBuffer(int timeout)
        {
            lock (_bufferlock)
            {
                _ss.Restart();
                Bitmap bitmap = null;
                while (_ss.ElapsedMilliseconds < timeout)
                {
                    if (_snapBitmap1 != null)
                    {
                        bitmap = _snapBitmap1;
                        break;
                    }
                    // Because of the 10 ms sleep, a frame can be noticed up to about 10 ms after
                    // it arrives.
                    Thread.Sleep(10);
                }

                if (bitmap != null)
                {
                    _snapBitmap1 = null;
                    return BitmapToImageData(bitmap);
                }
                else
                    return new ImageDataImpl("Timeout");
            }
        }

        /// <summary>
        /// Logs only non-zero codes, as a warning when warnings are enabled, with the SDK's message
        /// for the code.
        /// </summary>
        private void LogErrorMessage(string operateMsg, int errorCode)
        {
            if (!IsOK(errorCode))
            {
                if (Log.InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.Camera, TAG, "Sn=" + Info.SN + " " + operateMsg + ".Error=" + GetErrorMessage(errorCode));
            }
        }

        private string GetErrorMessage(int errorCode)
        {
            return DorderixCameraPCIeHelper.GetErrorMessage(errorCode);
        }

       /// <summary>
       /// Does nothing until Open has created _deviceParam; the command's result is ignored.
       /// </summary>
       public void ExecuteSoftwareTrigger()
        {
            _deviceParam?.SetCommandValue("TriggerSoftware");
        }

        #endregion

        /// <summary>
        /// With the pool enabled, 24bpp maps to BGR and every other format to Gray, and the rented
        /// control is cast with as Bitmap; otherwise a new Bitmap of the given format is allocated.
        /// </summary>
        private Bitmap GetBitmap(int weight, int height, PixelFormat pf)
        {
            Bitmap bitmap = null;
            if (_useMemoryPool)
            {
                DALMELIO.Core.PixelFormat f = DALMELIO.Core.PixelFormat.Gray;
                if (pf == PixelFormat.Format24bppRgb)
                    f = DALMELIO.Core.PixelFormat.BGR;
                else if (pf == PixelFormat.Format8bppIndexed)
                    f = DALMELIO.Core.PixelFormat.Gray;
                bitmap = BitmapPool.Rent(weight, height, f).Control as Bitmap;
            }
            else
                bitmap = new Bitmap(weight, height, pf);
            return bitmap;
        }

        /// <summary>
        /// Rents a destination of the same size and format and block-copies the source's pixels
        /// into it. It then disposes the source and sets the caller's reference to null, even when
        /// the copy throws.
        /// </summary>
        private void CopyBitmap(ref Bitmap source, ref Bitmap destination)
        {
            var s1 = CpuClock.Current;
            var pixelFormat = DALMELIO.Core.PixelFormat.Gray;
            if (source.PixelFormat == PixelFormat.Format24bppRgb)
                pixelFormat = DALMELIO.Core.PixelFormat.BGR;
            destination = BitmapPool.Rent(source.Width, source.Height, pixelFormat).Control as Bitmap;

            var bitmapData1 = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadWrite, source.PixelFormat);
            var bitmapData2 = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height), ImageLockMode.ReadWrite, destination.PixelFormat);

            try
            {
                // The byte count is the stride's size times the height; a stride of 2592 and 2048
                // rows copy 5,308,416 bytes.
                int bytes = Math.Abs(bitmapData1.Stride) * source.Height;
                CopyMemory(bitmapData2.Scan0, bitmapData1.Scan0, (uint)bytes);
            }
            finally
            {
                destination.UnlockBits(bitmapData2);
                source.UnlockBits(bitmapData1);

                source.Dispose();
                source = null;

                if (Log.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteInfo(VPModule.Camera, "DorderixRobotPCIe", $"Sn={Info.SN} CopyBitmap TimeUsed={(CpuClock.Current - s1) * 1000} ms.");

            }
        }



        #region Implement of VPCameraDevice Properties
        /// <summary>
        /// The write and the reload run inside HoldTriggerMode with On. The reload re-reads
        /// exposure, gain, gamma and the crop region, and resets the transform for formats other
        /// than Mono8 and RGB8.
        /// </summary>
        public string Format
        {
            get => _pixelFormat;
            set
            {
                using (VPCameraDeviceHelper.HoldTriggerMode(this, CameraTriggerModeEnum.On))
                {
                    TrySetEnumValue(ref _pixelFormat, "PixelFormat", value);
                    LoadParamFromCameraWhenFormatChanged();
                }
            }
        }
        /// <summary>
        /// Clamped to the camera's range on write; see TrySetFloatValue for what the cache keeps.
        /// </summary>
        public double Exposure { get => _exposure; set => TrySetFloatValue(ref _exposure, "ExposureTime", value); }
        /// <summary>
        /// In DigitalShift mode the offset is removed before writing, so with an offset of 6 a Gain
        /// of 4 writes DigitalShift -2. _gain takes the requested value whether or not that write
        /// succeeded.
        /// </summary>
        public double Gain { get => _gain;
            set
            {
                if (_isDigitalShitEnabled)
                {
                    var v = value - _digitalShitMin;
                    TrySetFloatValue(ref _oldGain, "DigitalShift", v);
                    _gain = value;
                }
                else
                    TrySetFloatValue(ref _gain, "Gain", value);
            }
        }

        /// <summary>
        /// Writes nothing when the value is unchanged. The enum name is sent as the camera symbol,
        /// and the cache takes the new value even if the write failed.
        /// </summary>
        public DorderixCameraPCIePreampGainEnum PreampGain
        {
            get => _preampGain;
            set
            {
                if (_preampGain != value)
                {
                    string preampGain = _preampGain.ToString();
                    TrySetEnumValue(ref preampGain, "PreampGain", value.ToString());
                    _preampGain = value;
                }
            }
        }

        /// <summary>
        /// Written as a float and clamped to the range read at write time.
        /// </summary>
        public double Gamma { get => _gamma; set => TrySetFloatValue(ref _gamma, "Gamma", value); }
        public double AutoTargetValue { get; set; }
        public bool AutoAOIUsageWhiteBalance { get; set; } = false;

        /// <summary>
        /// The value is truncated to an int. The cache then holds the device's read-back value
        /// after a successful write, or the old value when the write itself fails.
        /// </summary>
        public double LineDebouncerTime { get => _lineDebouncerTime; set { int v = (int)_lineDebouncerTime; TrySetIntValue(ref v, "LineDebouncerTime", (int)value); _lineDebouncerTime = v; } }
        /// <summary>
        /// After the write, OffsetX and Width are re-read, so the cache and
        /// Features.CropX/CropWidth carry the camera's current values and limits.
        /// </summary>
        public int X { get => _x; set {
                TrySetIntValue(ref _x, "OffsetX", value);
                LoadIntFeature(_deviceParam, "OffsetX", Features.CropX, out _x);
                LoadIntFeature(_deviceParam, "Width", Features.CropWidth, out _width);
            }
             }
        /// <summary>
        /// After the write, OffsetY and Height are re-read, so the cache and
        /// Features.CropY/CropHeight carry the camera's current values and limits.
        /// </summary>
        public int Y { get => _y; set
            {
                TrySetIntValue(ref _y, "OffsetY", value);
                LoadIntFeature(_deviceParam, "OffsetY", Features.CropY, out _y);
                LoadIntFeature(_deviceParam, "Height", Features.CropHeight, out _height);
            }
        }
        /// <summary>
        /// Re-reads OffsetX and Width after the write, as the X setter does.
        /// </summary>
        public int Width
        {
            get => _width; set
            {
                TrySetIntValue(ref _width, "Width", value);
                LoadIntFeature(_deviceParam, "OffsetX", Features.CropX, out _x);
                LoadIntFeature(_deviceParam, "Width", Features.CropWidth, out _width);
            }
        }

        /// <summary>
        /// Re-reads OffsetY and Height after the write, as the Y setter does.
        /// </summary>
        public int Height
        {
            get => _height; set
            {
                TrySetIntValue(ref _height, "Height", value);
                LoadIntFeature(_deviceParam, "OffsetY", Features.CropY, out _y);
                LoadIntFeature(_deviceParam, "Height", Features.CropHeight, out _height);
            }
        }

        public int AutoAOIOffsetX { get; set; }
        public int AutoAOIOffsetY { get; set; }
        public int AutoAOIWidth { get; set; }
        public int AutoAOIHeight { get; set; }

        /// <summary>
        /// Converted to and from the camera's symbol by the CameraHelper functions.
        /// </summary>
        public CameraExposureAutoEnum AutoExposureType
        {
            get => _exposureAuto;
            set
            {
                TrySetEnumValue(ref _exposureAuto, "ExposureAuto", value,
                    CameraHelper.ConvertExposureAutoToString,
                    CameraHelper.ConvertExposureAutoFromString);
            }
        }

        /// <summary>
        /// Writes nothing when the value is unchanged. The enum name is sent as the TriggerSource
        /// symbol, and the cache takes the new value even if the write failed.
        /// </summary>
        public DorderixCameraPCIeTriggerSourceEnum DorderixCameraPCIeTriggerSource
        {
            get => _triggerSource;
            set
            {
                if (_triggerSource != value)
                {
                    string triggerSouce = _triggerSource.ToString();
                    TrySetEnumValue(ref triggerSouce, "TriggerSource", value.ToString());
                    _triggerSource = value;
                }
            }
        }

        /// <summary>
        /// Plain stored value; it is not sent to the camera.
        /// </summary>
        public CameraTriggerSourceEnum TriggerSource { get; set; }

        public CameraTriggerActivationEnum TriggerActivation
        {
            get => _triggerActivation;
            set
            {
                TrySetEnumValue(ref _triggerActivation, "TriggerActivation", value,
                    CameraHelper.ConvertTriggerActivationToString,
                    CameraHelper.ConvertTriggerActivationFromString);
            }
        }
        public CameraTiggerSelectorEnum TriggerSelector
        {
            get => _triggerSelector; set
            {
                TrySetEnumValue(ref _triggerSelector, "TriggerSelector", value,
            CameraHelper.ConvertTriggerSelectorToString,
                CameraHelper.ConvertTriggerSelectorFromString);
            }
        }
        /// <summary>
        /// Acts only when the value changes: stop the stream, detach the image callback, write the
        /// mode, then reattach the callback. If the mode ends up Off, acquisition switches to
        /// Continuous and restarts; if it ends up On, acquisition switches to SingleFrame and the
        /// stream stays stopped. The branch tests the cache after the write, so a failed write
        /// keeps the old mode's branch.
        /// </summary>
        public CameraTriggerModeEnum TriggerMode
        {
            get => _triggerMode;
            set
            {
                if (_triggerMode != value)
                {
                    _cStream?.StopAcquisition();

                    UnRegisterImageCallBack();
                    TrySetEnumValue(ref _triggerMode, "TriggerMode", value,
             CameraHelper.ConvertTriggerModeToString,
                 CameraHelper.ConvertTriggerModeFromString);
                    RegisterImageCallBack();

                    if (_triggerMode == CameraTriggerModeEnum.Off)
                    {
                        AcquisitionMode = CameraAcquisitionModeEnum.Continuous;
                        _cStream?.StartAcquisition();
                    }
                    else
                        AcquisitionMode = CameraAcquisitionModeEnum.SingleFrame;
                }
            }
        }
        /// <summary>
        /// Plain stored values, none of which are sent to the camera.
        /// </summary>
        public int HardImageNum { get; set; }
        public double TriggerDelay { get => _triggerDelay; set => TrySetFloatValue(ref _triggerDelay, "TriggerDelay", value); }
        public bool IsStroboscopicPhoto { get; set; }
        public string StroboscopicOutput { get; set; }
        public double AcquisitionFrequency { get; set; }
        /// <summary>
        /// Converted to and from the camera's symbol by the CameraHelper functions.
        /// </summary>
        public CameraAcquisitionModeEnum AcquisitionMode
        {
            get => _acquisitionMode;
            set => TrySetEnumValue(ref _acquisitionMode, "AcquisitionMode", value,
                CameraHelper.ConvertAcquisitionModeToString,
                CameraHelper.ConvertAcquisitionModeFromString);
        }
        public CameraScanTypeEnum ScanType => _scanType;
        public bool IsOpen => _isConnected;
        /// <summary>
        /// Same value as IsOpen.
        /// </summary>
        public bool IsConnected => IsOpen;
        /// <summary>
        /// Set by StartGrabbing from the StartAcquisition result, and cleared by Open, StopGrabbing
        /// and OnCloseCamera.
        /// </summary>
        public bool IsGrabbing { get; private set; }
        public CameraFeatures Features { get; }
        internal DorderixCameraPCIeInfo Info { get; set; }
        /// <summary>
        /// Case-insensitive substring test on the format name: "RGB8" contains "rg" and "BayerRG8"
        /// contains "bayer", so both are color; "Mono8" and a null format are not.
        /// </summary>
        public bool IsColor
        {
            get
            {
                var formatLower = _pixelFormat?.ToLower();
                return formatLower?.Contains("color") == true || formatLower?.Contains("yuv") == true || formatLower?.Contains("rg") == true || formatLower?.Contains("bayer") == true;
            }
        }

        public string LineSelector
        {
            get => _lineSelector;
            set => TrySetEnumValue(ref _lineSelector, "LineSelector", value);
        }

        public string LineMode
        {
            get => _lineMode;
            set => TrySetEnumValue(ref _lineMode, "LineMode", value);
        }

        public string LineSource
        {
            get => _lineSource;
            set => TrySetEnumValue(ref _lineSource, "LineSource", value);
        }

        /// <summary>
        /// Keyed by LineSelector symbol and filled by LoadIOInfos; each value's strobe and
        /// debouncer fields are updated by the methods that write those settings.
        /// </summary>
        private readonly Dictionary<string, CameraIOInfo> _ioInfos = new Dictionary<string, CameraIOInfo>();
        public IReadOnlyDictionary<string, CameraIOInfo> IOInfos => _ioInfos;

        public IVPCameraInfo CameraInfo => Info;

        public IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;
        /// <summary>
        /// ImageCallbackFunc reads this value for every frame. Any format other than Mono8 or RGB8
        /// forces Normal, so set Format before Transform, because a later Format change can reset
        /// Transform again.
        /// </summary>
        public CameraTransformEnum Transform 
        { 
            get => _transform; 
            set { 
                _transform = value;
                if (this._pixelFormat != "Mono8" && this._pixelFormat != "RGB8")
                        this._transform = CameraTransformEnum.Normal;
            } 
        }

        /// <summary>
        /// Raises ConnectionLost from the thread that delivered the SDK exception callback.
        /// </summary>
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
