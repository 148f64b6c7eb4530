/*
 * Wraps one Basler pylon camera behind the application's camera-device interface. It opens the
 * camera, copies its GenICam parameters into cached fields and into the shared Features ranges,
 * and converts grabbed frames into Bitmap-backed image data. A single snap goes through the soft
 * trigger manager and then waits on an event. The ImageGrabbed callback sets that event after
 * storing the converted frame in _snapBitmap. Continuous grabbing instead pulls results from the
 * stream grabber with RetrieveResult. Property setters write through TrySet* helpers, and every
 * helper fails while the device is missing or the connection-lost flag is set, so Open must run
 * before any setter has effect.
 */
using System.Linq;

namespace DALMELIO.Basler
{
	/// <summary>
	/// Each instance drives at most one pylon Camera at a time, held in _device. Open replaces it
	/// and OnClose releases it, and every parameter read or write goes through that reference.
	/// </summary>
	public class BaslerCameraDevice : DALMELIO.Models.Base.Specific.Device.IVPCameraDevice
	{
		#region Define events

		/// <summary>
		/// Raised once for each frame that StreamGrabber_ImageGrabbed converts successfully, on
		/// whichever thread delivers that pylon callback. Failed or unconvertible frames raise
		/// nothing.
		/// </summary>
		public event System.EventHandler<DALMELIO.Models.Base.Specific.Device.ImageArrivedEventArgs> ImageArrived;

		/// <summary>
		/// 掉线事件
		/// </summary>
		public event System.EventHandler ConnectionLost;

		#endregion

		/// <summary>
		/// Serializes StartGrabbing so two callers cannot interleave its stop, selector toggle,
		/// mode change and restart steps.
		/// </summary>
		private readonly object _snaplock = new object();
		/// <summary>
		/// Held by OnGrabImage for the whole snap or retrieve, and by StopGrabber. Stopping the
		/// grabber therefore waits until a pending grab has returned.
		/// </summary>
		private readonly object _bufferlock = new object();

		/// <summary>
		/// 采集锁
		/// </summary>
		protected System.Threading.ManualResetEvent _snapImageWaitEvent = new System.Threading.ManualResetEvent(false);

		/// <summary>
		/// 相机属性
		/// </summary>
		internal global::Basler.Pylon.Camera _device;

		/// <summary>
		/// 缓存图像
		/// </summary>
		private System.Drawing.Bitmap _snapBitmap;

		/// <summary>
		/// 转换器
		/// </summary>
		private global::Basler.Pylon.PixelDataConverter _pixelDataConverter;

		/// <summary>
		/// 图像像素格式
		/// </summary>
		private string _pixelFormat;

		/// <summary>
		/// 曝光时间
		/// </summary>
		private double _exposure;

		/// <summary>
		/// 伽马系数
		/// </summary>
		private double _gamma;

		/// <summary>
		/// 增益
		/// </summary>
		private double _gain;

		/// <summary>
		/// 硬触发相机Delay
		/// </summary>
		private double _triggerDelay;

		/// <summary>
		/// 包含白平衡
		/// </summary>
		private bool _isWhiteBalance;

		/// <summary>
		/// 转换模式
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraTransformEnum _transform;

		/// <summary>
		/// 区域采集水平偏移
		/// </summary>
		private int _x;

		/// <summary>
		/// 区域采集垂直偏移
		/// </summary>
		private int _y;

		/// <summary>
		/// 区域采集宽度
		/// </summary>
		private int _width;

		/// <summary>
		/// 区域采集高度
		/// </summary>
		private int _height;

		/// <summary>
		/// 自动区域采集宽度
		/// </summary>
		private int _autoAOIWidth;

		/// <summary>
		/// 自动区域采集高度
		/// </summary>
		private int _autoAOIHeight;

		/// <summary>
		/// 自动区域采集水平偏移
		/// </summary>
		private int _autoAOIOffsetX;

		/// <summary>
		/// 自动区域采集垂直偏移
		/// </summary>
		private int _autoAOIOffsetY;

		/// <summary>
		/// 抗干扰时间
		/// </summary>
		private double _lineDebouncerTime;

		/// <summary>
		/// 帧率
		/// </summary>
		private double _acquisitionFrequency;       //线阵相机的 频率控制，行频。
		/// <summary>
		/// 目标亮度
		/// </summary>
		private double _autoTargetValue;

		/// <summary>
		/// 曝光模式
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraExposureAutoEnum _exposureAuto;

		/// <summary>
		/// 触发边沿
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraTriggerActivationEnum _triggerActivation;

		/// <summary>
		/// 触发源
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraTriggerSourceEnum _triggerSource;

		/// <summary>
		/// 触发类型
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum _triggerSelector;

		/// <summary>
		/// 触发模式
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum _triggerMode = DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum.Off;

		/// <summary>
		/// 类型
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum _scanType;

		/// <summary>
		/// 图像采集模式
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum _acquisitionMode;

		/// <summary>
		/// 存储器
		/// </summary>
		private bool _useMemoryPool = true;

		/// <summary>
		/// 触发器管理
		/// </summary>
		internal SoftTriggerManager _softTriggerManager;

		/// <summary>
		/// io口
		/// </summary>
		private string _lineSelector;

		/// <summary>
		/// io模式
		/// </summary>
		private string _lineMode;

		/// <summary>
		/// io源
		/// </summary>
		private string _lineSource;

		/// <summary>
		/// 相机的所有IO
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, DALMELIO.Models.Base.Specific.Device.CameraIOInfo> _ioInfos = [];

		/// <summary>
		/// 重连状态
		/// </summary>
		private bool _isLostConnect;

		/// <summary>
		/// Features is kept for the object's lifetime and is filled later by the Load*Feature
		/// methods. _useMemoryPool is true only when the FactoryDebug/IsSnapCacheImage setting
		/// reads "1", and "1" is also the fallback value passed for a missing setting.
		/// </summary>
		internal BaslerCameraDevice(DALMELIO.Models.Base.Specific.Device.CameraFeatures features, BaslerCameraInfo info)
		{
			Features = features;
			Info = info;
			_softTriggerManager = new SoftTriggerManager();
			_useMemoryPool = DALMELIO.Core.ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "1") == "1";
		}

		#region Public Method

		/// <summary>
		/// 获取相机信息
		/// </summary>
		/// <param name="info"></param>
		public void UpdateCameraInfo(DALMELIO.Models.Base.Specific.Device.IVPCameraInfo info)
		{
			// The as-cast leaves Info null when the argument is not a BaslerCameraInfo, and most
			// members dereference Info.
			Info = info as BaslerCameraInfo;
		}

		/// <summary>
		/// 关闭
		/// </summary>
		public void Close()
		{
			// Close, Destroy and DisConnect all end in OnClose, so the three behave identically.
			OnClose();
		}

		/// <summary>
		/// 打开
		/// </summary>
		public void Connect()
		{
			//Camera相机是打开后自动连接的，不需要操作这个方法
		}

		/// <summary>
		/// 销毁
		/// </summary>
		public void Destroy()
		{
			OnClose();
		}

		/// <summary>
		/// 断开连接
		/// </summary>
		public void DisConnect()
		{
			OnClose();
		}

		/// <summary>
		/// Stops the stream grabber under the buffer lock before closing, so no grab is running
		/// while the camera closes. A null _device makes the call a no-op, so repeated calls return
		/// at once.
		/// </summary>
		private void OnClose()
		{
			if (_device == null)
			{
				return;
			}

			//线程停止
			StopGrabber(_device);
			// 关闭
			_device?.Close();
			// With the reference cleared, IsOpen and IsConnected report false and every
			// TrySet/TryGet helper refuses until Open runs again.
			_device = null;
		}

