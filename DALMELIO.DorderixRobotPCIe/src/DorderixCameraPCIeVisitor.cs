/*
 * Adapts frame-grabber cameras to the shared camera visitor. Driver checks and enumeration go
 * through the static helper, each enumerated entry is wrapped as a camera info, and
 * CreateCameraDevice builds the device from that info. Trigger source and preamp gain are handled
 * here: a set writes to the device and then reads the value back into a cached field, and a get
 * returns that field. Every other parameter falls through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// 海康相机工业Pcie相机连接和保存参数的实现
    /// </summary>
    public class DorderixCameraPCIeVisitor : CameraVistorBase
    {
        /// <summary>
        /// Values cached here are returned by OnGetParamValue without asking the device. They
        /// change only after a successful set, so until then they show these defaults.
        /// </summary>
        private DorderixCameraPCIeTriggerSourceEnum _triggerSource = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;
        private DorderixCameraPCIePreampGainEnum _preampGain = DorderixCameraPCIePreampGainEnum.gain1_2250x;

        public DorderixCameraPCIeVisitor(CameraBase cameraBase)
            : base(cameraBase)
        {
        }

        protected override bool HasDriver()
        {
            return DorderixCameraPCIeHelper.HasDriver;
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            // The helper's enumeration runs right away, but Select is lazy. Each pass over the
            // result creates fresh info wrappers from the same list.
            var camInfos = DorderixCameraPCIeHelper.GetCameraInfos().Select(x => new DorderixCameraPCIeInfo(x));
            return camInfos;
        }

        protected override void LoadParamFromCamera()
        {
            // The base load runs first, so the increments set below replace whatever the base
            // class put on those features.
            base.LoadParamFromCamera();

            if (this.IsOpen)
            {
                CameraFeatures cameraFeatures = this.CameraFeatures;
                // Step sizes for the gain and gamma controls are set only when the camera is open;
                // when it is closed, the values from the base class stay in place.
                cameraFeatures.Gain.Increment = 1.0;
                cameraFeatures.Gamma.Increment = 0.1;
            }
        }

        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // The direct cast expects an info built by GetCameraInfos above. Any other
            // IVPCameraInfo type throws InvalidCastException here.
            return new DorderixCameraPCIeDevice(this.CameraFeatures, (DorderixCameraPCIeInfo)vPCameraInfo);
        }

        /// <summary>
        /// Trigger source and preamp gain are answered from the cached fields, and the result stays
        /// VPNone. Every other parameter is handled by the base class.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // bBaseCall stays false for the two cached parameters, so the base class never sees
            // them.
            bool bBaseCall = false;
            ParamResultEnum paramResult = ParamResultEnum.VPNone;
            paramValue = null;

            switch (paramName)
            {
                case DeviceParameterEnum.TriggerSource:
                    {
                        paramValue = _triggerSource;
                        break;
                    }
                case DeviceParameterEnum.PreampGain:
                    {
                        paramValue = _preampGain;
                        break;
                    }
                default:
                    bBaseCall = true;
                    break;
            }

            if (bBaseCall)
            {
                paramResult = base.OnGetParamValue(paramName, param, out paramValue);
            }

            return paramResult;
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum paramResult = ParamResultEnum.VPNone;
            bool bBaseCall = false;
            try
            {
                switch (paramName)
                {
                    case DeviceParameterEnum.TriggerSource:
                        {
                            // Connection is checked before feature support. A disconnected camera
                            // gets VPDeviceNotOpen even when the feature is unsupported.
                            if (this.IsConnected)
                            {
                                // Trigger source setting is gated by the HardTriggerSource
                                // feature, not by a trigger-source feature of its own.
                                if (this.CameraFeatures.HardTriggerSource.IsSupported)
                                {
                                    // This is a direct cast, so a value of the wrong type throws.
                                    // The catch block below logs it and returns Exception.
                                    DorderixCameraPCIeTriggerSourceEnum enumslue = (DorderixCameraPCIeTriggerSourceEnum)paramValue;

                                    //Kernal set
                                    DorderixCameraPCIeDevice device = this._device as DorderixCameraPCIeDevice;

                                    // If _device is not this device type, the as-cast gives null
                                    // and this line throws. The catch below turns that into
                                    // Exception. After a successful set, the cache is read back
                                    // from the device property rather than copied from the input,
                                    // so it holds what the device reports.
                                    device.DorderixCameraPCIeTriggerSource = enumslue;

                                    //Visitor field value
                                    _triggerSource = device.DorderixCameraPCIeTriggerSource;
                                }
                                else
                                {
                                    paramResult = ParamResultEnum.VPNotSupport;
                                }
                            }
                            else
                            {
                                paramResult = ParamResultEnum.VPDeviceNotOpen;
                            }
                            break;
                        }
                    case DeviceParameterEnum.PreampGain:
                        {
                            if (this.IsConnected)
                            {
                                if (this.CameraFeatures.PreampGain.IsSupported)
                                {
                                    // A paramValue of another type throws here. The catch reports
                                    // it as Exception, and the device and cache stay unchanged.
                                    DorderixCameraPCIePreampGainEnum mvscapPreampGain = (DorderixCameraPCIePreampGainEnum)paramValue;

                                    //Kernal set
                                    DorderixCameraPCIeDevice device = this._device as DorderixCameraPCIeDevice;
                                    // On success the result stays VPNone, as it does for the
                                    // trigger source branch.
                                    device.PreampGain = mvscapPreampGain;

                                    //Visitor field value
                                    _preampGain = device.PreampGain;
                                }
                                else
                                {
                                    paramResult = ParamResultEnum.VPNotSupport;
                                }
                            }
                            else
                            {
                                paramResult = ParamResultEnum.VPDeviceNotOpen;
                            }
                            break;
                        }
                    default:
                        bBaseCall = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The failing value is formatted into the log, and the exception text is kept in
                // _lastErrorMessage so callers can read it after getting Exception.
                RunningLog.WriteError(default(VPModule), this.Name, "0x0070000F", $"SetParamValue ParamName={paramName} Value='{DataHelper.FormatToString(paramValue, ",")}' Error.Ex:{ex}");
                this._lastErrorMessage = ex.Message;
                paramResult = ParamResultEnum.Exception;
            }

            // The base call sits outside the try block. Exceptions thrown by the base setter are
            // therefore not caught or logged here. bBaseCall is set only in the default branch, so
            // a handled parameter that threw never reaches the base class.
            if (bBaseCall)
            {
                paramResult = base.OnSetParamValue(paramName, param, paramValue);
            }

            return paramResult;
        }
    }
}
