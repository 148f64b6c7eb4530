/*
 * Wraps one line-laser 3D camera, opened by IP through the Mv3dLpSDK interop, as an
 * IVPCamera3DDevice. Connect opens the device, marks it connected and then fills a set of cached
 * settings through LoadParam. All later device reads and writes go through GetParam and SetParam,
 * which refuse to call the SDK while IsConnected is false. Property setters write through TrySet
 * helpers that clamp or snap values to the device's reported limits and keep a private field in
 * step, and getters return that field rather than asking the camera. ReadZMap runs one stop,
 * clear, configure, start, grab, stop cycle and converts the raw buffers into a ZMapData, while
 * the SDK exception callback can close the device and raise ConnectionLost.
 */
using MvCamCtrl.NET;
using System;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// Holds one native handle plus cached copies of the camera's settings; the cache is filled by
    /// LoadParam on Connect and afterwards changes only through the setters, which store either the
    /// accepted value or whatever the device reports back.
    /// </summary>
    class Dorderix3DDevice : IVPCamera3DDevice
    {
        #region internal
        /// <summary>
        /// IntPtr.Zero while the device is closed; MV3D_LP_OpenDeviceByIP fills it by ref, and
        /// DisConnect resets it to zero after closing so a stale handle is not kept.
        /// </summary>
        nint _devHandle = IntPtr.Zero;
        private readonly Dorderix3DDeviceInfo _info;
        /// <summary>
        /// Built once in the constructor around the stored delegates and reused for every
        /// registration with a device handle.
        /// </summary>
        private readonly ImageDataCallBackHandle _imageDataCallBackHandle;
        private readonly ExceptionCallBackHandle _exceptionCallBackHandle;

        public Dorderix3DDevice(Dorderix3DDeviceInfo info)
        {
            _info = info;

            // Each feature carries the SDK parameter name used for reads and writes; IsSupported,
            // the limits and the increment are only filled when LoadParam runs after a successful
            // Connect, so before that they hold whatever CameraRangeFeature starts with.
            Feature_Exposure = new CameraRangeFeature("ExposureTime");
            Feature_Gain = new CameraRangeFeature("Gain");
            Feature_RangeImageHeight = new CameraRangeFeature("LSLRangeImgHeight");
            Feature_FrameRate = new CameraRangeFeature("AcquisitionFrameRate");

            // The delegates are kept in readonly fields, so the same delegate objects stay
            // referenced for the whole life of this device instead of being created for each
            // registration.
            _exceptionCallback = new Action<MV3D_LP_EXCEPTION_INFO>(OnExceptionCallBack);
            _imageDataCallback = new Action<MV3D_LP_IMAGE_DATA>(OnImageDataCallBack);
            _imageDataCallBackHandle = new ImageDataCallBackHandle(_imageDataCallback);
            _exceptionCallBackHandle = new ExceptionCallBackHandle(_exceptionCallback);
        }
        readonly Action<MV3D_LP_EXCEPTION_INFO> _exceptionCallback;
        readonly Action<MV3D_LP_IMAGE_DATA> _imageDataCallback;
        /// <summary>
        /// Only the disconnect type acts, and only while connected: the device is closed first and
        /// ConnectionLost is raised afterwards, so handlers already see IsConnected as false. Every
        /// exception type, including the ones whose case just breaks, is then logged as an error
        /// with its type and description.
        /// </summary>
        private void OnExceptionCallBack(MV3D_LP_EXCEPTION_INFO info)
        {
            switch (info.enExceptionType)
            {
                case (uint)MV3D_LP_EXCEPTION_TYPE.MV3D_LP_EXCEPTION_STATUS_VIEW_CHANGED:
                    break;
                case (uint)MV3D_LP_EXCEPTION_TYPE.MV3D_LP_EXCEPTION_DEV_DISCONNECT:
                    // A disconnect report that arrives when the device is already closed raises
                    // nothing, so ConnectionLost fires at most once per connection from this path.
                    if (IsConnected)
                    {
                        DisConnect();
                        OnConnectionLost();
                    }
                    break;
                case (uint)MV3D_LP_EXCEPTION_TYPE.MV3D_LP_EXCEPTION_UNKOWN:
                    break;
            }
            RunningLog.WriteError(VPModule.VP, "Camera3D", "DorderixRobot3D", "0x00700034", $"ExceptionCallBack,ExceptionType:{info.enExceptionType},ExceptionDesc:{info.chExceptionDesc}");
        }
        private void OnImageDataCallBack(MV3D_LP_IMAGE_DATA dATA)
        {
        }
        /// <summary>
        /// Does nothing when already connected. If the open call fails it logs the SDK error and
        /// returns with IsConnected still false, so no parameters are loaded and no callback is
        /// registered.
        /// </summary>
        public void Connect()
        {
            if (!IsConnected)
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Connect camera {_info} start.");
                // The handle is written by ref, so _devHandle holds the opened device only when
                // the returned code passes IsOK.
                int nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_OpenDeviceByIP(ref _devHandle, _info.IP);

                if (!IsOK(nRet))
                {
                    RunningLog.WriteError(VPModule.VP, "Camera3D", "DorderixRobot3D", "0x00700018", GetErrorMsg($"MV3D_LP_OpenDeviceByIP '{_info}'", nRet) ?? "");
                    return;
                }

                if (InstanceLogBase.IsInfoEnable)
                    RunningLog.WriteInfo(VPModule.VP, "DorderixRobotCamera3D", $"Info={_info} Opened");

                // Must come before LoadParam: GetParam and SetParam return false without calling
                // the SDK while IsConnected is false, which would leave every cached setting and
                // feature limit at its default.
                IsConnected = true;

                LoadParam();
                // Registered last, after parameters are loaded, so a failed open never reaches
                // this point.
                _exceptionCallBackHandle.Register(_devHandle);
            }
        }
        /// <summary>
        /// Only calls DisConnect; since Connect checks IsConnected alone, the same object can be
        /// connected again afterwards.
        /// </summary>
        public void Destroy()
        {
            DisConnect();
        }
        /// <summary>
        /// Calling it while not connected only writes the debug log; the SDK is touched only when
        /// IsConnected is true.
        /// </summary>
        public void DisConnect()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Disonnect camera {_info} start.");
            if (IsConnected)
            {
                // Cleared before the SDK calls so that any parameter access from this point on is
                // refused by GetParam and SetParam.
                IsConnected = false;
                _exceptionCallBackHandle.Register(_devHandle);
                MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_StopMeasure(_devHandle);
                MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_CloseDevice(ref _devHandle);
                // Reset so the next Connect starts from an empty handle for
                // MV3D_LP_OpenDeviceByIP.
                _devHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Grabs one range image synchronously: it stops any running measurement, clears buffered
        /// data, sets the line count and range-image mode, starts measuring, waits up to timeout ms
        /// for one image, copies it into managed arrays and stops again. A failed OperationResult
        /// with a message is returned for height &lt;= 0 or when start or grab fails; otherwise
        /// IsSuccess is true and Result holds the data.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            DateTime time1 = DateTime.Now;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"ReadZMap ({height}) of camera {_info} start.");

            // 判断传入参数
            double ts = CpuClock.Current;
            // Rejected before any SDK call, so the measurement state is untouched for a
            // non-positive height.
            if (height <= 0)
            {
                return new OperationResult<IZMapData>("Height is less or equal 0");
            }
            // Scaling happens only when the caller passes exactly 20001 and more than 10000 lines;
            // the default 20000 is never scaled. Example: height 25000 with timeout 20001 gives
            // ceiling(2.5) = 3, so the timeout becomes 3 * 20001 = 60003 ms.
            if (timeout == 20001 && height > 10000)
            {
                timeout = (int)Math.Ceiling((double)height / 10000) * timeout;
            }

            // The codes returned by the stop and buffer-clear calls below are assigned but not
            // checked; only StartMeasure and GetImage decide whether the read fails.
            int nRet = 0;
            // 停止取像
            nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_StopMeasure(_devHandle);

            // 清除图像缓存
            nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_ClearDataBuffer(_devHandle);

            // BatchPoint writes RangeImageHeight, whose setter clamps and snaps to the device's
            // limits and increment, so the line count used can differ from height; the result's
            // dimensions are therefore taken from the returned image, not from height.
            if (height != BatchPoint)
            {
                BatchPoint = height;
            }

            // Compared against the cached mode from LoadParam or the last successful set, so the
            // SDK write is skipped whenever the cache already says RangeImage.
            if (ImageMode != Mv3dLpImageMode.RangeImage)
            {
                ImageMode = Mv3dLpImageMode.RangeImage;
            }
            // Height and mode must be written before measuring starts, which is why the stop above
            // precedes them.
            nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_StartMeasure(_devHandle);
            if (!IsOK(nRet))
            {
                string err = GetErrorMsg("MV3D_LP_StartMeasure Failed", nRet);
                RunningLog.WriteError(VPModule.VP, "Camera3D", "DorderixRobot3D", "0x00700017", "IP=" + _info.IP + " " + err);
                // Stops again before returning so a failed start does not leave a measurement
                // running.
                Mv3dLpSDK.MV3D_LP_StopMeasure(this._devHandle);
                return new OperationResult<IZMapData>(err);
            }
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} Start Laser TimeUsed={(CpuClock.Current - ts) * 1000}"+" ms");
            // Open is raised only after a successful start; the matching Close is raised after the
            // final stop on the success path.
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Open);
            MV3D_LP_IMAGE_DATA hInputData = new MV3D_LP_IMAGE_DATA();

            // 获取数据
            ts = CpuClock.Current;
            // Blocks the calling thread for up to timeout ms; hInputData is passed as an object
            // and read afterwards, so the SDK fills it in place.
            nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_GetImage(_devHandle, hInputData, (uint)timeout);
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} MV3D_LP_GetImage TimeUsed={(CpuClock.Current - ts) * 1000}"+" ms");
            if (!IsOK(nRet))
            {
                string err = GetErrorMsg("MV3D_LP_StartMeasure Failed", nRet);
                RunningLog.WriteError(VPModule.VP, "Camera3D", "DorderixRobot3D", "0x00700017", "IP=" + _info.IP + " " + err);
                MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_StopMeasure(_devHandle);
                return new OperationResult<IZMapData>(err);
            }

            ts = CpuClock.Current;
            // X, Y and Z resolutions are copied from the SDK scale factors; the values written
            // into Data are the raw counts, not scaled by them.
            ZMapData d1 = new ZMapData()
            {
                DataWidth = (int)hInputData.nWidth,
                DataHeight = (int)hInputData.nHeight,
                XResolution = hInputData.fXScale,
                YResolution = hInputData.fYScale,
                ZResolution = hInputData.fZScale,
            };
            // One entry per pixel, width times height; for example 3200 points by 1000 lines gives
            // 3,200,000 entries in each array.
            int size = (int)hInputData.nWidth * (int)hInputData.nHeight;
            ushort[] data = new ushort[size];
            unsafe
            {
                // Height values are read as signed 16-bit and shifted up by 32768 (subtracting
                // short.MinValue) so the whole signed range fits ushort without wrapping: -32768
                // becomes 0, 0 becomes 32768 and 32767 becomes 65535.
                short* p = (short*)hInputData.pData;
                for (int i = 0; i < size; i++)
                    data[i] = (ushort)(p[i] - short.MinValue);
            }

            d1.Data = data;
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} HeightData To ZMapData TimeUsed={(CpuClock.Current - ts) * 1000} ms");

            // 强度图
            if (hInputData.pIntensityData != IntPtr.Zero
                && hInputData.nIntensityDataLen > 0)
            {
                // Intensity is optional: it is converted only when the SDK returned a non-null
                // buffer with a positive length, otherwise Intensity on the result stays unset.
                ts = CpuClock.Current;
                // Read as one byte per pixel over the same width times height count as the height
                // data, so each entry is 0 to 255 widened to ushort; nIntensityDataLen is only
                // checked for being positive.
                ushort[] data1 = new ushort[size];

                unsafe
                {
                    byte* p = (byte*)hInputData.pIntensityData;
                    for (int i = 0; i < size; i++)
                        data1[i] = p[i];
                }

                d1.Intensity = data1;
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} IntensityData To ZMapData TimeUsed={(CpuClock.Current - ts) * 1000} ms");
            }

            // 停止取像
            nRet = Mv3dLpSDK.MV3D_LP_StopMeasure(_devHandle);
            // Raised after the stop so listeners see the laser as closed only once measurement has
            // ended.
            OnLaserStatusChanged(Camera3DLaserStatusEnum.Close);

            if(InstanceLogBase.IsDebugEnable)
            {
                DateTime time2 = DateTime.Now;
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"ReadZMap ({height}) of camera {_info} done, timeused={(time2 - time1).TotalMilliseconds}..");
            }

            // The timing logs above are written only when debug logging is enabled, so the
            // DateTime and CpuClock readings have no other effect on the result.
            return new OperationResult<IZMapData>() { Result = d1, IsSuccess = true };
        }
        /// <summary>
        /// Raised synchronously on whichever thread called ReadZMap.
        /// </summary>
        protected virtual void OnLaserStatusChanged(Camera3DLaserStatusEnum status)
        {
            LaserStatusChanged?.Invoke(this, new Camera3DLaserStatusChangedEventArgs(status));
        }
        protected virtual void OnDataArrived(ICamera3DDataArrivedEventArgs e)
        {
            DataArrived?.Invoke(this, e);
        }

        /// <summary>
        /// Both helpers forward to DorderixRobot3DHelper, which holds the meaning of the SDK return
        /// codes and the message format.
        /// </summary>
        private static bool IsOK(int errorCode)
            => DorderixRobot3DHelper.IsOk(errorCode);

        private static string GetErrorMsg(string csMessage, int nErrorNum)
            => DorderixRobot3DHelper.GetErrorMsg(csMessage, nErrorNum);

        /// <summary>
        /// Exposure and gain, with their feature limits, are read back only in CustomMode; under
        /// any other preset the cached values and limits keep whatever they held before.
        /// </summary>
        private void LoadExposureAndGain()
        {
            if (_photosensensitivity == Mv3dLpPhotosenSitivity.CustomMode)
            {
                LoadFloatParam(Feature_Gain, ref _gain);
                LoadFloatParam(Feature_Exposure, ref _exposure);
            }
        }

        private void LoadFrameRate()
        {
            LoadFloatParam(Feature_FrameRate, ref _acquisitionFrameRate);
        }
        /// <summary>
        /// Refreshes every cached setting from the device and requires IsConnected to be true.
        /// Photosensitivity is read before LoadExposureAndGain because that method is gated on it,
        /// and the trigger section writes the selector to the device while it reads, so it changes
        /// device state as a side effect.
        /// </summary>
        private void LoadParam()
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Load parameters of camera {_info} done.");
            TryGetEnumValue("Photosensitivity", out int lpPhotosenSitivity);
            // If the read fails the int stays 0, which is then cast into the enum as the cached
            // preset.
            _photosensensitivity = (Mv3dLpPhotosenSitivity)lpPhotosenSitivity;

            TryGetBoolValue("AcquisitionFrameRateEnable", out _acquisitionFrameRateEnable);

            LoadExposureAndGain();
            LoadFrameRate();
            LoadIntParam(Feature_RangeImageHeight, ref _rangeImageHeight);

            // The device keeps one TriggerMode per TriggerSelector, so this reads the mode of the
            // current selector; the other selector's mode is read after switching below.
            TryGetEnumValue("TriggerMode", out Mv3dLpTriggerMode lpTriggerMode);
            TryGetEnumValue("TriggerSelector", out Mv3dLpTriggerSelector lpTriggerSelector);

            // Stays InternalTrigger when both modes are Off, or when the selector is neither
            // LineStart nor FrameBurstStart so no second read happens.
            Dorderix3DTriggerModeEnum p3DTriggerMode = Dorderix3DTriggerModeEnum.InternalTrigger;
            if (lpTriggerSelector == Mv3dLpTriggerSelector.LineStart)
            {
                // A real device write: after this the device is on the other selector, which is
                // why both values are read again at the end. Example: selector LineStart with
                // TriggerMode On, then FrameBurstStart reading Off, gives LineTrigger.
                TrySetEnumValue("TriggerSelector", (int)Mv3dLpTriggerSelector.FrameBurstStart);
                TryGetEnumValue("TriggerMode", out Mv3dLpTriggerMode cm);

                if (lpTriggerMode == Mv3dLpTriggerMode.On && cm == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.FrameAndLineTrigger;

                }
                else if (lpTriggerMode == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.LineTrigger;
                }
                else if (cm == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.FrameTrigger;
                }
            }
            else if (lpTriggerSelector == Mv3dLpTriggerSelector.FrameBurstStart)
            {
                // Mirror of the branch above: here the first mode belongs to FrameBurstStart and
                // cm to LineStart, so only the first being On means FrameTrigger and only cm being
                // On means LineTrigger.
                TrySetEnumValue("TriggerSelector", (int)Mv3dLpTriggerSelector.LineStart);
                TryGetEnumValue("TriggerMode", out Mv3dLpTriggerMode cm);

                if (lpTriggerMode == Mv3dLpTriggerMode.On && cm == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.FrameAndLineTrigger;

                }
                else if (lpTriggerMode == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.FrameTrigger;
                }
                else if (cm == Mv3dLpTriggerMode.On)
                {
                    p3DTriggerMode = Dorderix3DTriggerModeEnum.LineTrigger;
                }

            }

            // Re-read so the cached mode and selector match the device after the switch above;
            // SetTriggerMode relies on the cached selector to know which one is active.
            TryGetEnumValue("TriggerMode", out lpTriggerMode);
            TryGetEnumValue("TriggerSelector", out lpTriggerSelector);
            _lpTriggerMode = lpTriggerMode;
            _lpTriggerSelector = lpTriggerSelector;
            _dorderix3DTriggerMode = p3DTriggerMode;

            TryGetEnumValue("ImageMode", out Mv3dLpImageMode imType);
            _imageMode = imType;
        }
        /// <summary>
        /// On success marks the feature supported, copies min and max, stores the current value
        /// into the caller's field and disposes the SDK object; on failure it only marks the
        /// feature unsupported and leaves the field unchanged.
        /// </summary>
        private void LoadFloatParam(CameraRangeFeature feature, ref float paramValue)
        {
            if (GetParam(feature.Name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT, out MV3D_LP_FLOATPARAM floatValue))
            {
                feature.IsSupported = true;
                feature.MinValue = floatValue.fMin;
                feature.MaxValue = floatValue.fMax;
                paramValue = floatValue.fCurValue;
                floatValue.Dispose();
            }
            else
            {
                feature.IsSupported = false;
            }
        }
        /// <summary>
        /// Same pattern as LoadFloatParam plus the increment; the current value is narrowed to int
        /// for the caller's field.
        /// </summary>
        private void LoadIntParam(CameraRangeFeature feature, ref int paramValue)
        {
            if (GetParam<MV3D_LP_INTPARAM>(feature.Name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT, out MV3D_LP_INTPARAM intValue))
            {
                feature.IsSupported = true;
                feature.MinValue = intValue.nMin;
                feature.MaxValue = intValue.nMax;
                feature.Increment = intValue.nInc;
                paramValue = (int)intValue.nCurValue;
                intValue.Dispose();
            }
            else
            {
                feature.IsSupported = false;
            }

        }
        protected virtual void OnConnectionLost()
        {
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Set true only by a successful Connect and false by DisConnect; GetParam and SetParam
        /// check it before every SDK call.
        /// </summary>
        public bool IsConnected { get; private set; }
        public event EventHandler ConnectionLost;
        public event EventHandler<Camera3DLaserStatusChangedEventArgs> LaserStatusChanged;
        public event EventHandler<ICamera3DDataArrivedEventArgs> DataArrived;
        #endregion
        #region IVPCamera3DDevice
        /// <summary>
        /// Another name for RangeImageHeight, the number of lines per range image that ReadZMap
        /// requests.
        /// </summary>
        public int BatchPoint
        {
            get => RangeImageHeight;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set batchPoint value={value}.");

                RangeImageHeight = value;
            }
        }
        /// <summary>
        /// The interface value is passed straight through as AcquisitionFrameRate, narrowed to
        /// float with no other conversion.
        /// </summary>
        double IVPCamera3DDevice.SamplingCycle
        {
            get => AcquisitionFrameRate;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set SamplingCycle value={value}.");

                AcquisitionFrameRate = (float)value;
            }
        }
        /// <summary>
        /// The interface exchanges the trigger mode as the int value of Dorderix3DTriggerModeEnum. Any
        /// int is cast without range checking.
        /// </summary>
        int IVPCamera3DDevice.TriggerMode
        {
            get => (int)this.Dorderix3DTriggerMode;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set TriggerMode value={value}.");

                this.Dorderix3DTriggerMode = (Dorderix3DTriggerModeEnum)value;
            }
        }
        #endregion

        #region property
        /// <summary>
        /// 行数
        /// </summary>
        public int Width
        {
            // _width is not read by LoadParam, so the getter returns 0 until a set goes through;
            // the setter may leave the device's snapped value, or 0 if the read-back fails.
            get => _width;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Width value={value}.");
                TrySetIntValue(ref _width, "Width", value);
            }
        }
        /// <summary>
        /// 点数
        /// </summary>
        public int Height
        {
            // Like Width: not loaded on connect, and the field follows TrySetIntValue's read-back
            // rules.
            get => _height;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Height value={value}.");
                TrySetIntValue(ref _height, "Height", value);
            }
        }
        /// <summary>
        /// 分块搜索行个数
        /// </summary>
        public int RangeImageHeight
        {
            // Filled on connect by LoadIntParam; the setter writes the LSLRangeImgHeight parameter
            // and stores the value read back from the device.
            get => _rangeImageHeight;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set RangeImageHeight value={value}.");
                TrySetIntValue(ref _rangeImageHeight, "LSLRangeImgHeight", value);
            }
        }
        /// <summary>
        /// 曝光
        /// </summary>
        double IVPCamera3DDevice.Exposure
        {
            // Narrowed to float and routed through the public Exposure setter, so the CustomMode
            // rule applies to interface callers too.
            get => Exposure;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Exposure value={value}.");

                Exposure = (float)value;
            }
        }
        public float Exposure
        {
            get => _exposure;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Exposure value={value}.");
                // Under any preset other than CustomMode the write is dropped apart from the debug
                // log, and the cached value stays as it was.
                if (this.PhotosenSitivity == Mv3dLpPhotosenSitivity.CustomMode)
                {
                    TrySetFloatValue(ref _exposure, "ExposureTime", value);
                }
            }
        }
        /// <summary>
        /// 增益
        /// </summary>
        public float Gain
        {
            get => _gain;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Gain value={value}.");
                // Same CustomMode gate as Exposure; a failed write refreshes _gain from the
                // device, or sets it to 0 if that read fails too.
                if (this.PhotosenSitivity == Mv3dLpPhotosenSitivity.CustomMode)
                {
                    TrySetFloatValue(ref _gain, "Gain", value);
                }
            }
        }
        /// <summary>
        /// 帧率(帧/秒)
        /// </summary>
        public float AcquisitionFrameRate
        {
            get => _acquisitionFrameRate;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set AcquisitionFrameRate value={value}.");
                // Not gated by AcquisitionFrameRateEnable; the value is clamped to the device
                // limits before writing.
                TrySetFloatValue(ref _acquisitionFrameRate, "AcquisitionFrameRate", value);
            }
        }
        public bool AcquisitionFrameRateEnable
        {
            get => _acquisitionFrameRateEnable;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set AcquisitionFrameRateEnable value={value}.");
                TrySetBoolValue(ref _acquisitionFrameRateEnable, "AcquisitionFrameRateEnable", value);
                // Enabling re-reads the frame rate and its limits so the cache follows the device;
                // on a failed write the flag itself has been refreshed from the device.
                if (_acquisitionFrameRateEnable)
                {
                    this.LoadFrameRate();
                }
            }
        }

        /// <summary>
        /// Expose support flag, limits and increment per setting for callers that want to validate
        /// input before setting it.
        /// </summary>
        public CameraRangeFeature Feature_Exposure { get; }
        public CameraRangeFeature Feature_Gain { get; }
        public CameraRangeFeature Feature_RangeImageHeight { get; }
        public CameraRangeFeature Feature_FrameRate { get; }

        /// <summary>
        /// 光敏度预设
        /// </summary>
        public Mv3dLpPhotosenSitivity PhotosenSitivity
        {
            get => _photosensensitivity;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set PhotosenSitivity value={value}.");
                // The enum is sent to the SDK as int; the cached field changes only when the write
                // succeeds.
                TrySetEnumValue(ref _photosensensitivity, "Photosensitivity", value, (x) => (int)x, (x) => (Mv3dLpPhotosenSitivity)x);
                // Exposure and gain are loaded only in CustomMode, so switching into it reloads
                // them and their limits.
                if (_photosensensitivity == Mv3dLpPhotosenSitivity.CustomMode)
                {
                    this.LoadExposureAndGain();
                }
            }
        }
        public Mv3dLpTriggerMode LpTriggerMode
        {
            get => _lpTriggerMode;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set LpTriggerMode value={value}.");
                // Writes TriggerMode only for the selector the device currently has;
                // SetTriggerMode sequences this with LpTriggerSelector to set both selectors.
                TrySetEnumValue(ref _lpTriggerMode, "TriggerMode", value, (x) => (int)x, (x) => (Mv3dLpTriggerMode)x);
            }
        }
        public Mv3dLpTriggerSelector LpTriggerSelector
        {
            get => _lpTriggerSelector;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set LpTriggerSelector value={value}.");
                TrySetEnumValue(ref _lpTriggerSelector, "TriggerSelector", value, (x) => (int)x, (x) => (Mv3dLpTriggerSelector)x);
            }
        }
        public Mv3dLpImageMode ImageMode
        {
            get => _imageMode;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set ImageMode value={value}.");
                // ReadZMap sets this to RangeImage before each grab, so another mode set here
                // lasts only until the next ReadZMap.
                TrySetEnumValue(ref _imageMode, "ImageMode", value, (x) => (int)x, (x) => (Mv3dLpImageMode)x);
            }
        }
        /// <summary>
        /// 触发模式
        /// </summary>
        public Dorderix3DTriggerModeEnum Dorderix3DTriggerMode
        {
            get => _dorderix3DTriggerMode;
            set
            {
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.VP, "DorderixRobotCamera3D", $"Set Dorderix3DTriggerMode value={value}.");
                // Writing the same mode does nothing. The cache is updated before SetTriggerMode
                // runs, so it shows the new mode even if a device write inside fails.
                if (this._dorderix3DTriggerMode != value)
                {
                    this._dorderix3DTriggerMode = value;
                    SetTriggerMode(value);
                }
            }
        }
        /// <summary>
        /// Each mode is a pair of TriggerMode values, one for FrameBurstStart and one for
        /// LineStart: InternalTrigger Off/Off, FrameTrigger On/Off, LineTrigger Off/On,
        /// FrameAndLineTrigger On/On. Starting from the cached selector it writes that selector's
        /// mode, switches selector, then writes the other's, so the device ends on the opposite
        /// selector; nothing is written if the cached selector is neither value.
        /// </summary>
        private void SetTriggerMode(Dorderix3DTriggerModeEnum mode)
        {
            switch (mode)
            {
                case Dorderix3DTriggerModeEnum.InternalTrigger:

                    if (LpTriggerSelector == Mv3dLpTriggerSelector.FrameBurstStart)
                    {
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                        // Each device write is separated by a 10 ms pause on the calling thread,
                        // so a mode change blocks for at least 20 ms.
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.LineStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                    }
                    else if (LpTriggerSelector == Mv3dLpTriggerSelector.LineStart)
                    {
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.FrameBurstStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                    }
                    break;
                case Dorderix3DTriggerModeEnum.FrameTrigger:

                    if (LpTriggerSelector == Mv3dLpTriggerSelector.FrameBurstStart)
                    {
                        // Selector is FrameBurstStart, so On goes to the frame side first and Off
                        // to the line side after switching.
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.LineStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                    }
                    else if (LpTriggerSelector == Mv3dLpTriggerSelector.LineStart)
                    {
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.FrameBurstStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                    }
                    break;
                case Dorderix3DTriggerModeEnum.LineTrigger:
                    if (LpTriggerSelector == Mv3dLpTriggerSelector.FrameBurstStart)
                    {
                        // Selector is FrameBurstStart, so the frame side gets Off and the line
                        // side, after switching, gets On.
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.LineStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                    }
                    else if (LpTriggerSelector == Mv3dLpTriggerSelector.LineStart)
                    {
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.FrameBurstStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.Off;
                    }
                    break;
                case Dorderix3DTriggerModeEnum.FrameAndLineTrigger:

                    if (LpTriggerSelector == Mv3dLpTriggerSelector.FrameBurstStart)
                    {
                        // Both selectors get On, so the order only decides which selector the
                        // device is left on.
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.LineStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                    }
                    else if (LpTriggerSelector == Mv3dLpTriggerSelector.LineStart)
                    {
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerSelector = Mv3dLpTriggerSelector.FrameBurstStart;
                        System.Threading.Thread.Sleep(10);
                        LpTriggerMode = Mv3dLpTriggerMode.On;
                    }
                    break;

            }
        }

        #endregion
        #region value
        /// <summary>
        /// Cache of device settings, written by LoadParam and the setters; getters return these
        /// without asking the camera.
        /// </summary>
        int _width;
        int _height;
        int _rangeImageHeight;
        float _gain;
        float _exposure;
        float _acquisitionFrameRate;
        bool _acquisitionFrameRateEnable;
        Mv3dLpPhotosenSitivity _photosensensitivity;
        Mv3dLpTriggerMode _lpTriggerMode;
        Mv3dLpTriggerSelector _lpTriggerSelector;
        Dorderix3DTriggerModeEnum _dorderix3DTriggerMode;
        Mv3dLpImageMode _imageMode;

        /// <summary>
        /// 获取枚举相关参数,然后自动转化为枚举类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetEnumValue<T>(string name, out T value) where T : System.Enum
        {
            // Returns true in every case; on a failed read value stays default(T), the enum's 0
            // value, which callers in LoadParam then cache. Enum.ToObject accepts any int,
            // including values not defined in T.
            value = default(T);
            if (TryGetEnumValue(name, out int x))
            {
                value = (T)Enum.ToObject(typeof(T), x);
            }
            return true;
        }

        /// <summary>
        /// 获取枚举相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetEnumValue(string name, out int value)
        {
            // GetParam reports failure by leaving enumParam null, in which case value stays 0 and
            // false is returned.
            value = 0x00;
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_ENUM, out MV3D_LP_ENUMPARAM enumParam);
            if (enumParam == null)
                return false;
            value = (int)enumParam.nCurValue;
            return true;
        }
        /// <summary>
        /// 尝试设置枚举值,然后自动转化为枚举类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="newValue"></param>
        /// <param name="toIntFunc"></param>
        /// <param name="fromIntFunc"></param>
        /// <returns></returns>
        private bool TrySetEnumValue<T>(ref T oldValue, string name, T newValue, Func<T, int> toIntFunc, Func<int, T> fromIntFunc)
        {
            // Both values go through toIntFunc so the int overload can work on any enum;
            // fromIntFunc turns the written int back into T for the cache.
            int oldVal = toIntFunc.Invoke(oldValue);
            int newVal = toIntFunc.Invoke(newValue);

            if (this.TrySetEnumValue(ref oldVal, name, newVal))
            {
                oldValue = fromIntFunc.Invoke(oldVal);
                return true;
            }
            return false;

        }
        /// <summary>
        /// 尝试设置枚举值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetEnumValue(ref int oldValue, string name, int value)
        {
            // The cache is overwritten only when SetParam succeeds; on failure it keeps the old
            // value without a read-back.
            if (TrySetEnumValue(name, value))
            {
                oldValue = value;
                return true;
            }
            return false;

        }
        /// <summary>
        /// 尝试设置浮点值, 如果失败, 则由通过TryGet方法检查最新值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetFloatValue(ref float oldValue, string name, float value)
        {
            // On failure the cache is refreshed from the device; if that read also fails, for
            // example while disconnected, the out argument leaves the cache at 0.
            if (TrySetFloatValue(name, value))
            {
                oldValue = value;
                return true;
            }
            TryGetFloatValue(name, out oldValue);
            return false;

        }
        /// <summary>
        /// 尝试设置有符号整型值, 并通过TryGet方法检查最新值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TrySetIntValue(ref int oldValue, string name, int value)
        {
            // Succeeds only when the write, the read-back and the comparison all pass. Example:
            // requesting 100 with min 16 and increment 16 writes 96, stores 96 in the field and
            // returns false because 96 differs from 100. A failed write leaves the field
            // untouched; a failed read-back sets it to 0.
            return TrySetIntValue(name, value)
                && TryGetIntValue(name, out oldValue)
                && value == oldValue;
        }


        /// <summary>
        /// 设置枚举相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool TrySetEnumValue(string name, int value)
        {
            // The int is boxed and converted with Convert.ToUInt32 in SetParam, so a negative
            // value throws OverflowException there.
            return SetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_ENUM, value);
        }


        /// <summary>
        /// T must match the sub-object for paramType (the parameter class for INT, FLOAT, ENUM and
        /// STRING, int for BOOL as TryGetBoolValue uses) or the final cast throws
        /// InvalidCastException. On every failure t is default(T), which is null for the parameter
        /// classes, and the TryGet helpers test that null.
        /// </summary>
        private bool GetParam<T>(string name, MV3D_LP_PARAM_TYPE paramType, out T t)
        {
            t = default(T);
            if (!IsConnected)
            {
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} GetParam name='{name}' ParamType={paramType} Failed. Since device is not connected");
                return false;
            }
            using MV3D_LP_PARAM Param = new MV3D_LP_PARAM();
            Param.enParamType = (uint)paramType;
            int nRet = MvCamCtrl.NET.Mv3dLpSDK.MV3D_LP_GetParam(_devHandle, name, Param);

            if (!IsOK(nRet))
            {
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} {GetErrorMsg($"GetParam name='{name}' ParamType={paramType} Failed.", nRet) }");

                return false;
            }
            object obj = null;
            // Switches on the type stored in Param after the SDK call and picks the matching
            // sub-object.
            switch (Param.enParamType)
            {
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_BOOL:
                    obj = Param.boolparam;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT:
                    obj = Param.intparam;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT:
                    obj = Param.floatparam;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_ENUM:
                    obj = Param.enumparam;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_STRING:
                    obj = Param.stringparam;
                    break;
                default:
                    if (InstanceLogBase.IsWarningEnable)
                        RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} GetParam Param = '{name}' Failed. ParamType={paramType} not Spoort");
                    return false;
            }
            t = (T)obj;
            return true;
        }
        /// <summary>
        /// The boxed value must match the parameter type: a boxed int for BOOL and INT (unboxing
        /// any other type throws), a float for FLOAT, anything Convert.ToUInt32 accepts for ENUM
        /// and a string for STRING. Write failures are logged as errors, while read failures in
        /// GetParam are only warnings.
        /// </summary>
        private bool SetParam(string name, MV3D_LP_PARAM_TYPE paramType, object value)
        {
            if (!IsConnected)
            {
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} SetParam name='{name}' Value={value} ParamType={paramType} Failed. Since device is not connected");
                return false;
            }
            using MV3D_LP_PARAM Param = new MV3D_LP_PARAM();
            Param.enParamType = (uint)paramType;
            // The per-type SDK object is released right after MV3D_LP_SetParam whether or not the
            // call succeeded; the outer Param is released by the using.
            IDisposable disposable = null;
            switch (Param.enParamType)
            {
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_BOOL:
                    Param.boolparam = (int)value;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT:
                    MV3D_LP_INTPARAM intValue = new MV3D_LP_INTPARAM()
                    {
                        nCurValue = (int)value
                    };
                    disposable = intValue;
                    Param.intparam = intValue;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT:
                    MV3D_LP_FLOATPARAM floatValue = new MV3D_LP_FLOATPARAM()
                    {
                        fCurValue = (float)value
                    };
                    disposable = floatValue;
                    Param.floatparam = floatValue;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_ENUM:
                    MV3D_LP_ENUMPARAM enumValue = new MV3D_LP_ENUMPARAM()
                    {
                        nCurValue = Convert.ToUInt32(value)
                    };
                    disposable = enumValue;
                    Param.enumparam = enumValue;
                    break;
                case (uint)MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_STRING:
                    string str = (string)value;
                    MV3D_LP_STRINGPARAM stringValue = new MV3D_LP_STRINGPARAM()
                    {
                        chCurValue = (string)value,
                        nMaxLength = (uint)str.Length,
                    };
                    disposable = stringValue;
                    Param.stringparam = stringValue;
                    break;
                default:
                    if (InstanceLogBase.IsWarningEnable)
                        RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"IP={_info.IP} SetParam name='{name}' Value={value} ParamType={paramType} not support");
                    return false;
            }
            int nRet = Mv3dLpSDK.MV3D_LP_SetParam(this._devHandle, name, Param);
            // Released before the return code is checked, so the failure path below does not need
            // its own cleanup.
            if (disposable != null)
                disposable.Dispose();
            if (!IsOK(nRet))
            {
                string err = GetErrorMsg($"SetParam name='{name}' Value={value} ParamType={paramType} Failed", nRet);
                RunningLog.WriteError(VPModule.VP, "Camera3D", "DorderixRobot3D", "0x00700035", "IP=" + _info.IP + " " + err);
                return false;
            }
            return true;
        }


        /// <summary>
        /// 获取浮点相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetFloatValue(string name, out float value)
        {
            // Starts at 0 so a failed read hands callers 0, which TrySetFloatValue's ref overload
            // then caches.
            value = 0f;
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT, out MV3D_LP_FLOATPARAM floatParam);
            if (floatParam == null)
                return false;

            value = floatParam.fCurValue;
            return true;
        }

        /// <summary>
        /// 设置浮点相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetFloatValue(string name, float value)
        {
            // Reads the current limits on every write. Example: min 10 and max 1000 turn a request
            // of 2000 into 1000 and a request of 5 into 10, each with a warning; floats are not
            // snapped to an increment.
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT, out MV3D_LP_FLOATPARAM floatParam);
            if (floatParam == null)
                return false;

            float min = floatParam.fMin;
            float max = floatParam.fMax;
            if (value < min || value > max)
            {
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"TrySetFloatValue name='{name}' value='{value}' min={min} max={max}, since value is OutofRange");

                value = Math.Min(value, max);
                value = Math.Max(value, min);
            }

            // The read object is released before the write, which builds its own parameter object.
            floatParam.Dispose();
            return SetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_FLOAT, value);
        }
        /// <summary>
        /// 获取整型相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetIntValue(string name, out int value)
        {
            value = 0;
            // A failed read leaves intParam null, so value stays 0 and false is returned.
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT, out MV3D_LP_INTPARAM intParam);
            if (intParam == null)
                return false;
            value = (int)intParam.nCurValue;
            return true;
        }
        /// <summary>
        /// 设置整型相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetIntValue(string name, int value)
        {
            // Reads limits and increment on every write, clamps into [min, max] and then snaps
            // down onto the increment grid counted from min before writing.
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT, out MV3D_LP_INTPARAM intParam);
            if (intParam == null)
                return false;
            int oriValue = value;
            long min = intParam.nMin;
            long max = intParam.nMax;
            long inc = intParam.nInc;
            if (value < min || value > max)
            {
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"TrySetIntValue name='{name}' value='{value}' min={min} max={max} increment={inc}, since value is OutofRange");

                value = (int)Math.Min(value, max);
                value = (int)Math.Max(value, min);
            }
            // Truncating division rounds toward min. Example: min 16, increment 16, request 100
            // gives 16 + (84 / 16) * 16 = 16 + 80 = 96. The adjustment warning is logged on every
            // write where the increment exceeds 1, even when the value was already on the grid.
            if (inc > 1)
            {
                value = (int)(min + ((value - min) / inc * inc));
                if (InstanceLogBase.IsWarningEnable)
                    RunningLog.WriteWarning(VPModule.VP, "DorderixRobotCamera3D", $"TrySetIntValue value is adjust name='{name}' value='{value}' oriValue={oriValue} min={min} max={max}");
            }
            intParam.Dispose();
            return SetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_INT, value);
        }





        /// <summary>
        /// 尝试设置bool值, 如果失败, 则由通过TryGet方法检查最新值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetBoolValue(ref bool oldValue, string name, bool value)
        {
            if (TrySetBoolValue(name, value))
            {
                oldValue = value;
                return true;
            }
            // On failure the cache is refreshed from the device; if that read also fails the cache
            // becomes false.
            TryGetBoolValue(name, out oldValue);
            return false;

        }
        /// <summary>
        /// 获取BOOL相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TryGetBoolValue(string name, out bool value)
        {
            value = false;
            // BOOL parameters come back as an int, and any nonzero value counts as true; a failed
            // read leaves value false and returns false.
            bool q = GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_BOOL, out int p1);
            if (q)
                value = p1 != 0;
            return q;
        }
        /// <summary>
        /// 设置BOOL相关参数
        /// </summary>
        /// <returns></returns>
        protected bool TrySetBoolValue(string name, bool value)
        {
            // Sends 1 or 0 as a boxed int, matching the int unboxing SetParam does for BOOL.
            return SetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_BOOL, value ? 1 : 0);
        }





        /// <summary>
        /// 尝试设置字符串值, 如果失败, 则由通过TryGet方法检查最新值
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TrySetStringValue(ref string oldValue, string name, string value)
        {

            if (TrySetStringValue(name, value))
            {
                oldValue = value;
                return true;
            }
            // A failed read-back sets the cached string to null.
            TryGetStringValue(name, out oldValue);
            return false;

        }
        /// <summary>
        /// 获取字符串相关参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool TryGetStringValue(string name, out string value)
        {
            value = null;
            GetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_STRING, out MvCamCtrl.NET.MV3D_LP_STRINGPARAM stringParam);
            if (stringParam == null)
                return false;

            // Only the current string is returned; the declared maximum length is ignored here.
            value = stringParam.chCurValue;
            return true;
        }
        /// <summary>
        /// 设置字符串相关参数
        /// </summary>
        /// <notes>
        /// 相机可能会修改输入值
        /// </notes>
        /// <returns></returns>
        protected bool TrySetStringValue(string name, string value)
        {
            // The device may alter the stored string, so callers who need the exact result should
            // read it back with TryGetStringValue.
            return SetParam(name, MV3D_LP_PARAM_TYPE.MV3D_LP_PARAM_TYPE_STRING, value);
        }
        #endregion
    }
}
