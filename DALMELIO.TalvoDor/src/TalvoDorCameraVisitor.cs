/*
 * Adapts the platform's camera visitor base to this camera family. Driver detection, camera
 * enumeration and device creation go through TalvoDorCameraHelper and TalvoDorCameraDevice. Five
 * parameters are handled here: auto white balance, the R, G and B white balance ratios, and
 * demosaic; any other name goes to the base visitor. Reads take the value from the device when one
 * exists. Writes need a connection, write to the device, then read the value back. Both paths
 * store the value in fields that the get and set methods share.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;
using D = DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum;
using ENUM = DALMELIO.TalvoDor.TalvoDorEnum;
namespace DALMELIO.TalvoDor
{
    /// <summary>
    /// Maps the platform's generic parameter names onto the camera device and keeps the last known
    /// values for when no device is open.
    /// </summary>
    class TalvoDorCameraVisitor : CameraVistorBase
    {
        /// <summary>
        /// Holds the enum's default value until a device read or write replaces it.
        /// </summary>
        private ENUM.AutoWhiteBalanceEnum _autoWhiteBalance;
        /// <summary>
        /// The three ratios start at 1; that is what a read returns before any device has been read
        /// or written.
        /// </summary>
        private float _whiteBalanceRatioR = 1;
        private float _whiteBalanceRatioG = 1;
        private float _whiteBalanceRatioB = 1;
        /// <summary>
        /// Reads return NotSupport until a device reports its demosaic mode.
        /// </summary>
        private ENUM.DemosaicEnum _demosaic = ENUM.DemosaicEnum.NotSupport;

        public TalvoDorCameraVisitor(CameraBase cameraBase) : base(cameraBase)
        {
        }

        protected override bool HasDriver()
        {
            return TalvoDorCameraHelper.HasDriver;
        }

        /// <summary>
        /// The cast needs an info object built by GetCameraInfos; any other IVPCameraInfo type
        /// throws InvalidCastException.
        /// </summary>
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            return new TalvoDorCameraDevice(CameraFeatures, (TalvoDorCameraInfo)vPCameraInfo);
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return TalvoDorCameraHelper.GetCameraInfos();
        }

        protected override void LoadParamFromCamera()
        {
            // The increments below are set after the base load, so they replace whatever that load
            // left.
            base.LoadParamFromCamera();
            if (IsOpen)
            {
                var features = CameraFeatures;
                // Gain and gamma step by 0.01 to match the panel's three-digit display.
                features.Gain.Increment = 0.01;
                features.Gamma.Increment = 0.01;
            }
        }

        /// <summary>
        /// When a device exists, each read refreshes its cache; otherwise the last cached value or
        /// the default is returned.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            var result = ParamResultEnum.SUCCESS;
            paramValue = default;
            // Marks a name that is not handled here, so the base is called once after the switch.
            var unhandled = false;
            switch (paramName)
            {
                case D.AutoWhiteBanlance:
                    // The read checks only that a device object exists, not IsConnected as the set
                    // path does, and it casts the device directly to TalvoDorCameraDevice.
                    if (_device != null)
                    {
                        // The chained assignment stores the device value in the cache and returns
                        // it boxed in one step.
                        paramValue = _autoWhiteBalance = ((TalvoDorCameraDevice)_device).AutoWhiteBalance;
                    }
                    else
                    {
                        paramValue = _autoWhiteBalance;
                    }
                    break;
                case D.WhiteBalanceRatioR:
                    if (_device != null)
                    {
                        paramValue = _whiteBalanceRatioR = ((TalvoDorCameraDevice)_device).WhiteBalanceRatioR;
                    }
                    else
                    {
                        paramValue = _whiteBalanceRatioR;
                    }
                    break;
                case D.WhiteBalanceRatioG:
                    if (_device != null)
                    {
                        paramValue = _whiteBalanceRatioG = ((TalvoDorCameraDevice)_device).WhiteBalanceRatioG;
                    }
                    else
                    {
                        paramValue = _whiteBalanceRatioG;
                    }                     
                    break;
                case D.WhiteBalanceRatioB:
                    if (_device != null)
                    {
                        paramValue = _whiteBalanceRatioB = ((TalvoDorCameraDevice)_device).WhiteBalanceRatioB;
                    }
                    else
                    {
                        paramValue = _whiteBalanceRatioB;
                    }
                    break;
                case D.DemosaicEnum:
                    if (_device != null)
                    {
                        paramValue = _demosaic = ((TalvoDorCameraDevice)_device).Demosaic;
                    }
                    else
                    {
                        paramValue = _demosaic;
                    }
                    break;
                // Parameters not handled here go to the base visitor.
                default:
                    unhandled = true;
                    // This value is never returned; the base call below supplies the result.
                    result = ParamResultEnum.PARAMNAME_NOT_EXIST;
                    break;
            }

            if (unhandled)
            {
                // The base fills paramValue, replacing the default assigned above.
                return base.OnGetParamValue(paramName, param, out paramValue);
            }

            return result;
        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            var result = ParamResultEnum.SUCCESS;
            var unhandled = false;
            // The try also covers the unboxing casts, so a value of the wrong boxed type is
            // reported as Exception and is not thrown.
            try
            {
                switch (paramName)
                {
                    // The cache is set from the device's read-back value, so it holds what the
                    // camera accepted.
                    case D.AutoWhiteBanlance:
                        if (IsConnected)
                        {
                            // A connected device of another type is skipped and SUCCESS is still
                            // returned.
                            if (_device is TalvoDorCameraDevice dorderix)
                            {
                                // The cache is read back only if the write does not throw, so a
                                // failed write leaves the previous cached value.
                                dorderix.AutoWhiteBalance = (ENUM.AutoWhiteBalanceEnum)paramValue;
                                _autoWhiteBalance = dorderix.AutoWhiteBalance;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.NOT_CONNECTED;
                        }
                        break;
                    case D.WhiteBalanceRatioR:
                        if (IsConnected)
                        {
                            if (_device is TalvoDorCameraDevice dorderix)
                            {
                                // The value must be a boxed float; a boxed double such as 1.5
                                // makes this unboxing throw InvalidCastException, which the catch
                                // below turns into Exception.
                                dorderix.WhiteBalanceRatioR = (float)paramValue;
                                _whiteBalanceRatioR = dorderix.WhiteBalanceRatioR;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.NOT_CONNECTED;
                        }
                        break;
                    case D.WhiteBalanceRatioG:
                        if (IsConnected)
                        {
                            if (_device is TalvoDorCameraDevice dorderix)
                            {
                                // Same write-then-read-back pattern as R; the read-back can differ
                                // from the value requested.
                                dorderix.WhiteBalanceRatioG = (float)paramValue;
                                _whiteBalanceRatioG = dorderix.WhiteBalanceRatioG;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.NOT_CONNECTED;
                        }
                        break;
                    case D.WhiteBalanceRatioB:
                        if (IsConnected)
                        {
                            if (_device is TalvoDorCameraDevice dorderix)
                            {
                                dorderix.WhiteBalanceRatioB = (float)paramValue;
                                _whiteBalanceRatioB = dorderix.WhiteBalanceRatioB;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.NOT_CONNECTED;
                        }
                        break;
                    case D.DemosaicEnum:
                        if (IsConnected)
                        {
                            if (_device is TalvoDorCameraDevice dorderix)
                            {
                                // The demosaic mode is written before the cache is updated, so the
                                // cache reflects the device's reported mode.
                                dorderix.Demosaic = (ENUM.DemosaicEnum)paramValue;
                                _demosaic = dorderix.Demosaic;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.NOT_CONNECTED;
                        }
                        break;
                    default:
                        unhandled = true;
                        // This value is never returned; the base call after the try supplies the
                        // result.
                        result = ParamResultEnum.PARAMNAME_NOT_EXIST;
                        break;
                }

            }
            catch (Exception ex)
            {
                // A device exception is recorded in the last error message and reported as
                // Exception.
                _lastErrorMessage = ex.Message;
                result = ParamResultEnum.Exception;
            }
            // The base call comes after the try, so exceptions it throws are not caught or
            // recorded here.
            if (unhandled)
            {
                // The base receives the original arguments unchanged.
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            return result;
        }
    }


}
