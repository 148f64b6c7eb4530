/*
 * Adapts the generic 3D camera visitor to LVM cameras. The sampling-cycle range and the capture
 * mode are handled here, and every other parameter goes to the base class. Each override follows
 * one pattern: a switch picks the handled case, requires a connection and an LVM3DDevice
 * (otherwise it reports IllegalCondition), logs whether the call was passed on, and then returns
 * either the local result or the base result. Driver detection and camera enumeration go through
 * LVM3DHelper, and each enumerated info becomes an LVM3DDevice.
 */
using System.Collections.Generic;

using BriveDor;

using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.LVM
{
    /// <summary>
    ///  The visitor of LVM camera 3d.
    /// </summary>
    internal class LVM3DVisitor : Camera3DVisitor
    {
        /// <summary>
        /// Casts the base _device on every read. The result is null when the device is not an
        /// LVM3DDevice, and the handlers then report IllegalCondition just as they do for a
        /// disconnected device.
        /// </summary>
        private LVM3DDevice _3DDevice
        {
            get
            {
                return _device as LVM3DDevice;
            }
        }

        /// <summary>
        /// The contructor.
        /// </summary>
        /// <param name="camera3DLVM">The camera to visit.</param>
        public LVM3DVisitor(Camera3DLVM camera3DLVM)
            : base(camera3DLVM)
        {
        }

        /// <summary>
        /// Get the value range od one parameter.
        /// </summary>
        /// <param name="paramName">Parameter name.</param>
        /// <param name="parameterRange">the range.</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName,
            out ParameterRange parameterRange)
        {
            // Stays OK when a local case succeeds; only a disconnected device changes it.
            ParamResultEnum paramResult = ParamResultEnum.OK;
            // Only the default case sets this flag; it makes the end of the method defer to the
            // base implementation instead of returning paramResult.
            bool isPassOn = false;
            // Assigned up front so the out parameter is set on the IllegalCondition path; the base
            // call reassigns it when the request is passed on.
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    if (base.IsConnected && _3DDevice != null)
                    {
                        // The range runs from a fixed minimum of 10 up to the device's
                        // MaxFrameRate. For example, a MaxFrameRate of 200 gives 10 to 200.
                        parameterRange = new ParameterRange()
                        {
                            Min = 10,
                            Max = _3DDevice.MaxFrameRate
                        };
                    }
                    else
                    {
                        paramResult = ParamResultEnum.IllegalCondition;
                    }
                    break;
                default:
                    isPassOn = true;
                    break;
            }
            // Logging happens before the branch, so both locally handled and passed-on requests
            // are recorded.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.VPCamera3D, "LMICamera3D",
                      string.Format("OnGetParamRange param={0}, passOn={1}."
                      , paramName, isPassOn));
            }
            if (isPassOn)
            {
                return base.OnGetParamRange(paramName, out parameterRange);
            }
            else
            {
                return paramResult;
            }
        }

        /// <summary>
        /// Set the value of one parameter.
        /// </summary>
        /// <param name="paramName">Parameter name.</param>
        /// <param name="param">Parameter.</param>
        /// <param name="paramValue">Value.</param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(
            DeviceParameterEnum paramName,
            object param,
            object paramValue)
        {
            bool isPassOn = false;
            ParamResultEnum paramResult = ParamResultEnum.OK;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DCaptureMode:
                    if (base.IsConnected && _3DDevice != null)
                    {
                        // The value is unboxed straight to the enum, so it must box an
                        // LVM3DControlMode or its underlying int. A boxed value of another type
                        // throws InvalidCastException, and null throws NullReferenceException.
                        _3DDevice.ControlMode = (LVM3DControlMode)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.IllegalCondition;
                    }
                    break;
                default:
                    isPassOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.VPCamera3D, "LMICamera3D",
                      string.Format("OnSetParamValue param={0}, passOn={1}."
                      , paramName, isPassOn));
            }
            if (isPassOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            else
            {
                return paramResult;
            }
        }

        /// <summary>
        /// Get the value of one parameter.
        /// </summary>
        /// <param name="paramName">Parameter name.</param>
        /// <param name="param">Parameter.</param>
        /// <param name="paramValue">Value.</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamValue(
            DeviceParameterEnum paramName,
            object param,
            out object paramValue)
        {
            // Stays null when the mode cannot be read because the device is disconnected or of
            // another type.
            paramValue = null;
            bool isPassOn = false;
            ParamResultEnum paramResult = ParamResultEnum.OK;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DCaptureMode:
                    if (base.IsConnected && _3DDevice != null)
                    {
                        // Returned as a boxed LVM3DControlMode, the same type that OnSetParamValue
                        // unboxes.
                        paramValue = _3DDevice.ControlMode;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.IllegalCondition;
                    }
                    break;
                default:
                    isPassOn = true;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.VPCamera3D, "LMICamera3D",
                      string.Format("OnGetParamValue param={0}, passOn={1}."
                      , paramName, isPassOn));
            }
            if (isPassOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }
            else
            {
                return paramResult;
            }
        }

        /// <summary>
        /// Is there a 3D driver installed for detecting cameras.
        /// </summary>
        /// <returns></returns>
        protected override bool HasDriver()
        {
            return LVM3DHelper.HasDriver;
        }

        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            // The infos come from GetCamera3DInfos, which builds LVM3DeviceInfo objects, so this
            // cast matches the objects it is given.
            var devInfo = info as LVM3DeviceInfo;
            return new LVM3DDevice(devInfo);
        }

        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return LVM3DHelper.GetCameras();
        }
    }

    /// <summary>
    /// Describes one enumerated camera. GetCameras fills IP, SN and ModelName and leaves Index at
    /// its default of 0.
    /// </summary>
    internal class LVM3DeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }

        public string IP { get; set; }

        public string SN { get; set; }

        public string ModelName { get; set; }

        public override string ToString()
        {
            return "LVM3D IP=" + IP + " SN=" + SN + " ModelName=" + ModelName;
        }
    }
}
