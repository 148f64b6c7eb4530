/*
 * Wraps a camera device object behind a parameter interface keyed by DeviceParameterEnum and keeps
 * cached copies of the device's values in fields. Opening goes from Open(sn) through the SN-keyed
 * camera list to Open(cameraInfo) and then OnOpen. OnOpen creates or reuses the device, subscribes
 * to its events, reads every value into the cache and then syncs it with the persisted
 * CameraSetting. Getters return cached fields. Setters write to the device and then read the value
 * back into the cache. Hardware-trigger images arrive through events and are stored in
 * HardTriggerImageManager, while software mode grabs single images on request with a minimum
 * spacing between them. A lost connection starts one background thread that retries by destroying
 * the device and re-initialising CameraBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Device.Camera;

/// <summary>
/// Subclasses supply camera enumeration, device creation and, by overriding HasDriver, permission
/// to enumerate at all. Every cached field below is meaningful only after LoadParamFromCamera has
/// run on an open device.
/// </summary>
public abstract class CameraVistorBase : DeviceVistorBase, ICameraVisitor, IDeviceVisitor, IDeviceDataMessageCallback
{
	/// <summary>
	/// SN passed to Open(string). It is stored before the lookup, so it keeps a value even when the
	/// camera is not found. The reconnect thread searches for a camera by this SN.
	/// </summary>
	protected string _currentSn;

	protected string _currentPixelFormat;

	/// <summary>
	/// This field and the value fields that follow hold the last value LoadParamFromCamera read or
	/// a setter read back from the device. They are not the requested values.
	/// </summary>
	protected double _gain;

	protected double _exposure;

	protected double _targetBrightness;

	protected double _gamma;

	protected int _cropX;

	protected int _cropY;

	protected int _cropWidth;

	protected int _cropHeight;

	/// <summary>
	/// Unlike the crop rectangle, the transform is never read from the device. It changes only
	/// through SetTransform.
	/// </summary>
	protected CameraTransformEnum _cropTransform;

	protected double _triggerDelay;

	protected int _autoAOIWidth;

	protected int _autoAOIHeight;

	protected int _autoAOIOffsetX;

	protected int _autoAOIOffsetY;

	protected bool _isWhiteBalance;

	protected double _lineDebouncerTime;

	protected double _acquisitionFrequency;

	protected bool _isLineCamera;

	protected CameraExposureAutoEnum _autoExposure;

	protected CameraTriggerActivationEnum _triggerActivation;

	protected CameraTriggerSourceEnum _triggerSource;

	/// <summary>
	/// The three trigger flags are recomputed from the device's TriggerSelector and TriggerMode.
	/// Because the device has a single selector, at most one of them is true after a recompute.
	/// </summary>
	protected bool _isFrameStart;

	protected bool _isAcquisitionStart;

	protected bool _isLineStart;

	protected bool _isStroboscopicPhoto;

	protected string _stroboscopicOutput;

	protected IVPCameraInfo _cameraInfo;

	/// <summary>
	/// Filled with the exception message on failures. Open(sn) also sets it when the SN is unknown.
	/// GetParamValue returns it for LastErrorMessgae.
	/// </summary>
	protected string _lastErrorMessage;

	protected bool _isUserEnableCrop;

	/// <summary>
	/// Guards against a second reconnect thread. It is cleared when the thread finishes or by
	/// ResetLostConnet.
	/// </summary>
	private bool _isCameraReConnecting;

	/// <summary>
	/// Number of images in one hardware-trigger sequence. OnDevice_ImageArrived treats index
	/// _hardTriggerNum - 1 as the last image of a sequence.
	/// </summary>
	protected int _hardTriggerNum = 10;

	protected readonly object _snapLock = new object();

	protected ManualResetEvent _snapImageWaitEvent = new ManualResetEvent(initialState: false);

	/// <summary>
	/// The reconnect thread copies this count and the interval below when it starts, so changing
	/// them during a run affects only the next run.
	/// </summary>
	protected int _reConnectTimes = 5;

	protected int _reConnectInterval = 5000;

	/// <summary>
	/// Time the previous single grab completed. Its default DateTime value makes the first elapsed
	/// time very large, so the first grab never waits.
	/// </summary>
	protected DateTime _lastGrapperTime;

	/// <summary>
	/// Minimum spacing, in milliseconds, between single grabs when not streaming. Zero or a
	/// negative value turns the wait off.
	/// </summary>
	protected int _grabberInterval = 250;

	/// <summary>
	/// Set when the connection is lost. It is cleared only by a successful reconnect or by
	/// ResetLostConnet.
	/// </summary>
	protected volatile bool _isLostConnect;

	/// <summary>
	/// Serialises StartGrabbing, StopGrabbing and GrabImage, so a grab cannot overlap a start or
	/// stop of streaming.
	/// </summary>
	private readonly object _snaplock = new object();

	protected IVPCameraDevice _device;

	/// <summary>
	/// Keyed by SN. When two enumerated cameras report the same SN, the later one replaces the
	/// earlier.
	/// </summary>
	protected Dictionary<string, IVPCameraInfo> _cameraInfos = new Dictionary<string, IVPCameraInfo>();

	public CameraBase CameraBase { get; }

	/// <summary>
	/// Yields null when CameraBase.Setting is not a CameraSettingBase. Setters that write to it
	/// then fail inside OnSetParamValue's catch.
	/// </summary>
	protected CameraSettingBase CameraSetting => CameraBase.Setting as CameraSettingBase;

	public CameraFeatures CameraFeatures { get; }

	/// <summary>
	/// Reports false while no device exists, so it is safe to call before Open or after OnDestroy.
	/// </summary>
	public virtual bool IsOpen => _device?.IsOpen ?? false;

	public bool IsGrabbing { get; protected set; }

	public virtual bool IsConnected => _device?.IsConnected ?? false;

	public bool IsReconnecting => _isCameraReConnecting;

	public HardTriggerImageManager HardTriggerImageManager { get; }

	/// <summary>
	/// True when any of the three trigger kinds is active. GrabImage and StartGrabbing refuse to
	/// run while it is true.
	/// </summary>
	public bool IsHardTrigger => _isFrameStart || _isAcquisitionStart || _isLineStart;

	public string Name => CameraBase.DisplayName;

	/// <summary>
	/// Subclasses override this to return false and skip the wait between single grabs in
	/// GrabImage.
	/// </summary>
	protected virtual bool SupportMinGrabberInterval => true;

	protected abstract IEnumerable<IVPCameraInfo> GetCameraInfos();

	protected abstract IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo);

	/// <summary>
	/// UpdateCameraInfos calls the virtual HasDriver from this base constructor. An override
	/// therefore runs before the subclass constructor body and cannot rely on fields that body
	/// sets.
	/// </summary>
	public CameraVistorBase(CameraBase cameraBase)
	{
		CameraBase = cameraBase;
		CameraFeatures = new CameraFeatures();
		HardTriggerImageManager = new HardTriggerImageManager();
		UpdateCameraInfos();
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, "CameraBase", "Create camera Vistor");
		}
	}

	/// <summary>
	/// Ranges exist only for Gain, Exposure and Gamma and come from CameraFeatures, not from a
	/// device call. Any other name returns ParamDontExist with a null range.
	/// </summary>
	protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
	{
		ParamResultEnum result = ParamResultEnum.Success;
		parameterRange = null;
		switch (paramName)
		{
		case DeviceParameterEnum.Gain:
			parameterRange = new ParameterRange
			{
				Min = CameraFeatures.Gain.MinValue,
				Max = CameraFeatures.Gain.MaxValue
			};
			break;
		case DeviceParameterEnum.Exposure:
			parameterRange = new ParameterRange
			{
				Min = CameraFeatures.Exposure.MinValue,
				Max = CameraFeatures.Exposure.MaxValue
			};
			break;
		case DeviceParameterEnum.Gamma:
			parameterRange = new ParameterRange
			{
				Min = CameraFeatures.Gamma.MinValue,
				Max = CameraFeatures.Gamma.MaxValue
			};
			break;
		default:
			result = ParamResultEnum.ParamDontExist;
			break;
		}
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, "CameraBase", $"Get {paramName} range, r={result}");
		}
		return result;
	}

	/// <summary>
	/// Every name except SnapData answers from the cache without touching the device. Unknown names
	/// return ParamDontExist with a null value.
	/// </summary>
	protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
	{
		ParamResultEnum paramResultEnum = ParamResultEnum.Success;
		paramValue = null;
		switch (paramName)
		{
		case DeviceParameterEnum.CurrentSN:
			paramValue = _currentSn;
			break;
		case DeviceParameterEnum.AllCameraInfo:
			// Copies the values into a new array, so callers receive a snapshot that later
			// refreshes of the list do not change.
			paramValue = _cameraInfos.Values.ToArray();
			break;
		case DeviceParameterEnum.CurrentFormat:
			paramValue = _currentPixelFormat;
			break;
		case DeviceParameterEnum.PixelFormats:
			paramValue = CameraFeatures.PixelFormat.Values.ToArray();
			break;
		case DeviceParameterEnum.Exposure:
			paramValue = _exposure;
			break;
		case DeviceParameterEnum.Gain:
			paramValue = _gain;
			break;
		case DeviceParameterEnum.Gamma:
			paramValue = _gamma;
			break;
		case DeviceParameterEnum.TargetBrightness:
			paramValue = _targetBrightness;
			break;
		case DeviceParameterEnum.WhiteBalance:
			paramValue = _isWhiteBalance;
			break;
		case DeviceParameterEnum.LineDebouncerTime:
			paramValue = _lineDebouncerTime;
			break;
		case DeviceParameterEnum.UserEnableCrop:
			paramValue = _isUserEnableCrop;
			break;
		case DeviceParameterEnum.CropX:
			paramValue = _cropX;
			break;
		case DeviceParameterEnum.CropY:
			paramValue = _cropY;
			break;
		case DeviceParameterEnum.CropWidth:
			paramValue = _cropWidth;
			break;
		case DeviceParameterEnum.CropHeight:
			paramValue = _cropHeight;
			break;
		case DeviceParameterEnum.Transform:
			paramValue = _cropTransform;
			break;
		case DeviceParameterEnum.AutoExposureType:
			paramValue = _autoExposure;
			break;
		case DeviceParameterEnum.AutoAOIHeight:
			paramValue = _autoAOIHeight;
			break;
		case DeviceParameterEnum.AutoAOIWidth:
			paramValue = _autoAOIWidth;
			break;
		case DeviceParameterEnum.AutoAOIOffsetX:
			paramValue = _autoAOIOffsetX;
			break;
		case DeviceParameterEnum.AutoAOIOffsetY:
			paramValue = _autoAOIOffsetY;
			break;
		case DeviceParameterEnum.UseFrameStart:
			paramValue = _isFrameStart;
			break;
		case DeviceParameterEnum.HardImageNum:
			paramValue = _hardTriggerNum;
			break;
		case DeviceParameterEnum.HardTriggerDelay:
			paramValue = _triggerDelay;
			break;
		case DeviceParameterEnum.HardTriggerActivation:
			paramValue = _triggerActivation;
			break;
		case DeviceParameterEnum.HardTriggerSource:
			paramValue = _triggerSource;
			break;
		case DeviceParameterEnum.IsAcquisitionStart:
			paramValue = _isAcquisitionStart;
			break;
		case DeviceParameterEnum.AcquisitionFrequency:
			paramValue = _acquisitionFrequency;
			break;
		case DeviceParameterEnum.IsLineStart:
			paramValue = _isLineStart;
			break;
		case DeviceParameterEnum.IsStroboscopicPhoto:
			paramValue = _isStroboscopicPhoto;
			break;
		case DeviceParameterEnum.ReConnecTimes:
			paramValue = _reConnectTimes;
			break;
		case DeviceParameterEnum.ReConnectInterval:
			paramValue = _reConnectInterval;
			break;
		case DeviceParameterEnum.GrabberInterval:
			paramValue = _grabberInterval;
			break;
		case DeviceParameterEnum.StroboscopicOutputLine:
			paramValue = _stroboscopicOutput;
			break;
		// param is either an int[] holding {index, subIndex} or a single value convertible to int,
		// in which case subIndex is -1. For example, a param of 3 requests GetImage(3, -1), and
		// new int[] {3, 1} requests GetImage(3, 1).
		case DeviceParameterEnum.SnapData:
			if (IsConnected)
			{
				if (IsHardTrigger)
				{
					// With a software trigger source, the trigger fires first and the stored image
					// is read afterwards.
					if (_triggerSource == CameraTriggerSourceEnum.Software)
					{
						ExecuteSoftwareTrigger();
					}
					int index;
					int subIndex;
					if (param is int[] indexes)
					{
						index = indexes[0];
						subIndex = indexes[1];
					}
					else
					{
						index = Convert.ToInt32(param);
						subIndex = -1;
					}
					paramValue = HardTriggerImageManager.GetImage(index, subIndex);
				}
				else
				{
					// Returns an image object carrying the error text, rather than null, alongside
					// the CannotSnap result.
					paramValue = new ImageDataImpl("Cannot Grap Image Since is not Hard Trigger");
					paramResultEnum = ParamResultEnum.CannotSnap;
				}
			}
			else
			{
				paramResultEnum = ParamResultEnum.NotConnected;
			}
			break;
		case DeviceParameterEnum.LastErrorMessgae:
			paramValue = _lastErrorMessage;
			break;
		default:
			paramResultEnum = ParamResultEnum.ParamDontExist;
			break;
		}
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, "CameraBase", $"Get parameter {paramName}, r={paramResultEnum}");
		}
		return paramResultEnum;
	}

	/// <summary>
	/// Most device parameters follow the same steps: require a connection, require the feature to
	/// be supported, cast the boxed value, write it to the device and read it back into the cache.
	/// A wrong boxed type makes the cast throw, and the catch below turns that into an Exception
	/// result.
	/// </summary>
	protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
	{
		ParamResultEnum paramResultEnum = ParamResultEnum.Success;
		try
		{
			switch (paramName)
			{
			// These four values are local to this object, so they are accepted without a
			// connection or any range check.
			case DeviceParameterEnum.ReConnecTimes:
				_reConnectTimes = (int)paramValue;
				break;
			case DeviceParameterEnum.ReConnectInterval:
				_reConnectInterval = (int)paramValue;
				break;
			case DeviceParameterEnum.UserEnableCrop:
				_isUserEnableCrop = (bool)paramValue;
				break;
			case DeviceParameterEnum.GrabberInterval:
				_grabberInterval = (int)paramValue;
				break;
			// Each trigger kind goes through SetTriggerSelector, which may stop grabbing and
			// recomputes all three trigger flags.
			case DeviceParameterEnum.UseFrameStart:
				if (IsConnected)
				{
					if (!CameraFeatures.HardTrigger.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
					}
					else
					{
						SetTriggerSelector(CameraTiggerSelectorEnum.FrameStart, (bool)paramValue);
					}
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.IsAcquisitionStart:
				if (IsConnected)
				{
					if (!CameraFeatures.AcquisitionStart.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
					}
					else
					{
						SetTriggerSelector(CameraTiggerSelectorEnum.AcquisitionStart, (bool)paramValue);
					}
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.IsLineStart:
				if (IsConnected)
				{
					if (!CameraFeatures.LineStart.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
					}
					else
					{
						SetTriggerSelector(CameraTiggerSelectorEnum.LineStart, (bool)paramValue);
					}
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.PixelFormats:
			case DeviceParameterEnum.AllCameraInfo:
			case DeviceParameterEnum.CurrentSN:
				paramResultEnum = ParamResultEnum.ParamReadOnly;
				break;
			case DeviceParameterEnum.CurrentFormat:
				// Unlike the other device writes, a pixel format change is also accepted when the
				// device is open but not reported as connected.
				if (IsConnected || IsOpen)
				{
					if (!CameraFeatures.PixelFormat.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					string format = (string)paramValue;
					if (string.IsNullOrEmpty(format))
					{
						paramResultEnum = ParamResultEnum.ParamIncorrect;
						break;
					}
					_device.Format = format;
					_currentPixelFormat = _device.Format;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.Exposure:
				if (IsConnected)
				{
					if (!CameraFeatures.Exposure.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double exposure = (double)paramValue;
					// The requested value is stored in CameraSetting, while the cache receives
					// what the device reports after the write. Gain and Gamma follow the same
					// rule, and the remaining device parameters do not touch CameraSetting.
					_device.Exposure = exposure;
					CameraSetting.Exposure = exposure;
					_exposure = _device.Exposure;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.Gain:
				if (IsConnected)
				{
					if (!CameraFeatures.Gain.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double gain = (double)paramValue;
					_device.Gain = gain;
					CameraSetting.Gain = gain;
					_gain = _device.Gain;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.Gamma:
				if (IsConnected)
				{
					if (!CameraFeatures.Gamma.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double gamma = (double)paramValue;
					_device.Gamma = gamma;
					CameraSetting.Gamma = gamma;
					_gamma = _device.Gamma;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.TargetBrightness:
				if (IsConnected)
				{
					if (!CameraFeatures.AutoTargetValue.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double targetBrightness = (double)paramValue;
					_device.AutoTargetValue = targetBrightness;
					_targetBrightness = _device.AutoTargetValue;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.WhiteBalance:
				if (IsConnected)
				{
					if (!CameraFeatures.AutoAOIUsageWhiteBalance.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					bool isWhiteBalance = (bool)paramValue;
					_device.AutoAOIUsageWhiteBalance = isWhiteBalance;
					_isWhiteBalance = _device.AutoAOIUsageWhiteBalance;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.LineDebouncerTime:
				if (IsConnected)
				{
					if (!CameraFeatures.LineDebouncerTime.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double lineDebouncerTime = (double)paramValue;
					_device.LineDebouncerTime = lineDebouncerTime;
					_lineDebouncerTime = _device.LineDebouncerTime;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.CropX:
			case DeviceParameterEnum.CropY:
			case DeviceParameterEnum.CropWidth:
			case DeviceParameterEnum.CropHeight:
				// The crop rectangle cannot change while streaming. A disconnected camera reports
				// NotOpen here rather than NotConnected.
				if (IsConnected)
				{
					if (IsGrabbing)
					{
						paramResultEnum = ParamResultEnum.ParamUnableChange;
					}
					else
					{
						SetCropValue(paramName, (int)paramValue);
					}
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotOpen;
				}
				break;
			case DeviceParameterEnum.Transform:
				// There is no connection check because SetTransform stores the value even without
				// a device.
				if (IsGrabbing)
				{
					paramResultEnum = ParamResultEnum.ParamUnableChange;
				}
				else
				{
					SetTransform(paramName, (CameraTransformEnum)paramValue);
				}
				break;
			case DeviceParameterEnum.AutoAOIWidth:
			case DeviceParameterEnum.AutoAOIHeight:
			case DeviceParameterEnum.AutoAOIOffsetX:
			case DeviceParameterEnum.AutoAOIOffsetY:
				// Unlike crop, AOI values are accepted while grabbing.
				if (IsConnected)
				{
					SetAOIValue(paramName, (int)paramValue);
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotOpen;
				}
				break;
			case DeviceParameterEnum.AutoExposureType:
			{
				if (IsConnected)
				{
					if (!CameraFeatures.ExposureAuto.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					CameraExposureAutoEnum type = (CameraExposureAutoEnum)paramValue;
					// The device write happens inside a HoldTriggerMode scope requesting Off
					// trigger mode. The readback runs after that scope has ended.
					using (VPCameraDeviceHelper.HoldTriggerMode(_device, CameraTriggerModeEnum.Off))
					{
						_device.AutoExposureType = type;
					}
					_autoExposure = _device.AutoExposureType;
					// After a one-shot auto exposure, the exposure the device computed is read back
					// into the cache.
					if (_autoExposure == CameraExposureAutoEnum.Once)
					{
						_exposure = _device.Exposure;
					}
					break;
				}
				paramResultEnum = ParamResultEnum.NotConnected;
				break;
			}
			case DeviceParameterEnum.HardTriggerSource:
				if (IsConnected)
				{
					if (!CameraFeatures.HardTriggerSource.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					CameraTriggerSourceEnum triggerSource = (CameraTriggerSourceEnum)paramValue;
					_device.TriggerSource = triggerSource;
					_triggerSource = _device.TriggerSource;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			// This is not written to the device. It only sets the sequence length in the cache and
			// in HardTriggerImageManager.
			case DeviceParameterEnum.HardImageNum:
			{
				if (!IsConnected)
				{
					paramResultEnum = ParamResultEnum.NotConnected;
					break;
				}
				CameraRangeFeature hardTriggerNum = CameraFeatures.HardTriggerNum;
				if (!hardTriggerNum.IsSupported)
				{
					paramResultEnum = ParamResultEnum.ParamNotSupported;
					break;
				}
				int triggerNum = (int)paramValue;
				// The requested count is checked against the feature's minimum and maximum through
				// GetCheckValue before it is stored.
				triggerNum = triggerNum.GetCheckValue((int)hardTriggerNum.MinValue, (int)hardTriggerNum.MaxValue);
				_hardTriggerNum = triggerNum;
				HardTriggerImageManager.Set(triggerNum);
				break;
			}
			case DeviceParameterEnum.HardTriggerActivation:
				if (IsConnected)
				{
					if (!CameraFeatures.HardTriggerActivation.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					CameraTriggerActivationEnum triggerActivation = (CameraTriggerActivationEnum)paramValue;
					_device.TriggerActivation = triggerActivation;
					_triggerActivation = _device.TriggerActivation;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.HardTriggerDelay:
				if (IsConnected)
				{
					if (!CameraFeatures.HardTriggerDelay.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double triggerDelay = (double)paramValue;
					_device.TriggerDelay = triggerDelay;
					_triggerDelay = _device.TriggerDelay;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.IsStroboscopicPhoto:
				if (IsConnected)
				{
					if (!CameraFeatures.StroboscopicPhoto.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					bool enableStroboscopic = (bool)paramValue;
					// Enabling uses the device's current LineSelector as the output line. The flag
					// stores the requested state rather than a readback.
					if (enableStroboscopic)
					{
						_device.EnableStroboscopic(_device.LineSelector);
					}
					else
					{
						_device.DisableStroboscopic();
					}
					_isStroboscopicPhoto = enableStroboscopic;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.AcquisitionFrequency:
				if (IsConnected)
				{
					if (!CameraFeatures.AcquisitionFrequency.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					double acquisitionFrequency = (double)paramValue;
					_device.AcquisitionFrequency = acquisitionFrequency;
					_acquisitionFrequency = _device.AcquisitionFrequency;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			case DeviceParameterEnum.StroboscopicOutputLine:
				if (IsConnected)
				{
					if (!CameraFeatures.LineSelector.IsSupported)
					{
						paramResultEnum = ParamResultEnum.ParamNotSupported;
						break;
					}
					string lineSelector = (string)paramValue;
					if (string.IsNullOrEmpty(lineSelector))
					{
						paramResultEnum = ParamResultEnum.ParamIncorrect;
						break;
					}
					_device.LineSelector = lineSelector;
					_stroboscopicOutput = _device.LineSelector;
				}
				else
				{
					paramResultEnum = ParamResultEnum.NotConnected;
				}
				break;
			// Snap and Load fall to their own empty case, so they return Success without doing
			// anything.
			default:
				paramResultEnum = ParamResultEnum.ParamDontExist;
				break;
			case DeviceParameterEnum.Snap:
			case DeviceParameterEnum.Load:
				break;
			}
		}
		catch (Exception ex)
		{
			RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x0070000F", $" ParamName={paramName} Value='{DataHelper.FormatToString(paramValue, ",")}' Error.Ex:{ex}");
			_lastErrorMessage = ex.Message;
			paramResultEnum = ParamResultEnum.Exception;
		}
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, "CameraBase", $"Set parameter {paramName}, r={paramResultEnum}， _lastErrorMessage=" + _lastErrorMessage);
		}
		return paramResultEnum;
	}

	/// <summary>
	/// Failures from OnOpen are logged and swallowed, and the return value is IsOpen at the end.
	/// _cameraInfo is updated only when OnOpen did not throw.
	/// </summary>
	public bool Open(IVPCameraInfo cameraInfo)
	{
		if (cameraInfo == null)
		{
			throw new ArgumentNullException("cameraInfo");
		}
		if (InstanceLogBase.IsInfoEnable)
		{
			RunningLog.WriteInfo(VPModule.HAL, Name, $"Starting Open Camera Info='{cameraInfo}'");
		}
		try
		{
			OnOpen(cameraInfo);
			_cameraInfo = cameraInfo;
		}
		catch (Exception ex)
		{
			_lastErrorMessage = ex.Message;
			RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700010", $" Camera Info='{cameraInfo} Failed.Ex:{ex}'");
		}
		if (InstanceLogBase.IsInfoEnable)
		{
			RunningLog.WriteInfo(VPModule.HAL, Name, $"Camera Info='{cameraInfo}' Opened={IsOpen}");
		}
		return IsOpen;
	}

	/// <summary>
	/// On the first connection the device's values are copied into the persisted setting. After
	/// that, the setting is pushed to the device through CameraBase. The soft trigger manager is
	/// then reset and enabled only when no hardware trigger is active.
	/// </summary>
	protected virtual void SyncCameraSettings()
	{
		if (IsOpen)
		{
			if (CameraSetting.IsFirstConnect)
			{
				UpdateCameraSettingFromDeviceSinceFirstConnect();
			}
			else
			{
				SyncParamToDevice();
			}
			_device?.SoftTriggerManager.Reset(_device);
			if (!IsHardTrigger && !_isLineStart)
			{
				_device?.SoftTriggerManager.Enable();
			}
			else
			{
				_device?.SoftTriggerManager.Disable();
			}
			if (InstanceLogBase.IsDebugEnable)
			{
				RunningLog.WriteDebug(VPModule.HAL, Name, "Sync parameter to camera done");
			}
		}
	}

	protected virtual void SyncParamToDevice()
	{
		CameraBase.SyncParamToDevice();
	}

	/// <summary>
	/// An existing device with a different SN is destroyed first, while a device with the same SN
	/// is reused and reopened only if closed. Creation or open failures destroy the device and
	/// rethrow to Open(cameraInfo).
	/// </summary>
	protected virtual void OnOpen(IVPCameraInfo cameraInfo)
	{
		if (_device != null && _device.CameraInfo.SN != cameraInfo.SN)
		{
			OnDestroy();
		}
		try
		{
			if (_device == null)
			{
				_device = CreateCameraDevice(cameraInfo);
				_device.ImageArrived += OnDevice_ImageArrived;
				_device.ConnectionLost += OnDevice_ConnectionLost;
			}
			if (!_device.IsOpen)
			{
				_device.Open();
			}
		}
		catch (Exception ex)
		{
			OnDestroy();
			throw ex;
		}
		// IsOpen is captured before loading and syncing, so the reported status reflects the open
		// step itself.
		bool isOpen = IsOpen;
		// The parameters must be loaded before the sync, because the first-connect copy in
		// SyncCameraSettings writes these cached fields into the setting.
		LoadParamFromCamera();
		SyncCameraSettings();
		CameraBase.UpdateStatus(isOpen ? DeviceStatus.Opened : DeviceStatus.Closed);
	}

	/// <summary>
	/// Images are handled only in hardware-trigger mode, because software-mode images reach callers
	/// as GrabImage return values. With _hardTriggerNum 10, the image stored at index 9 raises
	/// DataReceived with 9, ImageArrived with 9, and then DataReceived again with 255 to mark a
	/// complete sequence.
	/// </summary>
	protected void OnDevice_ImageArrived(object sender, ImageArrivedEventArgs e)
	{
		if (IsHardTrigger)
		{
			int index = HardTriggerImageManager.Update(e.ImageData);
			if (InstanceLogBase.IsDebugEnable)
			{
				RunningLog.WriteDebug(VPModule.HAL, Name, $"Camera Info='{_cameraInfo.SN}' HardTrigger ImageArrived.HardTriggerNum={_hardTriggerNum},Index={index}");
			}
			RaiseDataReceivedEvent(e.ImageData, index);
			RaiseImageArrived(e.ImageData, index);
			if (index == _hardTriggerNum - 1)
			{
				RaiseDataReceivedEvent(e.ImageData, byte.MaxValue);
			}
		}
	}

	/// <summary>
	/// This handler is subscribed in OnOpen and removed in OnDestroy, so a destroyed device no
	/// longer triggers reconnects.
	/// </summary>
	protected void OnDevice_ConnectionLost(object sender, EventArgs e)
	{
		OnCameraConnectionLost();
	}

	/// <summary>
	/// An unknown SN triggers one refresh of the camera list before giving up. A miss sets a
	/// translated error message and returns false without throwing.
	/// </summary>
	public virtual bool Open(string sn)
	{
		if (string.IsNullOrEmpty(sn))
		{
			throw new ArgumentNullException("sn");
		}
		_currentSn = sn;
		if (!_cameraInfos.ContainsKey(sn))
		{
			UpdateCameraInfos();
		}
		if (_cameraInfos.TryGetValue(sn, out var cameraInfo))
		{
			return Open(cameraInfo);
		}
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, CameraBase.GetType().Name, "Lena Not Find Camera. Sn:" + sn);
			foreach (IVPCameraInfo info in _cameraInfos.Values)
			{
				RunningLog.WriteDebug(VPModule.HAL, CameraBase.GetType().Name, $"Lena Currect Camera is Sn:{info.SN}, Index={info.Index}");
			}
		}
		_lastErrorMessage = TranslateHelper.Translate("Cannot Find Camera") + ". Sn:" + sn;
		return false;
	}

	public virtual void Close()
	{
	}

	/// <summary>
	/// Does nothing unless HasDriver returns true, so with the base implementation the list stays
	/// empty. The list is cleared before refilling, so cameras that disappeared are dropped.
	/// </summary>
	protected void UpdateCameraInfos()
	{
		if (HasDriver())
		{
			_cameraInfos.Clear();
			foreach (IVPCameraInfo cameraInfo in GetCameraInfos())
			{
				_cameraInfos[cameraInfo.SN] = cameraInfo;
			}
			// Joining the dictionary's pairs writes each entry in the form [SN, info].
			string details = string.Join("***", _cameraInfos.ToArray());
			string message = $"GetCameras Num={_cameraInfos.Count},Details='{details}'";
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.HAL, CameraBase.GetType().Name, message);
			}
		}
	}

	protected virtual bool HasDriver()
	{
		return false;
	}

	public void UpdateCameras()
	{
		UpdateCameraInfos();
	}

	/// <summary>
	/// Requires a device created by an earlier Open. Unlike DisConnect, it has no null check.
	/// </summary>
	public virtual void Connect()
	{
		_device.Connect();
	}

	public virtual void DisConnect()
	{
		_device?.DisConnect();
	}

	/// <summary>
	/// Does nothing while already grabbing, closed, disconnected or in hardware-trigger mode. An
	/// exception is logged and leaves IsGrabbing unchanged.
	/// </summary>
	public void StartGrabbing()
	{
		lock (_snaplock)
		{
			if (IsGrabbing || !IsOpen || !IsConnected || IsHardTrigger)
			{
				return;
			}
			if (InstanceLogBase.IsDebugEnable)
			{
				RunningLog.WriteDebug(VPModule.HAL, Name, "Start grabbing.");
			}
			try
			{
				IsGrabbing = OnStartGrabbing();
			}
			catch (Exception ex)
			{
				_lastErrorMessage = ex.Message;
				RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700011", $" Camera[{Name}].Ex:{ex}'");
			}
		}
	}

	public void StopGrabbing()
	{
		lock (_snaplock)
		{
			if (IsGrabbing)
			{
				if (InstanceLogBase.IsDebugEnable)
				{
					RunningLog.WriteDebug(VPModule.HAL, Name, "Stop grabbing.");
				}
				OnStopGrabbing();
				IsGrabbing = false;
			}
		}
	}

	/// <summary>
	/// Failures never throw to the caller. They come back as an image object carrying the error
	/// text.
	/// </summary>
	public IImageData GrabImage(int timeout)
	{
		try
		{
			lock (_snaplock)
			{
				if (!IsOpen || !IsConnected)
				{
					RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700012", "Camera not open or connected");
					return new ImageDataImpl("Camera Not Open Or Connected");
				}
				if (IsHardTrigger)
				{
					RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700012", "Current is hard trigger");
					return new ImageDataImpl("Cannot Grap Image Since is Hard Trigger");
				}
				// The wait applies only to single grabs, not while streaming. With a 250 ms
				// interval and a previous grab 100 ms ago, it sleeps (int)(250 - 100 + 1) = 151
				// ms.
				if (SupportMinGrabberInterval && !IsGrabbing && _grabberInterval > 0)
				{
					DateTime now = DateTime.Now;
					double totalMilliseconds = (now - _lastGrapperTime).TotalMilliseconds;
					if (totalMilliseconds >= 0.0)
					{
						if (totalMilliseconds < _grabberInterval)
						{
							Thread.Sleep((int)(_grabberInterval - totalMilliseconds + 1.0));
						}
					}
					else
					{
						string message = string.Format("[Camera] [{0}] Sytem time has changed。Now='{1:yyyy-MM-dd HH:mm:ss.fff}' LastGrap='{2:yyyy-MM-dd HH:mm:ss.fff}'", CameraBase.DisplayName, now, _lastGrapperTime);
						RunningLog.WriteWarning(VPModule.HAL, Name, message);
					}
				}
				IImageData result = OnGrabImage(timeout);
				// The timestamp is taken after the grab, so the interval is measured from the end
				// of the previous grab.
				_lastGrapperTime = DateTime.Now;
				if (InstanceLogBase.IsDebugEnable)
				{
					RunningLog.WriteDebug(VPModule.HAL, Name, "Grab done.");
				}
				return result;
			}
		}
		catch (Exception ex)
		{
			_lastErrorMessage = ex.Message;
			RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700012", $"Ex:{ex}");
			return new ImageDataImpl("GrabImage Failed. Ex:" + ex.Message);
		}
	}

	protected virtual IImageData OnGrabImage(int timeout)
	{
		return _device.GrabImage(timeout);
	}

	/// <summary>
	/// Clearing IsFirstConnect means every later open pushes the setting to the device instead of
	/// copying device values into it.
	/// </summary>
	protected void UpdateCameraSettingFromDeviceSinceFirstConnect()
	{
		CameraSettingBase cameraSetting = CameraSetting;
		if (cameraSetting.IsFirstConnect)
		{
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.HAL, "CameraBase", "Load parameter from device when first connect");
			}
			UpdateCameraSettingsFromDevice();
			cameraSetting.IsFirstConnect = false;
		}
	}

	/// <summary>
	/// Copies the cache into the setting without reading the device, so a fresh LoadParamFromCamera
	/// or setter readback must come first. IsHardTrigger in the setting reflects only frame-start
	/// triggering.
	/// </summary>
	protected virtual void UpdateCameraSettingsFromDevice()
	{
		CameraSettingBase cameraSetting = CameraSetting;
		cameraSetting.Exposure = _exposure;
		cameraSetting.Gain = _gain;
		cameraSetting.Gamma = _gamma;
		cameraSetting.TargetBrightness = _targetBrightness;
		cameraSetting.IsWhiteBalance = _isWhiteBalance;
		cameraSetting.LineDebouncerTime = _lineDebouncerTime;
		cameraSetting.AOIRegion.X = _autoAOIOffsetX;
		cameraSetting.AOIRegion.Y = _autoAOIOffsetY;
		cameraSetting.AOIRegion.Width = _autoAOIWidth;
		cameraSetting.AOIRegion.Height = _autoAOIHeight;
		cameraSetting.CropRegion.X = _cropX;
		cameraSetting.CropRegion.Y = _cropY;
		cameraSetting.CropRegion.Width = _cropWidth;
		cameraSetting.CropRegion.Height = _cropHeight;
		cameraSetting.AutoExposureType = _autoExposure;
		cameraSetting.UpdateDefaultSize(_cropX, _cropY, _cropWidth, _cropHeight);
		cameraSetting.UpdateDefaultTransform(_cropTransform);
		cameraSetting.IsHardTrigger = _isFrameStart;
		cameraSetting.HardImageNum = _hardTriggerNum;
		cameraSetting.HardTriggerActivation = _triggerActivation;
		cameraSetting.HardTriggerSource = _triggerSource;
		cameraSetting.HardTriggerDelay = _triggerDelay;
		cameraSetting.IsAcquisitionStart = _isAcquisitionStart;
		cameraSetting.AcquisitionFrequency = _acquisitionFrequency;
		cameraSetting.IsLineStart = _isLineStart;
		cameraSetting.IsStroboscopicPhoto = _isStroboscopicPhoto;
		cameraSetting.StroboscopicOutput = _stroboscopicOutput;
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, "CameraBase", "Update device parameter to setting.");
		}
	}

	/// <summary>
	/// Reports the device's own grabbing state after the start call, and StartGrabbing stores it in
	/// IsGrabbing.
	/// </summary>
	protected virtual bool OnStartGrabbing()
	{
		_device.StartGrabbing();
		return _device.IsGrabbing;
	}

	protected virtual void OnStopGrabbing()
	{
		_device?.StopGrabbing();
		IsGrabbing = false;
	}

	protected void RaiseDataReceivedEvent(IImageData imageData, int index)
	{
		CameraBase.RaiseDataReceivedEvent(imageData, index);
	}

	/// <summary>
	/// Callers that pass no index send int.MinValue.
	/// </summary>
	protected void RaiseImageArrived(IImageData imageData, int index = int.MinValue)
	{
		CameraBase.RaiseImageArrivedEvent(imageData, index);
	}

	/// <summary>
	/// Handlers are removed before disconnecting, so events raised during teardown do not reach
	/// this object. _device is set to null even when it was already null.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (_device != null)
		{
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.HAL, Name, "Camera Info='" + _cameraInfo?.SN + "' Starting Destroy");
			}
			IVPCameraDevice device = _device;
			if (device != null)
			{
				device.ImageArrived -= OnDevice_ImageArrived;
				device.ConnectionLost -= OnDevice_ConnectionLost;
			}
			device?.DisConnect();
			device?.Close();
			device?.Destroy();
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.HAL, Name, "Camera Info='" + _cameraInfo?.SN + "' End Destroy");
			}
		}
		_device = null;
	}

	protected void PopBubbleMsg(string errorMsg, MessageType msgType)
	{
		ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate("Camera"), errorMsg, msgType, SenderType.Hardware);
	}

	/// <summary>
	/// Always marks the device as Error and records the message. A thread is started only when no
	/// reconnect is running and _reConnectTimes is above zero; otherwise the camera stays in Error.
	/// </summary>
	protected void OnCameraConnectionLost()
	{
		_isLostConnect = true;
		CameraBase.UpdateStatus(DeviceStatus.Error);
		string message = "0x00700030" + TranslateHelper.Translate("Camera.LostConnect");
		_lastErrorMessage = message;
		OnStateChanged(message, DeviceStateEnum.Error);
		RunningLog.WriteInfo(VPModule.HAL, Name, "Camera Info='" + _cameraInfo?.SN + "' ConnectionLost");
		if (_isCameraReConnecting)
		{
			return;
		}
		if (_reConnectTimes > 0)
		{
			PopBubbleMsg(TranslateHelper.Translate("Camera") + " " + _cameraInfo?.SN + "  " + TranslateHelper.Translate("Device.LostConnect") + "  " + TranslateHelper.Translate("Device.StartReConnect") + " ", MessageType.Warning);
			_isCameraReConnecting = true;
			Thread thread = ThreadManager.Create("ReConnect Camera:" + _cameraInfo?.SN, StartReConnectCamera);
			RunningLog.WriteInfo(VPModule.HAL, Name, $"Camera ReConnect ThreadId={thread.ManagedThreadId} Created");
		}
	}

	/// <summary>
	/// Each attempt re-enumerates the cameras looking for _currentSn and, if found, destroys the
	/// device and calls CameraBase.Initialize. Success is judged by CameraBase.Status. With 5 times
	/// and 5000 ms, the thread makes up to five attempts with four sleeps between them, about 20 s
	/// of waiting.
	/// </summary>
	private uint StartReConnectCamera(object o)
	{
		int reConnectTimes = _reConnectTimes;
		int reConnectInterval = _reConnectInterval;
		int retryCount = 0;
		IsGrabbing = false;
		string reconnectingFormat = TranslateHelper.Translate("Camera.ReConnecting");
		// If the status is already Opened when the thread starts, the loop is skipped and the
		// success path runs.
		while (CameraBase.Status != DeviceStatus.Opened)
		{
			// ResetLostConnet clears this flag, which ends the loop at the next check.
			if (!_isCameraReConnecting)
			{
				break;
			}
			IVPCameraInfo info = GetCameraInfos().FirstOrDefault((IVPCameraInfo x) => x.SN == _currentSn);
			bool connected = false;
			RunningLog.WriteInfo(VPModule.HAL, Name, $"是否找到相机:{info != null}");
			if (info != null)
			{
				OnDestroy();
				CameraBase.Initialize();
				connected = CameraBase.Status == DeviceStatus.Opened;
			}
			if (connected)
			{
				break;
			}
			retryCount++;
			string message = string.Format(reconnectingFormat, retryCount);
			RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700014", " Camera[" + _currentSn + "],msg:" + message);
			OnStateChanged(message, DeviceStateEnum.Paused);
			if (retryCount >= reConnectTimes)
			{
				break;
			}
			Thread.Sleep(reConnectInterval);
		}
		// The flag is cleared before the outcome is reported, so a loss raised from here on can
		// start a new thread.
		_isCameraReConnecting = false;
		if (CameraBase.Status != DeviceStatus.Opened)
		{
			string failedMessage = TranslateHelper.Translate("Camera.ReconnetcFailed");
			failedMessage = "0x00700014" + string.Format(failedMessage, retryCount);
			RunningLog.WriteError(VPModule.HAL, "Camera", Name, "0x00700014", " Camera[" + _currentSn + "],msg:" + failedMessage);
			PopBubbleMsg(TranslateHelper.Translate("Camera") + " " + _cameraInfo?.SN + " " + failedMessage + ".", MessageType.Error);
			_lastErrorMessage = failedMessage;
			OnStateChanged(failedMessage, DeviceStateEnum.Error);
		}
		else
		{
			string successMessage = TranslateHelper.Translate("Camera.ReconnetcSuccess");
			RunningLog.WriteInfo(VPModule.HAL, Name, "Camera ReConnect Success." + successMessage);
			PopBubbleMsg(TranslateHelper.Translate("Camera") + " " + _cameraInfo?.SN + " " + successMessage + ".", MessageType.Info);
			_lastErrorMessage = string.Empty;
			OnStateChanged(successMessage, DeviceStateEnum.Normal);
			_isLostConnect = false;
		}
		return 0u;
	}

	public void Destroy()
	{
		OnDestroy();
	}

	/// <summary>
	/// Drops the stored hardware-trigger images without changing the sequence length.
	/// </summary>
	public void ClearHardTrigger()
	{
		HardTriggerImageManager.ClearCache();
	}

	/// <summary>
	/// Clearing the reconnect flag also makes a running reconnect thread stop at its next loop
	/// check.
	/// </summary>
	protected void ResetLostConnet()
	{
		_isCameraReConnecting = false;
		_isLostConnect = false;
	}

	/// <summary>
	/// Grabbing is stopped first. Enabling a trigger kind selects it and turns trigger mode On.
	/// Disabling turns trigger mode Off only when neither of the other two kinds is set, so
	/// switching one kind off does not cancel another.
	/// </summary>
	protected virtual void SetTriggerSelector(CameraTiggerSelectorEnum triggerSelector, bool enable)
	{
		if (IsGrabbing)
		{
			StopGrabbing();
		}
		CameraEnumFeature triggerSelectorFeature = CameraFeatures.TriggerSelector;
		switch (triggerSelector)
		{
		case CameraTiggerSelectorEnum.FrameStart:
			if (enable)
			{
				// Devices without a FrameStart entry use ExposureStart as the frame trigger.
				if (triggerSelectorFeature.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
				{
					_device.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
				}
				else
				{
					_device.TriggerSelector = CameraTiggerSelectorEnum.ExposureStart;
				}
				_device.TriggerMode = CameraTriggerModeEnum.On;
			}
			else if (!_isAcquisitionStart && !_isLineStart)
			{
				if (triggerSelectorFeature.Contains(CameraFeatureNames.TriggerSelector.FrameStart))
				{
					_device.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
				}
				else
				{
					_device.TriggerSelector = CameraTiggerSelectorEnum.ExposureStart;
				}
				_device.TriggerMode = CameraTriggerModeEnum.Off;
			}
			break;
		case CameraTiggerSelectorEnum.AcquisitionStart:
			if (enable)
			{
				_device.TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
				_device.TriggerMode = CameraTriggerModeEnum.On;
			}
			else if (!_isLineStart && !_isFrameStart)
			{
				_device.TriggerSelector = CameraTiggerSelectorEnum.AcquisitionStart;
				_device.TriggerMode = CameraTriggerModeEnum.Off;
			}
			break;
		case CameraTiggerSelectorEnum.LineStart:
			if (enable)
			{
				_device.TriggerSelector = CameraTiggerSelectorEnum.LineStart;
				_device.TriggerMode = CameraTriggerModeEnum.On;
			}
			else if (!_isAcquisitionStart && !_isFrameStart)
			{
				_device.TriggerSelector = CameraTiggerSelectorEnum.FrameStart;
				_device.TriggerMode = CameraTriggerModeEnum.Off;
			}
			break;
		}
		// These flags are derived from the device's state, and UpdateHardTrigger then recomputes
		// them with ExposureStart and feature support included. For example, enabling FrameStart
		// on a device that only offers ExposureStart gives _isFrameStart false here, then true
		// after UpdateHardTrigger if HardTrigger is supported.
		bool isTriggerOn = _device.TriggerMode == CameraTriggerModeEnum.On;
		_isFrameStart = _device.TriggerSelector == CameraTiggerSelectorEnum.FrameStart && isTriggerOn;
		_isAcquisitionStart = _device.TriggerSelector == CameraTiggerSelectorEnum.AcquisitionStart && isTriggerOn;
		_isLineStart = _device.TriggerSelector == CameraTiggerSelectorEnum.LineStart && isTriggerOn;
		UpdateHardTrigger();
		// A hardware trigger disables software triggering. Otherwise the soft trigger manager is
		// reset for this device and enabled again.
		if (IsHardTrigger)
		{
			_device.SoftTriggerManager.Disable();
		}
		else
		{
			_device.SoftTriggerManager.Reset(_device);
			_device.SoftTriggerManager.Enable();
		}
	}

	/// <summary>
	/// Calls the subclass hook and then copies the cache into the setting. It does not call
	/// LoadParamFromCamera, so the cache is only as fresh as the last load or setter unless the
	/// hook refreshes it.
	/// </summary>
	public void LoadSettingFromCamera()
	{
		if (IsConnected)
		{
			OnLoadSettingFromCamera();
			UpdateCameraSettingsFromDevice();
		}
	}

	protected virtual void OnLoadSettingFromCamera()
	{
	}

	protected virtual void ExecuteSoftwareTrigger()
	{
	}

	/// <summary>
	/// Does nothing while closed. The trigger count and the transform are not read from the device.
	/// </summary>
	protected virtual void LoadParamFromCamera()
	{
		if (!IsOpen)
		{
			return;
		}
		if (InstanceLogBase.IsDebugEnable)
		{
			RunningLog.WriteDebug(VPModule.HAL, Name, "Load parameter from camera.");
		}
		_currentPixelFormat = _device.Format;
		_exposure = _device.Exposure;
		_gain = _device.Gain;
		_gamma = _device.Gamma;
		_triggerDelay = _device.TriggerDelay;
		_cropX = _device.X;
		_cropY = _device.Y;
		_cropWidth = _device.Width;
		_cropHeight = _device.Height;
		_isWhiteBalance = _device.AutoAOIUsageWhiteBalance;
		_lineDebouncerTime = _device.LineDebouncerTime;
		_acquisitionFrequency = _device.AcquisitionFrequency;
		_autoAOIWidth = _device.AutoAOIWidth;
		_autoAOIHeight = _device.AutoAOIHeight;
		_autoAOIOffsetX = _device.AutoAOIOffsetX;
		_autoAOIOffsetY = _device.AutoAOIOffsetY;
		_targetBrightness = _device.AutoTargetValue;
		_autoExposure = _device.AutoExposureType;
		CameraFeatures cameraFeatures = CameraFeatures;
		cameraFeatures.Gamma.Increment = 0.01;
		// This is a write as well as a read: a CustomMode trigger source is replaced on the device
		// by Line0 before it is cached.
		if (_device.TriggerSource == CameraTriggerSourceEnum.CustomMode)
		{
			_device.TriggerSource = CameraTriggerSourceEnum.Line0;
		}
		_triggerSource = _device.TriggerSource;
		// This overrides the debouncer time read above with the value for the current trigger
		// source's line.
		_lineDebouncerTime = _device.GetLineDebouncerTime(CameraHelper.ConvertTriggerSourceToString(_triggerSource));
		UpdateHardTrigger();
		_triggerActivation = _device.TriggerActivation;
		if (_device.IOInfos != null)
		{
			// Stroboscopic support is derived from the IO lines that can strobe, and their names
			// become the feature's allowed values.
			List<CameraIOInfo> list = _device.IOInfos.Values.Where((CameraIOInfo x) => x.CanStroboscopic).ToList();
			cameraFeatures.StroboscopicPhoto.IsSupported = list.Count > 0;
			cameraFeatures.StroboscopicPhoto.Clear();
			cameraFeatures.StroboscopicPhoto.Values.AddRange(list.Select((CameraIOInfo x) => x.Line));
			// When the current line is not in that list, _stroboscopicOutput keeps its previous
			// value.
			if (cameraFeatures.StroboscopicPhoto.Contains(_device.LineSelector))
			{
				_stroboscopicOutput = _device.LineSelector;
			}
			// Strobing counts as active only when the selected line is an output driven by
			// ExposureActive.
			_isStroboscopicPhoto = _device.LineSource == CameraFeatureNames.LineSource.ExposureActive && _device.LineMode == CameraFeatureNames.LineMode.Output;
		}
		else
		{
			cameraFeatures.StroboscopicPhoto.IsSupported = false;
			_isStroboscopicPhoto = false;
			_stroboscopicOutput = string.Empty;
		}
	}

	/// <summary>
	/// ExposureStart counts as frame start, and each flag also requires its feature to be
	/// supported.
	/// </summary>
	protected virtual void UpdateHardTrigger()
	{
		bool isTriggerOn = _device.TriggerMode == CameraTriggerModeEnum.On;
		CameraFeatures cameraFeatures = CameraFeatures;
		_isFrameStart = ((cameraFeatures.HardTrigger.IsSupported && (_device.TriggerSelector == CameraTiggerSelectorEnum.FrameStart || _device.TriggerSelector == CameraTiggerSelectorEnum.ExposureStart)) && isTriggerOn);
		_isAcquisitionStart = (cameraFeatures.AcquisitionStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.AcquisitionStart && isTriggerOn);
		_isLineStart = (cameraFeatures.LineStart.IsSupported && _device.TriggerSelector == CameraTiggerSelectorEnum.LineStart && isTriggerOn);
	}

	/// <summary>
	/// Uses the same HoldTriggerMode scope as the other AOI writes. All four AOI values are read
	/// back afterwards, so the cache matches the device even for fields not written.
	/// </summary>
	private void SetAOIValue(DeviceParameterEnum paramName, int paramValue)
	{
		using (VPCameraDeviceHelper.HoldTriggerMode(_device, CameraTriggerModeEnum.Off))
		{
			switch (paramName)
			{
			case DeviceParameterEnum.AutoAOIOffsetX:
				_device.AutoAOIOffsetX = paramValue;
				break;
			case DeviceParameterEnum.AutoAOIOffsetY:
				_device.AutoAOIOffsetY = paramValue;
				break;
			case DeviceParameterEnum.AutoAOIWidth:
				_device.AutoAOIWidth = paramValue;
				break;
			case DeviceParameterEnum.AutoAOIHeight:
				_device.AutoAOIHeight = paramValue;
				break;
			}
		}
		_autoAOIOffsetX = _device.AutoAOIOffsetX;
		_autoAOIOffsetY = _device.AutoAOIOffsetY;
		_autoAOIWidth = _device.AutoAOIWidth;
		_autoAOIHeight = _device.AutoAOIHeight;
	}

	/// <summary>
	/// Unlike SetAOIValue, the readback happens inside the HoldTriggerMode scope.
	/// </summary>
	protected virtual void SetCropValue(DeviceParameterEnum paramName, int paramValue)
	{
		using (VPCameraDeviceHelper.HoldTriggerMode(_device, CameraTriggerModeEnum.Off))
		{
			switch (paramName)
			{
			case DeviceParameterEnum.CropX:
				_device.X = paramValue;
				break;
			case DeviceParameterEnum.CropY:
				_device.Y = paramValue;
				break;
			case DeviceParameterEnum.CropWidth:
				_device.Width = paramValue;
				break;
			case DeviceParameterEnum.CropHeight:
				_device.Height = paramValue;
				break;
			}
			_cropX = _device.X;
			_cropY = _device.Y;
			_cropWidth = _device.Width;
			_cropHeight = _device.Height;
		}
	}

	/// <summary>
	/// The cache is updated even without a device, so the value is kept with nothing written to
	/// hardware.
	/// </summary>
	private void SetTransform(DeviceParameterEnum paramName, CameraTransformEnum paramValue)
	{
		if (_device != null)
		{
			_device.Transform = paramValue;
		}
		_cropTransform = paramValue;
	}
}
