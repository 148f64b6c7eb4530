/*
 * Adapts the generic 3D camera visitor to ZendaDex3DDevice by handling ZendaDex-specific
 * parameters and handing every other parameter to the base class. Setting exposure, trigger mode,
 * image type or profile needs a connected device and otherwise reports VISITOR_CONNECTED_ERROR,
 * while IP and port are kept in the visitor's own fields even with no device. Reads of handled
 * parameters give null with Success when disconnected. CreateCamera3DDevice builds the device from
 * an info object stamped with the visitor's current IP and device id.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.ZendaDex
{
    internal class ZendaDex3DVisitor : Camera3DVisitor, ISettingIPCameraVistor, ICameraVistor
    {
        /// <summary>
        /// Null whenever the base device is not a ZendaDex3DDevice; every use below checks for
        /// that.
        /// </summary>
        private ZendaDex3DDevice _3DDevice => _device as ZendaDex3DDevice;

        /// <summary>
        /// _ip starts at the default address, so a device created before any IP parameter arrives
        /// targets that address.
        /// </summary>
        public ZendaDex3DVisitor(Camera3DZendaDex zendaDex3DBase) : base(zendaDex3DBase)
        {
            _ip = ZendaDex3DDeviceInfo.Defaults.IP;
        }

        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            return base.OnGetParamRange(paramName, out parameterRange);
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            // passOn picks the result: handled parameters return result, and anything else goes to
            // the base handler.
            var passOn = false;
            var result = ParamResultEnum.Success;

            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Exposure comes as a double from the setting and the panel. The other
                        // casts unbox, so their paramValue must already be exactly the target type
                        // or an InvalidCastException is thrown.
                        _3DDevice.Exposure = System.Convert.ToDouble(paramValue);
                    }
                    else
                    {
                        result = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.TriggerMode = (int)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DIP:
                    // The address is stored without a connection or format check, so a later
                    // CreateCamera3DDevice uses it even when no device exists yet.
                    _ip = (string)paramValue;
                    UpdateCameraInfos();
                    _3DDevice?.UpdateInfo(_ip);
                    break;
                case DeviceParameterEnum.Camera3DPort:
                    // The port is kept even with no device, and the device copy is updated only
                    // when one exists.
                    _port = (int)paramValue;
                    if (_3DDevice != null)
                    {
                        _3DDevice.Port = _port;
                    }
                    break;
                case DeviceParameterEnum.Camera3DImageType:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.ImageType = (ZendaDexImageTypeEnum)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DProfile:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.Profile = (string)paramValue;
                    }
                    else
                    {
                        result = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Vision, "RVC", $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }

            // Example: Camera3DTriggerMode while disconnected returns VISITOR_CONNECTED_ERROR
            // without reaching the base, while an unlisted parameter returns whatever the base
            // gives.
            return passOn ? base.OnSetParamValue(paramName, param, paramValue) : result;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // Camera3DIP is not listed below, so reading it goes to the base handler; handled
            // parameters read while disconnected leave this null and still report Success.
            paramValue = null;
            var passOn = false;
            var result = ParamResultEnum.Success;

            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The device's value is converted to int, so a fraction is dropped: an
                        // exposure of 100.7 is reported as 100.
                        paramValue = (int)_3DDevice.Exposure;
                    }
                    break;
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.TriggerMode;
                    }
                    break;
                case DeviceParameterEnum.Camera3DPort:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Port;
                    }
                    break;
                case DeviceParameterEnum.Camera3DImageType:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.ImageType;
                    }
                    break;
                case DeviceParameterEnum.Camera3DProfile:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Profile;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Vision, "RVC", $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }

            // When passed on, the base call overwrites paramValue.
            return passOn ? base.OnGetParamValue(paramName, param, out paramValue) : result;
        }

        /// <summary>
        /// Uses the helper's cached kit check, so every visitor sees the same answer.
        /// </summary>
        protected override bool HasDriver()
        {
            return ZendaDex3DHelper.HasDriver;
        }

        /// <summary>
        /// info must be null or a ZendaDex3DDeviceInfo; any other type leaves zendaDexInfo null. IP
        /// and Index on the passed object are replaced with the visitor's values.
        /// </summary>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            // A null info is replaced by a default info, which then gets the visitor's IP and
            // index like any other.
            if (info == null)
            {
                info = new ZendaDex3DDeviceInfo();
            }
            var zendaDexInfo = info as ZendaDex3DDeviceInfo;
            zendaDexInfo.IP = _ip;
            zendaDexInfo.Index = _deviceId;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Vision, "ZendaDex3DDevice", $"Create SamrtRay 3D camera.IP={_ip}, pot={_port}, DeviceId={_device}, Index={_deviceId}");
            }

            return new ZendaDex3DDevice(zendaDexInfo);
        }

        protected override System.Collections.Generic.IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            // An empty list is returned, so no ZendaDex cameras are offered through this visitor's
            // listing.
            return new System.Collections.Generic.List<IVPCamera3DInfo>();
        }
    }
}
