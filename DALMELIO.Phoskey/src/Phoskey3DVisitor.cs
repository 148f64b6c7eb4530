/*
 * Adapts the generic 3D camera visitor to Phoskey devices. Parameter reads and writes for trigger
 * mode, image type, exposure and IP are handled here against the current Phoskey3DDevice, and
 * every other parameter falls through to Camera3DVisitor. The stored _ip is shared state: device
 * discovery scans with it through Phoskey3DHelper, and setting Camera3DIP replaces it, refreshes
 * the camera infos and pushes the address to an existing device. Devices are built from the infos
 * that the scan returns.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Phoskey
{
    public class Phoskey3DVisitor : Camera3DVisitor
    {
        #region Proerties

        /// <summary>
        /// The `as` cast yields null when _device is null or another device type, so each handler
        /// checks this before using it.
        /// </summary>
        private Phoskey3DDevice _3DDevice => _device as Phoskey3DDevice;

        #endregion //Proerties

        #region Constructors

        /// <summary>
        /// Instantiates a new instance of Phoskey3DVisitor class.
        /// </summary>
        /// <param name="phoskey3DBase">phoskey3DBase</param>
        public Phoskey3DVisitor(Camera3DBase phoskey3DBase) : base(phoskey3DBase)
        {
            // Default scan address used by GetCamera3DInfos until a Camera3DIP write replaces it.
            _ip = "192.168.1.10";
        }
        #endregion //Constructors

        #region Methods

        /// <summary>
        /// 获取指定参数的范围
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="parameterRange">返回参数范围</param>
        /// <returns>返回操作是否成功</returns>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // No Phoskey-specific ranges, so every range query is answered by the base visitor.
            return base.OnGetParamRange(paramName, out parameterRange);
        }

        /// <summary>
        /// 获取指定参数值
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">返回参数值</param>
        /// <returns>返回操作是否成功</returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // The out value must be assigned on every path; for passed-on parameters the base call
            // assigns it again.
            paramValue = null; 
            // Set only by the default branch; it decides whether the base visitor answers instead
            // of this switch.
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Ok;

            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.TriggerMode;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposureEnum:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Exposure is handed out as a boxed int, while the setter unboxes to
                        // PhoskeyExposureEnum; a boxed int unboxes to an int-based enum, so a read
                        // value can be written back.
                        paramValue = (int)_3DDevice.ExposurePhoskey;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.UNKNOWN, "LVM", $"OnGetParamValue param={paramName}, passOn={passOn}.");
            }

            // Handled parameters return ret, which this method never changes from Ok.
            return passOn ? base.OnGetParamValue(paramName, param, out paramValue) : ret;
        }

        /// <summary>
        /// 按指定参数设置设备
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">参数值</param>
        /// <returns>返回操作是否成功</returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Ok;

            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Unboxing with (int) throws InvalidCastException if the caller boxed
                        // another numeric type such as long.
                        _3DDevice.TriggerMode = (int)paramValue;
                    }
                    else
                    {
                        // Writes that need the device report Exception instead of being dropped
                        // silently when there is no connection or no Phoskey device.
                        ret = ParamResultEnum.Exception;
                    }
                    break;
                case DeviceParameterEnum.Camera3DImageType:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.ImageType = (PhoskeyImageTypeEnum)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.Exception;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposureEnum:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.ExposurePhoskey = (PhoskeyExposureEnum)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.Exception;
                    }
                    break;
                case DeviceParameterEnum.Camera3DIP:
                    // Unlike the other cases, this one needs no connection, so an address can be
                    // set before connecting.
                    _ip = (string)paramValue;

                    // _ip is assigned first so that both calls see the new address; the ?.
                    // operator skips the device update when no Phoskey device exists yet.
                    UpdateCameraInfos();
                    _3DDevice?.UpdateInfo(_ip);

                    break;
                default:
                    passOn = true;
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.UNKNOWN, "LVM", $"OnSetParamValue param={paramName}, passOn={passOn}.");
            }

            // Passed-on writes return the base visitor's result.
            return passOn ? base.OnSetParamValue(paramName, param, paramValue) : ret;
        }

        /// <summary>
        /// driver check
        /// </summary>
        protected override bool HasDriver() => Phoskey3DHelper.HasDriver;

        /// <summary>
        /// create Phoskey 3D device
        /// </summary>
        /// <param name="info">device info</param>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            // A non-Phoskey info becomes null through `as`, and that null is what the constructor
            // receives.
            return new Phoskey3DDevice(info as Phoskey3DDeviceInfo);
        }

        /// <summary>
        /// get scanned devices
        /// </summary>
        /// <returns>found Phoskey 3D devices</returns>
        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            // Discovery looks only at the single address held in _ip.
            return Phoskey3DHelper.GetCamera(_ip);
        }

        #endregion //Methods
    }
}