		/// <summary>
		/// 加载io口信息
		/// </summary>
		private void LoadIOInfos()
		{
			// Rebuilds _ioInfos by selecting each line in turn on the camera and reading its mode
			// options, current mode, debouncer time and line sources. The camera's LineSelector is
			// left on the last line the loop could select. Lines whose selector value cannot be
			// set get no entry at all.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Load IO infos.");
			}
			// Cleared first so a reopened camera does not keep lines from the previous one. Add
			// below throws if the camera lists the same line name twice.
			_ioInfos.Clear();
			var dict = _ioInfos;
			// Select LineSelector
			global::Basler.Pylon.IEnumParameter paramLineSelector = _device.Parameters[global::Basler.Pylon.PLCamera.LineSelector];
			if (paramLineSelector == null)
			{
				return;
			}
			var enumSubValues = paramLineSelector?.GetAllValues();
			if (enumSubValues == null)
			{
				return;
			}
			foreach (string line in enumSubValues)
			{
				if (!paramLineSelector.CanSetValue(line))
				{
					continue;
				}
				// Selecting the line is what makes the following LineMode, debouncer and
				// LineSource reads refer to this line.
				paramLineSelector.SetValue(line);
				// Check line mode
				global::Basler.Pylon.IEnumParameter paramLineMode = _device.Parameters[global::Basler.Pylon.PLCamera.LineMode];
				if (paramLineMode == null)
				{
					continue;
				}
				var modes = paramLineMode?.GetAllValues();
				var enumItems = modes;
				if (modes == null)
				{
					continue;
				}
				// info
				var ioInfo = new DALMELIO.Models.Base.Specific.Device.CameraIOInfo();
				// The entry is added before the current mode is parsed. A line whose mode fails to
				// parse or lacks a LineSource parameter still appears, with only the fields filled
				// up to that point.
				dict.Add(line, ioInfo);
				ioInfo.Line = line;
				// CanOutput and CanRead depend only on whether the mode list offers the output and
				// input names, not on the line's current mode.
				ioInfo.CanOutput = enumItems.Contains(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.LineMode.Output);
				ioInfo.CanRead = enumItems.Contains(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.LineMode.Input);
				// Current mode
				var mode = paramLineMode.GetValue();
				// Enum.TryParse with this overload is case-sensitive, so the camera's string must
				// match a CameraLineModeEnum member name exactly.
				if (!System.Enum.TryParse<DALMELIO.Models.Base.Specific.Device.CameraLineModeEnum>(mode, out var lineMode))
				{
					if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
					{
						DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} LoadIOInfos Cannot parse line mode of {mode}");
					}
					continue;
				}
				ioInfo.LineMode = lineMode;
				// Debouncer time
				if (TryGetFloatValue(Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.LineDebouncerTime : global::Basler.Pylon.PLCamera.LineDebouncerTimeAbs, out var debouncerTime))
				{
					// USB cameras expose LineDebouncerTime and other device types
					// LineDebouncerTimeAbs. If the read fails, the entry keeps its default
					// debouncer time.
					ioInfo.IOLineDebouncerTimeAbs = debouncerTime;
				}
				// Stroboscopic
				global::Basler.Pylon.IEnumParameter paramLineSource = _device.Parameters[global::Basler.Pylon.PLCamera.LineSource];
				if (paramLineSource == null)
				{
					continue;
				}
				var stroboscopicValues = paramLineSource?.GetAllValues() ?? new System.Collections.Generic.List<string>();
				// Matching uses StartsWith, so any source whose name begins with the prefix
				// counts. For UserOutput the last matching source wins, and that name is what
				// DisableStroboscopic later restores.
				foreach (var stroboscopicValue in stroboscopicValues)
				{
					if (stroboscopicValue.StartsWith(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.LineSource.ExposureActive))
					{
						ioInfo.CanStroboscopic = true;
					}
					else if (stroboscopicValue.StartsWith(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.LineSource.UserOutput) && ioInfo.CanOutput)
					{
						ioInfo.CanWrite = true;
						ioInfo.UserOutput = stroboscopicValue;
					}
				}
				// A line counts as already strobing only when its mode is Output and its current
				// source is exactly the string "ExposureActive".
				ioInfo.IsStroboscopicEnabled = lineMode == DALMELIO.Models.Base.Specific.Device.CameraLineModeEnum.Output && paramLineSource.GetValue() == "ExposureActive";
			}
		}

		/// <summary>
		/// 使能闪频拍摄
		/// </summary>
		/// <param name="line"></param>
		/// <returns></returns>
		public bool EnableStroboscopic(string line)
		{
			// Turns the given line into a strobe output driven by exposure-active. Any line
			// already flagged as strobing is first switched back to its user output. The line is
			// then selected, set to Output and given the ExposureActive source. A failing step
			// returns false at once and leaves the earlier steps applied, including the disabling
			// of other lines.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Enable stroboscopic.");
			}
			//使能之前先关掉duan别的IO口的复用事件，
			DisableStroboscopic();
			// Lines unknown to LoadIOInfos, or lines without an exposure-active source, cannot be
			// strobed.
			if (!IOInfos.TryGetValue(line, out var ioInfo))
			{
				return false;
			}
			if (!ioInfo.CanStroboscopic)
			{
				return false;
			}
			if (!TrySetEnumValue(global::Basler.Pylon.PLCamera.LineSelector, line))
			{
				return false;
			}
			if (!TrySetEnumValue(global::Basler.Pylon.PLCamera.LineMode, global::Basler.Pylon.PLCamera.LineMode.Output))
			{
				return false;
			}
			if (!TrySetEnumValue(global::Basler.Pylon.PLCamera.LineSource, global::Basler.Pylon.PLCamera.LineSource.ExposureActive))
			{
				return false;
			}
			// The cached IO entry changes only after all three camera writes have succeeded.
			ioInfo.LineMode = DALMELIO.Models.Base.Specific.Device.CameraLineModeEnum.Output;
			ioInfo.IsStroboscopicEnabled = true;
			return true;
		}

		/// <summary>
		/// 关闭闪频拍摄
		/// </summary>
		public void DisableStroboscopic()
		{
			// Walks every known line, and for each one flagged as strobing it selects the line and
			// writes the LineSource recorded as UserOutput by LoadIOInfos. The flag is cleared
			// whether or not those writes succeed.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Disable stroboscopic.");
			}
			//先关掉duan别的IO口的复用事件，
			foreach (var info in IOInfos.Values)
			{
				if (!info.CanStroboscopic)
				{
					continue;
				}
				if (!info.IsStroboscopicEnabled)
				{
					continue;
				}
				if (TrySetEnumValue(global::Basler.Pylon.PLCamera.LineSelector, info.Line))
				{
					TrySetEnumValue(global::Basler.Pylon.PLCamera.LineSource, info.UserOutput);
				}
				info.IsStroboscopicEnabled = false;
			}
		}

		/// <summary>
		/// 设置IO口抗干扰时间
		/// </summary>
		/// <param name="line"></param>
		/// <param name="debouncerTime"></param>
		/// <returns></returns>
		public bool SetLineDebouncerTime(string line, double debouncerTime)
		{
			// Selects the line and forces it to Input before writing the debouncer time, so
			// calling this on an output line changes its mode. The float setter clamps an
			// out-of-range time. The cached IOLineDebouncerTimeAbs is set to the requested value,
			// and only after the write succeeds.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set line {line} debouncer time {debouncerTime}.");
			}
			if (!IOInfos.TryGetValue(line, out var ioInfo))
			{
				return false;
			}
			if (!TrySetEnumValue(global::Basler.Pylon.PLCamera.LineSelector, line))
			{
				return false;
			}
			if (!TrySetEnumValue(global::Basler.Pylon.PLCamera.LineMode, DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.LineMode.Input))
			{
				return false;
			}
			if (!TrySetFloatValue(Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.LineDebouncerTime : global::Basler.Pylon.PLCamera.LineDebouncerTimeAbs, debouncerTime))
			{
				return false;
			}
			ioInfo.IOLineDebouncerTimeAbs = debouncerTime;
			return true;
		}

		/// <summary>
		/// 获取IO口抗干扰时间
		/// </summary>
		/// <param name="line"></param>
		/// <returns></returns>
		public double GetLineDebouncerTime(string line)
		{
			// Answers from the cache filled by LoadIOInfos and SetLineDebouncerTime without
			// touching the camera. An unknown line yields 0.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Get line {line} debouncer time.");
			}
			if (IOInfos.TryGetValue(line, out var ioInfo))
			{
				return ioInfo.IOLineDebouncerTimeAbs;
			}
			return 0;
		}

		/// <summary>
		/// 获取图像
		/// </summary>
		/// <param name="timeout"></param>
		/// <returns></returns>
		public DALMELIO.Models.Base.Specific.Device.IImageData GrabImage(int timeout)
		{
			// Delegates to OnGrabImage, which picks between pulling from a running continuous grab
			// and a soft-triggered snap.
			return OnGrabImage(timeout);
		}

		/// <summary>
		/// 打开
		/// </summary>
		public void Open()
		{
			// Builds a fresh pylon Camera from Info.CameraInfo on every call. It detaches this
			// object's handlers from the previous _device, when there is one, and then makes the
			// new camera current.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Camera {Info.Ip} open start.");
			}
			var device = new global::Basler.Pylon.Camera(Info.CameraInfo);
			//解绑事件
			if (_device != null)
			{
				_device.StreamGrabber.ImageGrabbed -= StreamGrabber_ImageGrabbed;
				_device.ConnectionLost -= Camera_ConnectionLost;
			}
			_device = device;
			// The camera is opened only if the new object is not already open.
			if (!_device.IsOpen)
			{
				_device.Open();
			}
			// Clearing the lost-connection flag here is what re-enables IsOpen and the parameter
			// helpers after a ConnectionLost.
			_isLostConnect = false;
			// If the camera still is not open, the method returns before handlers, IO lines and
			// parameters are loaded. Features then keeps its previous contents.
			if (!IsOpen)
			{
				return;
			}

			// One converter is created lazily and reused for every frame and every later Open.
			_pixelDataConverter ??= new global::Basler.Pylon.PixelDataConverter();

			//网口相机心跳时间，USB相机没有
			if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
			{
				// Sets the GigE transport-layer heartbeat timeout on the new camera to 3000.
				device.Parameters[global::Basler.Pylon.PLTransportLayer.HeartbeatTimeout].SetValue(3000);
			}

			//注册回调事件
			device.StreamGrabber.ImageGrabbed += StreamGrabber_ImageGrabbed;
			// Handlers are attached after the open and before parameters load. A trigger-mode
			// restart further down therefore already delivers frames to
			// StreamGrabber_ImageGrabbed.
			device.ConnectionLost += Camera_ConnectionLost;

			// IsGrabbing tracks the continuous mode started by StartGrabbing, so a newly opened
			// camera starts with it false.
			IsGrabbing = false;
			//读取io口

			LoadIOInfos();
			// Load parameter from camera
			LoadParamFromCamera(device);
			// Register callback for image proccessed
			RegisterImageCallback();

			// LoadParamFromCamera has just overwritten _triggerMode with the camera's own
			// TriggerMode. When that is On, it is re-applied through the setter, which restarts
			// the stream grabber with pylon's own grab loop. A camera reporting Off keeps its
			// grabber stopped.
			if (_triggerMode == DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum.On)
			{
				TriggerMode = _triggerMode;
			}

			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Camera {Info.Ip} open done.");
			}
		}

		/// <summary>
		/// Runs for each result the stream grabber delivers. A valid, successful result is
		/// converted to a Bitmap, stored in _snapBitmap for a waiting OnGrabImage and raised
		/// through ImageArrived; any failure stores null instead. Exceptions are logged and
		/// swallowed, so the callback never throws back into pylon.
		/// </summary>
		private void StreamGrabber_ImageGrabbed(object sender, global::Basler.Pylon.ImageGrabbedEventArgs e)
		{
			var beginTime = System.DateTime.Now;
			try
			{
				// 获取图像数据成功
				_ = e.GrabResult;
				if (e.GrabResult.IsValid && e.GrabResult.GrabSucceeded)
				{
					if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
					{
						DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"StreamGrabber_ImageGrabbed Successed. GrabResult.ID={e.GrabResult.ID} BlockId={e.GrabResult.BlockID} Timestamp={e.GrabResult.Timestamp} PayloadSize={e.GrabResult.PayloadSize}");
					}
					var image = ConvertToBitmap(e.GrabResult);
					if (image != null)
					{
						// The same Bitmap object goes to the snap hand-off field and, wrapped in
						// image data, to the ImageArrived subscribers.
						_snapBitmap = image;
						var imgData = BitmapToImageData(image);
						OnImageArrived(imgData);
					}
					else
					{
						// Storing null lets OnGrabImage tell a failed frame (SnapImageFailed)
						// apart from no frame at all (SnapImageTimeOut).
						_snapBitmap = null;
						DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler", "0x00700012",
							$"SN='{Info.SN}' StreamGrabber_ImageGrabbed ImageToBitmap Is Null");
					}
				}
				else
				{
					_snapBitmap = null;
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler", "0x00700012",
						$"SN='{Info.SN}' StreamGrabber_ImageGrabbed GrabResult Failed. GrabResult IsValid:{e.GrabResult.IsValid},GrabSucceeded:{e.GrabResult.GrabSucceeded}" +
						string.Format("ErrorCode: {0},ErrorDescription: {1},ImageNum:{2}", e.GrabResult.ErrorCode, e.GrabResult.ErrorDescription, e.GrabResult.ImageNumber));
				}
			}
			catch (System.Exception ex)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler", "0x00700012",
					$"SN='{Info.SN}' StreamGrabber_ImageGrabbed Exception.Error:{ex}");
			}
			finally
			{
				// The finally block disposes the result if it is a clone. It always sets the wait
				// event, even after a failure or exception, so a snapping thread wakes at once
				// instead of sitting out its timeout.
				e.DisposeGrabResultIfClone();
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					var endTime = System.DateTime.Now;
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler",
						$"SN='{Info.SN}' StreamGrabber_ImageGrabbed done,timeused={(endTime - beginTime).TotalMilliseconds}.");
				}
				// The event is set only after _snapBitmap was written, so the waiter reads this
				// frame's value.
				_snapImageWaitEvent.Set();
			}
		}

		/// <summary>
		/// 重新加载相机参数（不包括格式）
		/// </summary>
		public void LoadAllParamFromCamera()
		{
			// Reruns the full LoadParamFromCamera on the current device, which also re-reads
			// PixelFormat and the trigger settings but not the IO lines. It does nothing when the
			// camera is not open.
			if (IsOpen)
			{
				LoadParamFromCamera(_device);
			}
		}

		/// <summary>
		/// 切换格式后，需要重新加载相机参数
		/// </summary>
		/// <remarks>
		/// 不能再LoadIOInfos，LoadParamFromCamera，RegisterImageCallback等
		/// 否则位深切换后，1280*640低格式相机在位深变化切换后无法获取图像
		/// 可能是由于ImageTransferController的参数
		/// </remarks>
		private void LoadParamFromCameraWhenFormatChanged()
		{
			// Refreshes only exposure, gain, gamma and the crop values and ranges. It uses the
			// same GigE/USB parameter choices as LoadParamFromCamera, and any other device type
			// skips exposure and gain.
			if (IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Load parameter from camera.");
				}
				var device = _device;
				var features = Features;

				// Exposure
				if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
				{
					LoadFloatFeature(device, global::Basler.Pylon.PLCamera.ExposureTimeAbs, features.Exposure, out _exposure);
				}
				else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
				{
					LoadFloatFeature(device, global::Basler.Pylon.PLCamera.ExposureTime, features.Exposure, out _exposure);
				}
				// Gain
				if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
				{
					LoadIntFeature(device, global::Basler.Pylon.PLCamera.GainRaw, features.Gain, out var v);
					// GigE exposes gain as the integer GainRaw, so the value is widened into the
					// double _gain. USB uses the float Gain.
					_gain = v;
				}
				else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
				{
					LoadFloatFeature(device, global::Basler.Pylon.PLCamera.Gain, features.Gain, out _gain);
				}
				// Gamma
				LoadFloatFeature(device, global::Basler.Pylon.PLCamera.Gamma, features.Gamma, out _gamma);
				// Crop
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.Width, features.CropWidth, out _width);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.Height, features.CropHeight, out _height);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.OffsetX, features.CropX, out _x);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.OffsetY, features.CropY, out _y);
			}
		}

		/// <summary>
		/// 从相机里加载相机参数
		/// </summary>
		/// <param name="device"></param>
		private void LoadParamFromCamera(global::Basler.Pylon.Camera device)
		{
			// Reads every supported parameter from the given camera into the cached fields and
			// fills the matching Features entries with support flags, ranges and enum choices.
			// Because it runs inside Open, cached values always start from the camera and not from
			// earlier settings. Parameter names differ by transport: GigE uses the Abs/Raw
			// variants, USB the plain names, and several reads are skipped on USB.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Load all parameter from camera.");
			}
			var features = Features;

			// Device Scan type
			LoadEnumFeature(device, "DeviceScanType", features.DeviceScanType, out var deviceScanType);
			// Any scan type other than the line-scan name is treated as an area camera, including
			// the empty string left when the parameter is missing.
			_scanType = deviceScanType == DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.DeviceScanType.Linescan ? DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum.Line : DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum.Area;

			// Hard trigger image num
			Features.HardTriggerNum.IsSupported = true;
			Features.HardTriggerNum.MinValue = 1;
			Features.HardTriggerNum.MaxValue = 255;
			// Format
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.PixelFormat, features.PixelFormat, out _pixelFormat);

			// Exposure
			if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
			{
				LoadFloatFeature(device, global::Basler.Pylon.PLCamera.ExposureTimeAbs, features.Exposure, out _exposure);
			}
			else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
			{
				LoadFloatFeature(device, global::Basler.Pylon.PLCamera.ExposureTime, features.Exposure, out _exposure);
			}

			// Gain
			if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
			{
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.GainRaw, features.Gain, out var v);
				_gain = v;
				// Gamma
				var e = true;
				// On GigE, GammaEnable is written true before Gamma is read. The local bool only
				// satisfies the ref parameter.
				TrySetBoolValue(ref e, global::Basler.Pylon.PLCamera.GammaEnable, true);
			}
			else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
			{
				LoadFloatFeature(device, global::Basler.Pylon.PLCamera.Gain, features.Gain, out _gain);
			}

			// Gamma
			LoadFloatFeature(device, global::Basler.Pylon.PLCamera.Gamma, features.Gamma, out _gamma);

			// Crop
			features.Crop.IsSupported = true;
			// Crop as a whole is marked supported, while width, height and the offsets each still
			// get their own flags and ranges from the camera.
			LoadIntFeature(device, global::Basler.Pylon.PLCamera.Width, features.CropWidth, out _width);
			LoadIntFeature(device, global::Basler.Pylon.PLCamera.Height, features.CropHeight, out _height);

			LoadIntFeature(device, global::Basler.Pylon.PLCamera.OffsetX, features.CropX, out _x);
			LoadIntFeature(device, global::Basler.Pylon.PLCamera.OffsetY, features.CropY, out _y);

			LoadBoolFeature(device, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.AutoFunctionAOIUseWhiteBalance : global::Basler.Pylon.PLCamera.AutoFunctionAOIUsageWhiteBalance, features.AutoAOIUsageWhiteBalance, out _isWhiteBalance);
			LoadFloatFeature(device, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.LineDebouncerTime : global::Basler.Pylon.PLCamera.LineDebouncerTimeAbs, features.LineDebouncerTime, out _lineDebouncerTime);

			// The line rate, the auto-function AOI and the target value are read only for non-USB
			// cameras. On USB their fields and Features entries keep whatever they held before.
			if (Info.DeviceType != global::Basler.Pylon.DeviceType.Usb)
			{
				LoadFloatFeature(device, global::Basler.Pylon.PLCamera.AcquisitionLineRateAbs, features.AcquisitionFrequency, out _acquisitionFrequency);
				LoadEnumFeature(device, global::Basler.Pylon.PLCamera.AutoFunctionAOISelector, features.AutoAOISelector, out var aaoiSelectorValue);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.AutoFunctionAOIWidth, features.AutoAOIWidth, out _autoAOIWidth);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.AutoFunctionAOIHeight, features.AutoAOIHeight, out _autoAOIHeight);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetX, features.AutoAOIOffsetX, out _autoAOIOffsetX);
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetY, features.AutoAOIOffsetY, out _autoAOIOffsetY);
				// AutoTargetValue is read as an integer parameter and stored as a double to match
				// the property's type.
				LoadIntFeature(device, global::Basler.Pylon.PLCamera.AutoTargetValue, features.AutoTargetValue, out var v);
				_autoTargetValue = v;
			}

			// Exposure Auto
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.ExposureAuto, features.ExposureAuto, out var exposureAuto);
			_exposureAuto = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertExposureAutoFromString(exposureAuto);

			// Acquisition Mode
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.AcquisitionMode, features.AcquisitionMode, out var aqMode);
			_acquisitionMode = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertAcquisitionModeFromString(aqMode);

			// Trigger Source
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.TriggerSource, features.HardTriggerSource, out var triggerSource);

			// Trigger Selector
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.TriggerSelector, features.TriggerSelector, out var triggerSelector);

			// Trigger Mode
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.TriggerMode, features.TriggerMode, out var triggerMode);

			// Trigger Activation
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.TriggerActivation, features.HardTriggerActivation, out var triggerActivation);

			//IO
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.LineSelector, features.LineSelector, out _lineSelector);
			LoadFloatFeature(device, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.TriggerDelay : global::Basler.Pylon.PLCamera.TriggerDelayAbs, features.HardTriggerDelay, out _triggerDelay);
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.LineSource, features.LineSource, out _lineSource);
			LoadEnumFeature(device, global::Basler.Pylon.PLCamera.LineMode, features.LineMode, out _lineMode);

			// The trigger strings are converted only after all reads. They use the same
			// CameraHelper converters as the setters, so camera names and enum values map the same
			// way in both directions.
			_triggerActivation = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerActivationFromString(triggerActivation);
			_triggerSource = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSourceFromString(triggerSource);
			_triggerMode = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerModeFromString(triggerMode);
			_triggerSelector = DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSelectorFromString(triggerSelector);
			// Frame-start, acquisition-start and line-start triggering count as supported only
			// when the trigger source is writable and the settable TriggerSelector values include
			// the matching name.
			features.HardTrigger.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.TriggerSelector.FrameStart);
			features.AcquisitionStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.TriggerSelector.AcquisitionStart);
			features.LineStart.IsSupported = features.HardTriggerSource.IsSupported && features.TriggerSelector.Contains(DALMELIO.Models.Base.Specific.Device.CameraFeatureNames.TriggerSelector.LineStart);
		}

		/// <summary>
		/// The string overloads wrap the name in the matching pylon typed name, so PLCamera
		/// constants and plain strings share one implementation each.
		/// </summary>
		private void LoadEnumFeature(global::Basler.Pylon.Camera device, string name, DALMELIO.Models.Base.Specific.Device.CameraEnumFeature feature, out string value)
		{
			LoadEnumFeature(device, new global::Basler.Pylon.EnumName(name), feature, out value);
		}

		private void LoadFloatFeature(global::Basler.Pylon.Camera device, string name, DALMELIO.Models.Base.Specific.Device.CameraRangeFeature feature, out double value)
		{
			LoadFloatFeature(device, new global::Basler.Pylon.FloatName(name), feature, out value);
		}

		private void LoadIntFeature(global::Basler.Pylon.Camera device, string name, DALMELIO.Models.Base.Specific.Device.CameraRangeFeature feature, out int value)
		{
			LoadIntFeature(device, new global::Basler.Pylon.IntegerName(name), feature, out value);
		}

		/// <summary>
		/// Resets the feature before reading, so a missing parameter leaves it unsupported, with no
		/// choices and an empty value. IsSupported reflects writability, but the value and choices
		/// are still read when the parameter is only readable. Only values that CanSetValue
		/// currently accepts are listed.
		/// </summary>
		private void LoadEnumFeature(global::Basler.Pylon.Camera device, global::Basler.Pylon.EnumName name, DALMELIO.Models.Base.Specific.Device.CameraEnumFeature feature, out string value)
		{
			value = string.Empty;
			feature.Values.Clear();
			feature.IsSupported = false;
			var param = device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} LoadEnumFeature Failed. Can't Find Param={name}");
				}
				return;
			}
			feature.IsSupported = param.IsWritable;
			if (!param.IsReadable)
			{
				return;
			}
			value = param.GetValue();
			var enumItems = param.GetAllValues();
			foreach (var enumSubValue in enumItems)
			{
				if (!param.CanSetValue(enumSubValue))
				{
					continue;
				}
				feature.Values.Add(enumSubValue);
			}
		}

		/// <summary>
		/// Unlike the enum loader, the float and integer loaders do not reset the feature. A
		/// missing parameter leaves its previous flag and range untouched and only zeroes the
		/// output value.
		/// </summary>
		private void LoadFloatFeature(global::Basler.Pylon.Camera device, global::Basler.Pylon.FloatName name, DALMELIO.Models.Base.Specific.Device.CameraRangeFeature feature, out double value)
		{
			value = 0;
			var param = device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} LoadFloatFeature Failed. Can't Find Param={name}");
				}
				return;
			}
			feature.IsSupported = param.IsWritable;
			if (!param.IsReadable)
			{
				return;
			}
			value = param.GetValue();
			feature.MinValue = param.GetMinimum();
			feature.MaxValue = param.GetMaximum();
			// A float parameter with no defined increment is reported with an increment of 1.
			feature.Increment = param.GetIncrement() ?? 1;
		}

		private void LoadIntFeature(global::Basler.Pylon.Camera device, global::Basler.Pylon.IntegerName name, DALMELIO.Models.Base.Specific.Device.CameraRangeFeature feature, out int value)
		{
			value = 0;
			var param = device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} LoadIntFeature Failed. Can't Find Param={name}");
				}
				return;
			}
			feature.IsSupported = param.IsWritable;
			if (!param.IsReadable)
			{
				return;
			}
			// pylon integer parameters are 64-bit, and the value is narrowed to int here.
			value = (int)param.GetValue();
			feature.MinValue = param.GetMinimum();
			feature.MaxValue = param.GetMaximum();
			feature.Increment = param.GetIncrement();
		}

		/// <summary>
		/// Same pattern for booleans: the output stays false unless the parameter exists and is
		/// readable.
		/// </summary>
		private void LoadBoolFeature(global::Basler.Pylon.Camera device, global::Basler.Pylon.BooleanName name, DALMELIO.Models.Base.Specific.Device.CameraFeature feature, out bool value)
		{
			value = false;
			var param = device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} LoadBoolFeature Failed. Can't Find Param={name}");
				}
				return;
			}
			feature.IsSupported = param.IsWritable;
			if (!param.IsReadable)
			{
				return;
			}
			value = param.GetValue();
		}

		/// <summary>
		/// 获取枚举类型的值
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TryGetEnumValue(global::Basler.Pylon.EnumName name, out string value)
		{
			// Returns false with a null value, after a warning, when the device is closed or the
			// parameter is absent or unreadable.
			value = null;
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetEnumValue name='{name.Name}' Failed. Since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetEnumValue name='{name.Name}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsReadable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetEnumValue name='{name.Name}' Failed. since parameter is not Readable");
				}
				return false;
			}
			value = param.GetValue();
			return true;
		}

		/// <summary>
		/// 设置枚举参数
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="oldValue"></param>
		/// <param name="name"></param>
		/// <param name="newValue"></param>
		/// <param name="toStrFunc"></param>
		/// <param name="fromStrFunc"></param>
		/// <returns></returns>
		private bool TrySetEnumValue<T>(ref T oldValue, global::Basler.Pylon.EnumName name, T newValue, System.Func<T, string> toStrFunc, System.Func<string, T> fromStrFunc)
		{
			// Maps both the cached and the requested enum values to camera strings and writes the
			// new string. On success it maps that string back, so the cache holds the
			// round-tripped enum; on failure the cache is left unchanged. For example, TriggerMode
			// On goes through ConvertTriggerModeToString, is written, and comes back through
			// ConvertTriggerModeFromString.
			string wfcValue = toStrFunc(oldValue);
			string wfcValueByCal = toStrFunc(newValue);
			if (TrySetEnumValue(ref wfcValue, name, wfcValueByCal))
			{
				oldValue = fromStrFunc(wfcValue);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 设置枚举参数
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TrySetEnumValue(ref string oldValue, global::Basler.Pylon.EnumName name, string value)
		{
			// The cached string is replaced only after the write succeeds.
			if (TrySetEnumValue(name, value))
			{
				oldValue = value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 设置Float类型参数
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TrySetFloatValue(ref double oldValue, global::Basler.Pylon.FloatName name, double value)
		{
			// On success the requested value is cached. On failure the camera's current value is
			// re-read into the cache, and it becomes 0 when that read also fails.
			if (TrySetFloatValue(name, value))
			{
				oldValue = value;
				return true;
			}
			TryGetFloatValue(name, out oldValue);
			return false;
		}

		/// <summary>
		/// 设置Int类型参数
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TrySetIntValue(ref int oldValue, global::Basler.Pylon.IntegerName name, int value)
		{
			// Succeeds only when the write works and the read-back equals the request. The inner
			// setter clamps and snaps to the increment, so with minimum 16 and increment 4 a
			// request of 27 is written as 24; the read-back 24 lands in the cache and the method
			// returns false. A failed write leaves the cache alone, and a failed read sets it to
			// 0.
			if (!TrySetIntValue(name, value) || !TryGetIntValue(name, out oldValue) || value != oldValue)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 设置Bool类型参数
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TrySetBoolValue(ref bool oldValue, global::Basler.Pylon.BooleanName name, bool value)
		{
			// The requested value is cached only when the write succeeded.
			if (TrySetBoolValue(name, value))
			{
				oldValue = value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refuses with a warning when the device is closed, the parameter is missing, or
		/// CanSetValue rejects the string, which covers values the camera does not offer at that
		/// moment. Otherwise it writes the value and returns true.
		/// </summary>
		private bool TrySetEnumValue(global::Basler.Pylon.EnumName name, string value)
		{
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. Since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.CanSetValue(value))
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetEnumValue name='{name.Name}' value='{value}' Failed. since value is not valid");
				}
				return false;
			}
			param.SetValue(value);
			return true;
		}

		/// <summary>
		/// The value stays 0 on every failure path, and callers such as the cached float setter
		/// store it as it is.
		/// </summary>
		private bool TryGetFloatValue(global::Basler.Pylon.FloatName name, out double value)
		{
			value = 0;
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetFloatValue name='{name.Name}' Failed. Since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetFloatValue name='{name.Name}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsReadable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetFloatValue name='{name.Name}' Failed. since parameter is not Readable");
				}
				return false;
			}
			value = param.GetValue();
			return true;
		}

		/// <summary>
		/// Out-of-range values are clamped into [min, max] instead of rejected, and the method
		/// still returns true. For example, with min 20 and max 1000000 a request of 10 is written
		/// as 20. The range check is skipped when the parameter is writable but not readable.
		/// </summary>
		private bool TrySetFloatValue(global::Basler.Pylon.FloatName name, double value)
		{
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsWritable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' Failed. since parameter is not Writable");
				}
				return false;
			}
			if (param.IsReadable)
			{
				var min = param.GetMinimum();
				var max = param.GetMaximum();
				if (value < min || value > max)
				{
					if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
					{
						DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetFloatValue name='{name.Name}' value='{value}' min={min} max={max} Failed. since value is out of range");
					}
					// Applying Min and then Max pins the value to the nearer bound.
					value = System.Math.Min(value, (double)max);
					value = System.Math.Max(value, (double)min);
				}
			}
			param.SetValue(value);
			return true;
		}

		/// <summary>
		/// Same failure rules as the float getter. The 64-bit value is narrowed to int.
		/// </summary>
		private bool TryGetIntValue(global::Basler.Pylon.IntegerName name, out int value)
		{
			value = 0;
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetIntValue name='{name.Name}' Failed. Since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetIntValue name='{name.Name}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsReadable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetIntValue name='{name.Name}' Failed. since parameter is not Readable");
				}
				return false;
			}
			value = (int)param.GetValue();
			return true;
		}

		/// <summary>
		/// Like the float setter, it clamps instead of rejecting, then snaps down to the
		/// parameter's increment grid measured from the minimum. It returns true whenever it
		/// writes.
		/// </summary>
		private bool TrySetIntValue(global::Basler.Pylon.IntegerName name, int value)
		{
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsWritable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' Failed. since parameter is not Writable");
				}
				return false;
			}
			if (param.IsReadable)
			{
				var min = param.GetMinimum();
				var max = param.GetMaximum();
				// The increment is narrowed to int. An increment of 1 or less leaves the value as
				// clamped.
				var inc = (int)param.GetIncrement();
				if (value < min || value > max)
				{
					// Unlike the other warnings in these helpers, this one is written only when
					// debug logging is enabled.
					if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
					{
						DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetIntValue name='{name.Name}' value='{value}' min={min} max={max} increment={inc} Failed. since value is out of range");
					}
					value = (int)System.Math.Min(value, (double)max);
					value = (int)System.Math.Max(value, (double)min);
				}
				if (inc > 1)
				{
					// Integer division rounds down onto the grid: min 16, increment 4 and value 27
					// give 16 + (11 / 4) * 4 = 16 + 8 = 24.
					value = (int)(min + ((value - min) / inc * inc));
				}
			}
			param.SetValue(value);
			return true;
		}

		/// <summary>
		/// 获取Bool类型参数
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected bool TryGetBoolValue(global::Basler.Pylon.BooleanName name, out bool value)
		{
			// Same failure rules as the other getters, with false as the fallback. It is
			// protected, so derived types can use it.
			value = false;
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetBoolValue name='{name.Name}' Failed. Since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetBoolValue name='{name.Name}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsReadable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TryGetBoolValue name='{name.Name}' Failed. since parameter is not Readable");
				}
				return false;
			}
			value = param.GetValue();
			return true;
		}

		/// <summary>
		/// 设置Bool类型参数
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool TrySetBoolValue(global::Basler.Pylon.BooleanName name, bool value)
		{
			// Booleans need no range handling, only an open device and a present, writable
			// parameter.
			if (!IsOpen)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. since device is not opened");
				}
				return false;
			}
			var param = _device.Parameters[name];
			if (param == null)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. since parameter is not found");
				}
				return false;
			}
			if (!param.IsWritable)
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsWarningEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.ALG, name: "BaslerCamera", $"Sn={Info.SN} TrySetBoolValue name='{name.Name}' value='{value}' Failed. since parameter is not Writable");
				}
				return false;
			}
			param.SetValue(value);
			return true;
		}

		/// <summary>
		/// Marks the connection as lost before raising ConnectionLost. Handlers therefore already
		/// see IsOpen and IsConnected as false, and every parameter helper refuses. Only a later
		/// Open clears the flag.
		/// </summary>
		private void Camera_ConnectionLost(object sender, System.EventArgs e)
		{
			DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler", "0x00700030",
				$"Sn={Info.SN} ConnectionLost");
			_isLostConnect = true;
			OnConnectionLost();
		}

		/// <summary>
		/// 开始连续采集
		/// </summary>
		public void StartGrabbing()
		{
			// Switches the camera to free-running continuous acquisition, which callers drain
			// through GrabImage. It returns quietly when already grabbing, not open or not
			// connected. Under _snaplock the steps run in order: reset and disable soft
			// triggering, stop the grabber, toggle TriggerSelector, turn TriggerMode off, set
			// Continuous, and start.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Start grabing image.");
			}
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
				// Disable soft trigger
				_softTriggerManager.Reset(this);
				// Reset and then Disable put the soft trigger manager into a disabled state before
				// the mode change.
				_softTriggerManager.Disable();
				// Reset stream grabber
				_device.StreamGrabber.Stop();
				//在开启连续采集之前，给当前触发类型的TriggerSelector赋一个错误值，强制触发相机FPGA重新初始化，防止采集超时
				if (_triggerSelector == DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum.FrameStart)
				{
					// The write also updates _triggerSelector when it succeeds, so consecutive
					// StartGrabbing calls alternate between FrameStart and AcquisitionStart.
					TriggerSelector = DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum.AcquisitionStart;
				}
				else
				{
					TriggerSelector = DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum.FrameStart;
				}
				//重新设置为连续采集
				TriggerMode = DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum.Off;
				// This must follow the TriggerMode assignment. Turning trigger mode off in that
				// setter switches AcquisitionMode to SingleFrame, and this line puts it back to
				// Continuous.
				AcquisitionMode = DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum.Continuous;
				// With ProvidedByUser no pylon thread drives the grab loop; frames are fetched
				// when RetrieveImage calls RetrieveResult.
				_device.StreamGrabber.Start(global::Basler.Pylon.GrabStrategy.OneByOne, global::Basler.Pylon.GrabLoop.ProvidedByUser);
				UnregisterImageCallback();
				// IsGrabbing follows the grabber's real state. A start that did not take leaves it
				// false, and later GrabImage calls then use the snap path.
				IsGrabbing = _device.StreamGrabber.IsGrabbing;
			}
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Grabing image done.");
			}
		}

		/// <summary>
		/// 停止连续采集
		/// </summary>
		public void StopGrabbing()
		{
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Stop grabing image.");
			}
			// StopGrabber accepts a null camera, so this also works after Close, and IsGrabbing is
			// cleared in either case.
			StopGrabber(_device);
			IsGrabbing = false;
		}

		/// <summary>
		/// 线程停止
		/// </summary>
		/// <param name="camera"></param>
		private void StopGrabber(global::Basler.Pylon.Camera camera)
		{
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Stop grab image.");
			}

			if (camera == null)
			{
				return;
			}
			lock (_bufferlock)
			{
				// Stop is issued only while the grabber is running, so repeated stops change
				// nothing.
				if (camera.StreamGrabber.IsGrabbing)
				{
					camera.StreamGrabber.Stop();
				}
			}
		}

		/// <summary>
		/// 注册回调
		/// </summary>
		private void RegisterImageCallback()
		{
		}

		/// <summary>
		/// 解除回调
		/// </summary>
		private void UnregisterImageCallback()
		{
		}

		/// <summary>
		/// 获取图像
		/// </summary>
		/// <param name="timeout"></param>
		/// <returns></returns>
		private DALMELIO.Models.Base.Specific.Device.IImageData OnGrabImage(int timeout)
		{
			// Works along one of two paths under _bufferlock. While continuous grabbing is active,
			// it pulls the next queued result. Otherwise it performs a soft-triggered snap and
			// waits up to timeout milliseconds for StreamGrabber_ImageGrabbed to deliver. Failures
			// come back as an ImageDataImpl carrying an error text, not as null or an exception.
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Grab image.");
			}
			lock (_bufferlock)
			{
				if (IsGrabbing)
				{
					return RetrieveImage(timeout);
				}
				_softTriggerManager.Enable();
				// Reset before triggering, so a signal left from an earlier frame cannot satisfy
				// this wait.
				_snapImageWaitEvent.Reset();
				_softTriggerManager.SoftTrigger(this);
				// WaitOne takes milliseconds, and -1 waits without limit under the WaitHandle
				// contract.
				if (!_snapImageWaitEvent.WaitOne(timeout))
				{
					return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("SnapImageTimeOut");
				}
				// The bitmap is taken and the field cleared, so the same frame is never returned
				// twice.
				var bitmap = _snapBitmap;
				_snapBitmap = null;
				if (bitmap == null)
				{
					return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("SnapImageFailed");
				}
				return BitmapToImageData(bitmap);
			}
		}

		/// <summary>
		/// Used only while continuous grabbing runs. It takes the next result from the grabber's
		/// queue and turns an invalid or failed result into error image data carrying pylon's
		/// description and error code; any other result is converted. The using block disposes the
		/// grab result after conversion, and the Bitmap holds its own copy of the pixels, so it
		/// outlives the result.
		/// </summary>
		private DALMELIO.Models.Base.Specific.Device.IImageData RetrieveImage(int timeout)
		{
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", "Retrieve image.");
			}
			// With Return, a timeout gives a null result, which is reported below as an error
			// image.
			var grabResult = _device.StreamGrabber.RetrieveResult(timeout, global::Basler.Pylon.TimeoutHandling.Return);
			if (grabResult == null)
			{
				return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl("Grab Image Timeout");
			}
			using (grabResult)
			{
				if (!grabResult.IsValid || !grabResult.GrabSucceeded)
				{
					var e = grabResult.ErrorDescription;
					var msg = $"Grab Image Failed Sn=({Info.SN}).Ex:{e}.ErrorCode:{grabResult.ErrorCode}";
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.ALG, "Camera", "Basler", "0x00700030",
						"Sn=" + Info.SN + " " + msg);
					return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl(msg);
				}
				var image = ConvertToBitmap(grabResult);
				var imgData = BitmapToImageData(image);
				return imgData;
			}
		}

		/// <summary>
		/// 图像处理完成回调
		/// </summary>
		/// <param name="image"></param>
		protected virtual void OnImageArrived(DALMELIO.Models.Base.Specific.Device.IImageData image)
		{
			// Virtual, so subclasses can intercept frames. Without subscribers the image data is
			// dropped.
			ImageArrived?.Invoke(this, new DALMELIO.Models.Base.Specific.Device.ImageArrivedEventArgs(image));
		}

		/// <summary>
		/// bitmap转imagedata
		/// </summary>
		/// <param name="bmp"></param>
		/// <returns></returns>
		private DALMELIO.Models.Base.Specific.Device.IImageData BitmapToImageData(System.Drawing.Bitmap bmp)
		{
			// Only 8bpp indexed bitmaps are labelled Grayscale. The 24bpp and 32bpp outputs of
			// ConvertToBitmap are both labelled Color.
			return new DALMELIO.Models.Base.Specific.Device.ImageDataImpl(bmp, bmp.Width, bmp.Height, bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed ? DALMELIO.Models.Base.Specific.Device.ImageType.Grayscale : DALMELIO.Models.Base.Specific.Device.ImageType.Color, true);
		}

		/// <summary>
		/// 转换为Bitmap
		/// </summary>
		/// <param name="grabResult"></param>
		/// <returns></returns>
		private unsafe System.Drawing.Bitmap ConvertToBitmap(global::Basler.Pylon.IGrabResult grabResult)
		{
			// Converts one grab result to a Bitmap in three stages. First it picks the output
			// format and a pooled or new bitmap from the pixel type. Then the pylon converter
			// fills a temporary unmanaged buffer. Finally the pixels are rotated into the locked
			// bitmap or copied across. The unmanaged buffer is freed before the bitmap is
			// unlocked.
			var beginTime = DALMELIO.Core.Times.CpuClock.Current;
			var width = grabResult.Width;
			var height = grabResult.Height;
			var converter = _pixelDataConverter;
			// A 90 or 270 degree rotation swaps the output dimensions, so a 1920x1080 frame needs
			// a 1080x1920 bitmap.
			var transform = _transform == DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.CW90 || _transform == DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.CW270;
			// Convert the grabbed buffer to a pixel data array.
			var channels = 1;
			var stride = width;
			System.Drawing.Bitmap bitmap = null;
			if (BaslerCameraHelper.IsMono(grabResult.PixelTypeValue))
			{
				if (transform)
				{
					bitmap = GetBitmap(height, width, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
				}
				else
				{
					bitmap = GetBitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
				}

				// An 8bpp indexed bitmap needs an explicit palette. Entry i is set to gray (i, i,
				// i), so pixel values read as intensities from 0 to 255.
				var palette = bitmap.Palette; // Create a new palette
				for (var i = 0; i < 256; i++)
				{
					palette.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
				}
				// The Palette getter returns a copy, so the edited palette has to be assigned back
				// before it applies.
				bitmap.Palette = palette; // Update the Palette

				// Convert the grabbed buffer to a pixel data array
				converter.OutputPixelFormat = global::Basler.Pylon.PixelType.Mono8;
				channels = 1; // A single byte per one h pixel
				stride = width;
			}
			else if (BaslerCameraHelper.IsColor(grabResult.PixelTypeValue))
			{
				if (transform)
				{
					bitmap = GetBitmap(height, width, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				}
				else
				{
					bitmap = GetBitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				}
				// Convert the grabbed buffer to a pixel data array
				converter.OutputPixelFormat = global::Basler.Pylon.PixelType.BGR8packed;
				channels = 3;       // Three bytes per h pixel
				stride = width * 3;   // Each byte is representing some color
			}
			else
			{
				// Pixel types that are neither mono nor color are output as 32bpp BGRA without
				// rotation. _transform is reset to None here, which also turns rotation off for
				// every later frame until Transform is set again.
				bitmap = GetBitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				converter.OutputPixelFormat = global::Basler.Pylon.PixelType.BGRA8packed;
				channels = 4;         //4 bytes per h pixel
				_transform = DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.None;
			}
			// The converter reports the byte size of the converted, unrotated image, and srcStride
			// is that size divided by the row count. For example, a 1000x800 Mono8 frame gives
			// 800000 bytes and a stride of 1000.
			var bufferSize = (int)converter.GetBufferSizeForConversion(converter.OutputPixelFormat, width, height);
			//原始大小
			var srcStride = bufferSize / height;
			var srcBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize);
			converter.Convert(srcBuffer, bufferSize, grabResult);

			// Lock the bits of the bitmap.
			var dataBitmap = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
							   System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);

			//获取transform变化，执行图像变换算法
			if (_transform != DALMELIO.Models.Base.Specific.Device.CameraTransformEnum.None)
			{
				// The rotation enum is obtained by subtracting one from the transform's numeric
				// value, so this relies on the two enums keeping that offset. The None case never
				// reaches this line.
				var rotateDegree = (WelmeFen.BasicFunctions.DalreNo_Enum_RotationType)((int)_transform - 1);

				var resultBuffer = dataBitmap.Scan0;
				var watchTime = DALMELIO.Core.Times.CpuClock.Current;

				var p1 = (byte*)srcBuffer.ToPointer();
				var p2 = (byte*)resultBuffer.ToPointer();
				// Width, height, stride and channel count describe the unrotated source buffer,
				// while dataBitmap.Stride gives the row pitch of the destination bitmap.
				DALMELIO.Algorithm.Wrapper.Tool.DALRENOHelper.ImageRotationFunction(p1, width, height, stride, channels, rotateDegree, dataBitmap.Stride, p2);
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.ALG, "Balser", $"Sn={Info.SN} DoTransform TimeUsed={(DALMELIO.Core.Times.CpuClock.Current - watchTime) * 1000} ms.");
				}
			}
			else if (dataBitmap.Stride == srcStride)
			{
				// When the bitmap's row pitch equals the converted row size, the whole buffer
				// moves in one copy. A standard GDI+ bitmap pads rows to multiples of 4 bytes, so
				// a 1000-pixel-wide Mono8 image (stride 1000) takes this path, while a 1001-pixel
				// one (bitmap stride 1004) takes the row loop.
				DALMELIO.Core.DataManager.Memory.NativeMemory.Copy(dataBitmap.Scan0, srcBuffer, bufferSize);
			}
			else
			{
				// Row by row, srcStride bytes are copied between offsets i*srcStride and
				// i*dataBitmap.Stride, so each destination row's padding bytes are never written.
				for (var i = 0; i < height; i++)
				{
					var dst = System.IntPtr.Add(srcBuffer, i * srcStride);
					DALMELIO.Core.DataManager.Memory.NativeMemory.Copy(System.IntPtr.Add(dataBitmap.Scan0, i * dataBitmap.Stride), dst, srcStride);
				}
			}
			System.Runtime.InteropServices.Marshal.FreeHGlobal(srcBuffer);
			bitmap.UnlockBits(dataBitmap);
			if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
			{
				DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "BaslerCamera", $"Sn={Info.SN} ConvertToBitmap TimeUsed={(DALMELIO.Core.Times.CpuClock.Current - beginTime) * 1000} ms.");
			}
			return bitmap;
		}

		/// <summary>
		/// 执行软触发
		/// </summary>
		public void ExecuteSoftwareTrigger()
		{
			// Sends a software trigger straight to the camera. A null device makes the call a
			// no-op.
			_device?.ExecuteSoftwareTrigger();
		}

		#endregion

		#region Info
		/// <summary>
		/// Reading returns the cached pixel-format string. A write runs inside the scope that
		/// HoldTriggerMode returns for the Off mode, and it then reloads only the parameters
		/// covered by LoadParamFromCameraWhenFormatChanged. A rejected format keeps the old cached
		/// string.
		/// </summary>
		public string Format
		{
			get => _pixelFormat;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Format {value}.");
				}
				using (DALMELIO.Services.Zalnovio.Device.Camera.VPCameraDeviceHelper.HoldTriggerMode(this, DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum.Off))
				{
					TrySetEnumValue(ref _pixelFormat, global::Basler.Pylon.PLCamera.PixelFormat, value);
					// Load parameter from camera
					LoadParamFromCameraWhenFormatChanged();
				}
			}
		}

		/// <summary>
		/// 设置曝光时间
		/// </summary>
		public double Exposure
		{
			get => _exposure;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Exposure {value}.");
				}
				// GigE writes ExposureTimeAbs and USB writes ExposureTime; any other device type
				// ignores the value.
				if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
				{
					TrySetFloatValue(ref _exposure, global::Basler.Pylon.PLCamera.ExposureTimeAbs, value);
				}
				else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
				{
					TrySetFloatValue(ref _exposure, global::Basler.Pylon.PLCamera.ExposureTime, value);
				}
			}
		}

		/// <summary>
		/// 设置增益
		/// </summary>
		public double Gain
		{
			get => _gain;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Gain {value}.");
				}
				// Gain is written only after GainSelector is set to All. If the camera lacks the
				// selector or refuses All, the setter returns without writing gain.
				var gainSelector = _device?.Parameters[global::Basler.Pylon.PLCamera.GainSelector];
				if (gainSelector == null)
				{
					return;
				}
				if (!gainSelector.CanSetValue(global::Basler.Pylon.PLCamera.GainSelector.All))
				{
					return;
				}
				gainSelector.SetValue(global::Basler.Pylon.PLCamera.GainSelector.All);
				if (Info.DeviceType == global::Basler.Pylon.DeviceType.GigE)
				{
					// GainRaw is an integer, so the request is truncated: 3.7 becomes 3. The cache
					// then holds the camera's read-back after a successful write, the old value
					// after a failed write, or 0 if only the read-back fails.
					var v1 = (int)_gain;
					TrySetIntValue(ref v1, global::Basler.Pylon.PLCamera.GainRaw, (int)value);
					_gain = v1;
				}
				else if (Info.DeviceType == global::Basler.Pylon.DeviceType.Usb)
				{
					TrySetFloatValue(ref _gain, global::Basler.Pylon.PLCamera.Gain, value);
				}
			}
		}

		/// <summary>
		/// 设置伽马系数
		/// </summary>
		public double Gamma
		{
			get => _gamma;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Gamma {value}.");
				}
				// Gamma also goes through GainSelector All first and is skipped entirely when that
				// selector is unavailable.
				var gainSelector = _device?.Parameters[global::Basler.Pylon.PLCamera.GainSelector];
				if (gainSelector == null)
				{
					return;
				}
				if (!gainSelector.CanSetValue(global::Basler.Pylon.PLCamera.GainSelector.All))
				{
					return;
				}
				gainSelector.SetValue(global::Basler.Pylon.PLCamera.GainSelector.All);
				TrySetFloatValue(ref _gamma, global::Basler.Pylon.PLCamera.Gamma, value);
			}
		}

		/// <summary>
		/// 设置目标亮度
		/// </summary>
		public double AutoTargetValue
		{
			get => _autoTargetValue;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoTargetValue {value}.");
				}
				// The request is truncated to int and written as an integer. On success the cache
				// takes the camera's read-back.
				var v32 = (int)_autoTargetValue;
				TrySetIntValue(ref v32, global::Basler.Pylon.PLCamera.AutoTargetValue, (int)value);
				_autoTargetValue = v32;
			}
		}

		/// <summary>
		/// 设置包含白平衡
		/// </summary>
		public bool AutoAOIUsageWhiteBalance
		{
			get => _isWhiteBalance;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoAOIUsageWhiteBalance {value}.");
				}
				// USB uses AutoFunctionAOIUseWhiteBalance and other types
				// AutoFunctionAOIUsageWhiteBalance.
				TrySetBoolValue(ref _isWhiteBalance, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.AutoFunctionAOIUseWhiteBalance : global::Basler.Pylon.PLCamera.AutoFunctionAOIUsageWhiteBalance, value);
			}
		}

		/// <summary>
		/// 设置线阵反射抗干扰
		/// </summary>
		public double LineDebouncerTime
		{
			get => _lineDebouncerTime;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set LineDebouncerTime {value}.");
				}
				// This acts on whichever line the camera's LineSelector currently selects. After
				// Open that is the last line LoadIOInfos managed to select, unless LineSelector
				// was set since.
				TrySetFloatValue(ref _lineDebouncerTime, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.LineDebouncerTime : global::Basler.Pylon.PLCamera.LineDebouncerTimeAbs, value);
			}
		}

		/// <summary>
		/// 区域采集水平偏移
		/// </summary>
		public int X
		{
			get => _x;
			set
			{
				// After OffsetX is written, both the offset and Width are re-read, which refreshes
				// the cached values and the Features ranges of the pair.
				TrySetIntValue(ref _x, global::Basler.Pylon.PLCamera.OffsetX, value);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.OffsetX, Features.CropX, out _x);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.Width, Features.CropWidth, out _width);
			}
		}

		/// <summary>
		/// 区域采集垂直偏移
		/// </summary>
		public int Y
		{
			get => _y;
			set
			{
				// Same pattern as X for the vertical pair: OffsetY is written, then OffsetY and
				// Height are re-read.
				TrySetIntValue(ref _y, global::Basler.Pylon.PLCamera.OffsetY, value);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.OffsetY, Features.CropY, out _y);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.Height, Features.CropHeight, out _height);
			}
		}

		/// <summary>
		/// 区域采集宽度
		/// </summary>
		public int Width
		{
			get => _width;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Width {value}.");
				}
				// The write goes through the clamping integer setter, and then OffsetX and Width
				// are re-read. The cache therefore holds the camera's accepted values even when
				// the setter reported false.
				TrySetIntValue(ref _width, global::Basler.Pylon.PLCamera.Width, value);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.OffsetX, Features.CropX, out _x);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.Width, Features.CropWidth, out _width);
			}
		}

		/// <summary>
		/// 区域采集高度
		/// </summary>
		public int Height
		{
			get => _height;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set Height {value}.");
				}
				// Same pattern as Width for the vertical pair, re-reading OffsetY and Height.
				TrySetIntValue(ref _height, global::Basler.Pylon.PLCamera.Height, value);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.OffsetY, Features.CropY, out _y);
				LoadIntFeature(_device, global::Basler.Pylon.PLCamera.Height, Features.CropHeight, out _height);
			}
		}

		/// <summary>
		/// 自动曝光区域水平偏移
		/// </summary>
		public int AutoAOIOffsetX
		{
			get => _autoAOIOffsetX;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoAOIOffsetX {value}.");
				}
				//acA720 usb
				if (Info.DeviceType != global::Basler.Pylon.DeviceType.Usb)
				{
					// Only non-USB cameras take this path. The AOI1 auto-function area is selected
					// before the write, and the offset and width are re-read afterwards.
					if (TrySetEnumValue(global::Basler.Pylon.PLCamera.AutoFunctionAOISelector, global::Basler.Pylon.PLCamera.AutoFunctionAOISelector.AOI1))
					{
						TrySetIntValue(ref _autoAOIOffsetX, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetX, value);
						LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetX, Features.AutoAOIOffsetX, out _autoAOIOffsetX);
						LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIWidth, Features.AutoAOIWidth, out _autoAOIWidth);
					}
				}
			}
		}

		/// <summary>
		/// 自动曝光区域垂直偏移
		/// </summary>
		public int AutoAOIOffsetY
		{
			get => _autoAOIOffsetY;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoAOIOffsetY {value}.");
				}
				// Unlike the horizontal offset, this runs for every device type. It also selects
				// AOI1 first and re-reads the offset and height.
				if (TrySetEnumValue(global::Basler.Pylon.PLCamera.AutoFunctionAOISelector, global::Basler.Pylon.PLCamera.AutoFunctionAOISelector.AOI1))
				{
					TrySetIntValue(ref _autoAOIOffsetY, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetY, value);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetY, Features.AutoAOIOffsetY, out _autoAOIOffsetY);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIHeight, Features.AutoAOIHeight, out _autoAOIHeight);
				}
			}
		}

		/// <summary>
		/// 自动曝光区域宽度
		/// </summary>
		public int AutoAOIWidth
		{
			get => _autoAOIWidth;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoAOIWidth {value}.");
				}
				// AOI1 is selected first. If that selection fails, nothing is written and the
				// cached width stays as it was.
				if (TrySetEnumValue(global::Basler.Pylon.PLCamera.AutoFunctionAOISelector, global::Basler.Pylon.PLCamera.AutoFunctionAOISelector.AOI1))
				{
					TrySetIntValue(ref _autoAOIWidth, global::Basler.Pylon.PLCamera.AutoFunctionAOIWidth, value);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetX, Features.AutoAOIOffsetX, out _autoAOIOffsetX);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIWidth, Features.AutoAOIWidth, out _autoAOIWidth);
				}
			}
		}

		/// <summary>
		/// 自动曝光区域高度
		/// </summary>
		public int AutoAOIHeight
		{
			get => _autoAOIHeight;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoAOIHeight {value}.");
				}

				//acA720 U3相机与网口相机的writeable不一样。
				if (TrySetEnumValue(global::Basler.Pylon.PLCamera.AutoFunctionAOISelector, global::Basler.Pylon.PLCamera.AutoFunctionAOISelector.AOI1))
				{
					TrySetIntValue(ref _autoAOIHeight, global::Basler.Pylon.PLCamera.AutoFunctionAOIHeight, value);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIOffsetY, Features.AutoAOIOffsetY, out _autoAOIOffsetY);
					LoadIntFeature(_device, global::Basler.Pylon.PLCamera.AutoFunctionAOIHeight, Features.AutoAOIHeight, out _autoAOIHeight);
				}
			}
		}

		/// <summary>
		/// 设置曝光模式
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraExposureAutoEnum AutoExposureType
		{
			get => _exposureAuto;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set AutoExposureType {value}.");
				}
				// Round-trips through the CameraHelper string converters; a mode the camera
				// refuses leaves the cached enum unchanged.
				TrySetEnumValue(ref _exposureAuto, global::Basler.Pylon.PLCamera.ExposureAuto, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertExposureAutoToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertExposureAutoFromString);
			}
		}

		/// <summary>
		/// 设置触发源
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraTriggerSourceEnum TriggerSource
		{
			get => _triggerSource;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set TriggerSource {value}.");
				}
				// Like the other enum-backed trigger settings, the cache changes only when the
				// camera accepts the converted string.
				TrySetEnumValue(ref _triggerSource, global::Basler.Pylon.PLCamera.TriggerSource, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSourceToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSourceFromString);
			}
		}

		/// <summary>
		/// 设置触发边沿
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraTriggerActivationEnum TriggerActivation
		{
			get => _triggerActivation;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set TriggerActivation {value}.");
				}
				TrySetEnumValue(ref _triggerActivation, global::Basler.Pylon.PLCamera.TriggerActivation, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerActivationToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerActivationFromString);
			}
		}

		/// <summary>
		/// 设置触发类型
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraTiggerSelectorEnum TriggerSelector
		{
			get => _triggerSelector;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set TriggerSelector {value}.");
				}
				TrySetEnumValue(ref _triggerSelector, global::Basler.Pylon.PLCamera.TriggerSelector, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSelectorToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerSelectorFromString);
			}
		}

		/// <summary>
		/// 设置触发模式
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum TriggerMode
		{
			get => _triggerMode;
			set
			{
				if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
				{
					DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.ALG, "Basler", $"Set TriggerMode {value}.");
				}
				// Writes TriggerMode, then always stops the stream grabber. What follows depends
				// on the resulting cached mode, which is the old one if the write failed. On
				// switches to Continuous and restarts the grabber with pylon's own grab loop, so
				// frames arrive through ImageGrabbed. Off switches to SingleFrame and leaves the
				// grabber stopped.
				TrySetEnumValue(ref _triggerMode, global::Basler.Pylon.PLCamera.TriggerMode, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerModeToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertTriggerModeFromString);
				UnregisterImageCallback();
				_device?.StreamGrabber.Stop();
				if (_triggerMode == DALMELIO.Models.Base.Specific.Device.CameraTriggerModeEnum.On)
				{
					AcquisitionMode = DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum.Continuous;
					RegisterImageCallback();
					_device?.StreamGrabber.Start(global::Basler.Pylon.GrabStrategy.OneByOne, global::Basler.Pylon.GrabLoop.ProvidedByStreamGrabber);
				}
				else
				{
					AcquisitionMode = DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum.SingleFrame;
				}
			}
		}

		/// <summary>
		/// 硬触发拍摄张数
		/// </summary>
		public int HardImageNum { get; set; }

		/// <summary>
		/// 硬触发Delay
		/// </summary>
		public double TriggerDelay
		{
			get => _triggerDelay;
			// USB writes TriggerDelay and other types TriggerDelayAbs, both with the float
			// setter's clamping.
			set => TrySetFloatValue(ref _triggerDelay, Info.DeviceType == global::Basler.Pylon.DeviceType.Usb ? global::Basler.Pylon.PLCamera.TriggerDelay : global::Basler.Pylon.PLCamera.TriggerDelayAbs, value);
		}

		/// <summary>
		/// 闪频拍摄
		/// </summary>
		public bool IsStroboscopicPhoto { get; set; }

		/// <summary>
		/// 闪频输出复用的Output IO口
		/// </summary>
		public string StroboscopicOutput { get; set; }

		/// <summary>
		/// 帧率
		/// </summary>
		public double AcquisitionFrequency
		{
			get => _acquisitionFrequency;
			set
			{
				// USB cameras ignore the value and keep the cached rate; other types write
				// AcquisitionLineRateAbs.
				if (Info.DeviceType != global::Basler.Pylon.DeviceType.Usb)
				{
					TrySetFloatValue(ref _acquisitionFrequency, global::Basler.Pylon.PLCamera.AcquisitionLineRateAbs, value);
				}
			}
		}

		/// <summary>
		/// 图像采集模式
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraAcquisitionModeEnum AcquisitionMode
		{
			get => _acquisitionMode;
			// StartGrabbing and the TriggerMode setter also write this, so the cached mode follows
			// whichever call ran last.
			set => TrySetEnumValue(ref _acquisitionMode, global::Basler.Pylon.PLCamera.AcquisitionMode, value, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertAcquisitionModeToString, DALMELIO.Services.Zalnovio.Device.Camera.CameraHelper.ConvertAcquisitionModeFromString);
		}

		/// <summary>
		/// 类型
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraScanTypeEnum ScanType => _scanType;

		/// <summary>
		/// 是否已打开
		/// </summary>
		public bool IsOpen => !_isLostConnect && _device?.IsOpen is true;

		/// <summary>
		/// 是否已连接
		/// </summary>
		public bool IsConnected => !_isLostConnect && _device?.IsConnected is true;

		/// <summary>
		/// 是否在连续采集中
		/// </summary>
		public bool IsGrabbing { get; private set; }
		/// <summary>
		/// 当前相机的各项数值范围
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraFeatures Features { get; }

		/// <summary>
		/// 相机info
		/// </summary>
		internal BaslerCameraInfo Info { get; set; }

		/// <summary>
		/// IO口
		/// </summary>
		public string LineSelector
		{
			get => _lineSelector;
			// Changing the selected line changes which line LineMode, LineSource and
			// LineDebouncerTime act on. The cached LineMode and LineSource strings are not re-read
			// here.
			set => TrySetEnumValue(ref _lineSelector, global::Basler.Pylon.PLCamera.LineSelector, value);
		}

		/// <summary>
		/// IO模式
		/// </summary>
		public string LineMode
		{
			get => _lineMode;
			set => TrySetEnumValue(ref _lineMode, global::Basler.Pylon.PLCamera.LineMode, value);
		}

		/// <summary>
		/// IO源
		/// </summary>
		public string LineSource
		{
			get => _lineSource;
			set => TrySetEnumValue(ref _lineSource, global::Basler.Pylon.PLCamera.LineSource, value);
		}

		/// <summary>
		/// 相机的所有IO
		/// </summary>
		public System.Collections.Generic.IReadOnlyDictionary<string, DALMELIO.Models.Base.Specific.Device.CameraIOInfo> IOInfos => _ioInfos;

		/// <summary>
		/// Exposes the same Info object through the interface type; it is null if UpdateCameraInfo
		/// received a non-Basler info.
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.IVPCameraInfo CameraInfo => Info;

		public DALMELIO.Models.Base.Specific.Device.IVpCameraSoftTriggerManager SoftTriggerManager => _softTriggerManager;

		/// <summary>
		/// ConvertToBitmap reads this on every frame, so a change applies to the next converted
		/// image. ConvertToBitmap may itself reset it to None.
		/// </summary>
		public DALMELIO.Models.Base.Specific.Device.CameraTransformEnum Transform
		{
			get => _transform;
			set => _transform = value;
		}

		/// <summary>
		/// Virtual, so subclasses can react to a lost connection before or instead of raising the
		/// event.
		/// </summary>
		protected virtual void OnConnectionLost()
		{
			ConnectionLost?.Invoke(this, System.EventArgs.Empty);
		}
		#endregion Info

		#region MemoryPool

		/// <summary>
		/// 向内存池申请Bimtap
		/// </summary>
		/// <param name="weight"></param>
		/// <param name="height"></param>
		/// <param name="pf"></param>
		/// <returns></returns>
		private System.Drawing.Bitmap GetBitmap(int weight, int height, System.Drawing.Imaging.PixelFormat pf)
		{
			System.Drawing.Bitmap bitmap;
			// With the pool enabled, the bitmap comes from BitmapPool.Rent through its Control
			// object; otherwise a new Bitmap is allocated for every frame. In both cases
			// ConvertToBitmap locks and fills the whole bitmap.
			if (_useMemoryPool)
			{
				DALMELIO.Core.PixelFormat wfcPixelFormat = DALMELIO.Core.PixelFormat.Format8bppIndexed;
				// Only the three formats that ConvertToBitmap requests are mapped; any other value
				// would keep the 8bpp indexed default.
				switch (pf)
				{
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						wfcPixelFormat = DALMELIO.Core.PixelFormat.Format8bppIndexed;
						break;
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
						wfcPixelFormat = DALMELIO.Core.PixelFormat.Format24bppRgb;
						break;
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
						wfcPixelFormat = DALMELIO.Core.PixelFormat.Format32bppArgb;
						break;
				}
				// The as-cast yields null when the rented object's Control is not a Bitmap.
				bitmap = DALMELIO.Models.Base.BitmapPool.Rent(weight, height, wfcPixelFormat).Control as System.Drawing.Bitmap;
			}
			else
			{
				bitmap = new System.Drawing.Bitmap(weight, height, pf);
			}
			return bitmap;
		}

		#endregion MemoryPool
	}
}
