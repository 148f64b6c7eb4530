/*
 * Adapts the generic 3D camera visitor to a Keyence device. Get, set and range requests for
 * Keyence-specific parameters are answered here, and any other parameter is passed on to the base
 * visitor. Most Keyence parameters need a connection and a Keyence3DDevice; otherwise the call
 * returns Param_NotAvaliable without changing anything. Setting trigger mode, exposure or program
 * number writes the device first and then copies the device property into the settings object, so
 * the persisted settings follow the device. The high-speed port is kept in a field and only
 * reaches the device info when CreateCamera3DDevice builds it.
 */
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

using DevParamEnum = DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum;


namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

public class Keyence3DVisitor : Camera3DVisitor, ISettingIPCameraVistor
{    
    /// <summary>
    /// Held independently of connection state; it is set through CameraKeyence3DHighSpeedPort and
    /// consumed by CreateCamera3DDevice.
    /// </summary>
    private int _highSpeedPort;

    /// <summary>
    /// This is null when the base device is not a Keyence3DDevice, and every Keyence branch then
    /// treats the parameter as not available.
    /// </summary>
    private Keyence3DDevice? _keyence3DDevice => _device as Keyence3DDevice;
    public Keyence3DDevice? Keyence3DDevice => _keyence3DDevice;
    public Keyence3DVisitor(Camera3DBase camera3DBase) : base(camera3DBase)
    {        
    }

    /// <summary>
    /// The exposure and sampling cycle ranges are index ranges into the device's option arrays, not
    /// physical values.
    /// </summary>
    protected override ParamResultEnum OnGetParamRange(DevParamEnum paramName, out ParameterRange? parameterRange)
    {
        var result = ParamResultEnum.Success;
        bool passOn = false;
        parameterRange = null;

        switch (paramName)
        {
            case DeviceParameterEnum.Camera3DExposure:
                if (IsConnected && _keyence3DDevice != null)
                {
                    // For example, a device exposing 10 exposure strings yields Min 0 and Max 9.
                    parameterRange = new ParameterRange() { Min = 0, Max = _keyence3DDevice.Exposures.Length - 1 };
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }

                break;
            case DeviceParameterEnum.Camera3DSamplingCycle:
                if (IsConnected && _keyence3DDevice != null)
                {
                    parameterRange = new ParameterRange() { Min = 0, Max = _keyence3DDevice.SamplingCycles.Length - 1 };
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }

                break;
            case DeviceParameterEnum.Camera3DProgramNo:
                if (IsConnected && _keyence3DDevice != null)
                {
                    // The program number range is fixed at 0 to 15 from Keyence3DParams, but it is
                    // still reported only while connected.
                    parameterRange = new ParameterRange() { Min = Keyence3DParams.ProgramNo_Min, Max = Keyence3DParams.ProgramNo_Max };
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            // Unhandled parameters are delegated after the debug log, so the logged result for
            // them is Success, not the base result.
            default:
                passOn = true;

                break;
        }
        // The guard means the message string is only built when debug output is enabled.
        if (RunningLog.IsDebugEnable)
        {
            RunningLog.WriteDebug(VPModule.Unknown, "Keyence3DCamera", $"Get parameter {paramName} range, r={result}, passOn={passOn}.");
        }
        if (passOn)
        {
            result = base.OnGetParamRange(paramName, out parameterRange);
        }

        return result;
    }
    /// <summary>
    /// Only the high-speed port can be set while disconnected; every other Keyence case needs a
    /// live Keyence device.
    /// </summary>
    protected override ParamResultEnum OnSetParamValue(DevParamEnum paramName, object param, object paramValue)
    {
        bool passOn = false;
        ParamResultEnum result = ParamResultEnum.Success;

        switch (paramName)
        {
            case DeviceParameterEnum.Camera3DIsBatchProcess:
                if (IsConnected && _keyence3DDevice != null)
                {
                    // paramValue must be a boxed bool, because the direct cast throws for any
                    // other type.
                    _keyence3DDevice.IsBatchProcessing = (bool)paramValue;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DTriggerMode:
                if (IsConnected && _keyence3DDevice != null)
                {
                    // The device property is read back after the write, and that value is what the
                    // setting stores.
                    _keyence3DDevice.KTriggerMode = (KeyenceTriggerModeEnum)paramValue;
                    (Camera3DSetting as Keyence3DSetting).KTriggerMode = _keyence3DDevice.KTriggerMode;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DExposure:
                if (IsConnected && _keyence3DDevice != null)
                {
                    // Convert.ToInt32 accepts any convertible numeric value here, unlike the
                    // direct int casts used for program number and port.
                    _keyence3DDevice.Exposure = System.Convert.ToInt32(paramValue);
                    Camera3DSetting.Exposure = _keyence3DDevice.Exposure;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DProgramNo:
                if (IsConnected && _keyence3DDevice != null)
                {
                    _keyence3DDevice.ProgramNo = (int)paramValue;
                    (Camera3DSetting as Keyence3DSetting).ProgramNo = _keyence3DDevice.ProgramNo;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.CameraKeyence3DHighSpeedPort:
                // The port is only stored, with no connection check, and takes effect the next
                // time a device is created.
                _highSpeedPort = (int)paramValue;
                break;
            default:
                passOn = true;
                break;
        }

        if (RunningLog.IsDebugEnable)
        {
            RunningLog.WriteDebug(VPModule.Unknown, "Keyence3DCamera", $"Set parameter {paramName} , r={result}, passOn={passOn}.");
        }
        if (passOn)
        {
            result = base.OnSetParamValue(paramName, param, paramValue);
        }

        return result;
    }

    /// <summary>
    /// Reading the high-speed port always succeeds and returns the stored field, which is 0 until
    /// it is set.
    /// </summary>
    protected override ParamResultEnum OnGetParamValue(DevParamEnum paramName, object param, out object paramValue)
    {
        paramValue = null;
        bool passOn = false;
        ParamResultEnum result = ParamResultEnum.Success;
        switch (paramName)
        {
            case DeviceParameterEnum.CameraKeyence3DHighSpeedPort:
                paramValue = _highSpeedPort;
                break;
            case DeviceParameterEnum.Camera3DIsBatchProcess:
                if (IsConnected && _keyence3DDevice != null)
                {
                    paramValue = _keyence3DDevice.IsBatchProcessing;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DTriggerMode:
                if (IsConnected && _keyence3DDevice != null)
                {
                    paramValue = _keyence3DDevice.KTriggerMode;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DProgramNo:
                if (IsConnected && _keyence3DDevice != null)
                {
                    paramValue = _keyence3DDevice.ProgramNo;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            // This returns the device's Exposures array; indexes in the exposure range refer into
            // this list.
            case DeviceParameterEnum.Camera3DExposureList:
                if (IsConnected && _keyence3DDevice != null)
                {
                    paramValue = _keyence3DDevice.Exposures;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            case DeviceParameterEnum.Camera3DSamplingCycleList:
                if (IsConnected && _keyence3DDevice != null)
                {
                    paramValue = _keyence3DDevice.SamplingCycles;
                }
                else
                {
                    result = ParamResultEnum.Param_NotAvaliable;
                }
                break;
            default:
                passOn = true;
                break;
        }

        if (RunningLog.IsDebugEnable)
        {
            RunningLog.WriteDebug(VPModule.Unknown, "Keyence3DCamera", $"Get parameter {paramName} , r={result}, passOn={passOn}.");
        }
        if (passOn)
        {
            // The base result and value replace the defaults set above.
            result = base.OnGetParamValue(paramName, param, out paramValue);
        }

        return result;
    }

    /// <summary>
    /// 创建ProfilerDevice
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo? info)
    {
        // When no info is supplied, a new one is built from the visitor's IP.
        if (info == null)
        {
            info = new Keyence3DDeviceInfo(_ip);
        }
        var keyenceInfo = info as Keyence3DDeviceInfo;

        // Port, high-speed port and device id always come from the visitor's fields and overwrite
        // any values already in a supplied info.
        keyenceInfo.Port = _port;
        keyenceInfo.HighSpeedPort = _highSpeedPort;
        keyenceInfo.DeviceId = _deviceId;
        // The index mirrors the device id.
        keyenceInfo.Index = _deviceId;

        if (RunningLog.IsDebugEnable)
        {
            RunningLog.WriteDebug(VPModule.Unknown, "Keyence3DCamera", $"Create Keyence 3D camera.pot={_port}, HighSpeed={_highSpeedPort}, DeviceId={_deviceId}, Index={_deviceId}");
        }
        var instance = new Keyence3DDevice(keyenceInfo);

        return instance;
    }
    /// <summary>
    /// Returns an empty list, so no device infos are enumerated for Keyence cameras.
    /// </summary>
    protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
    {
        return new List<IVPCamera3DInfo>();
    }
}
