/*
 * Connects the generic camera visitor to UVC devices. It lists cameras through UVCCameraHelper,
 * creates a UVCCameraDevice for a chosen info, and handles resolution and brightness itself while
 * sending every other parameter to CameraVistorBase. Each get or set is logged when debug logging
 * is on. Gamma's increment is forced to 1 after the base loads parameters from the camera.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.UVC
{
    public class UVCCameraVistor : CameraVistorBase
    {
        public UVCCameraVistor(CameraBase cameraBase) :
            base(cameraBase)
        {
        }

        /// <summary>
        /// The as cast yields null when no device exists yet or the device is of another type,
        /// which is why each handled parameter checks it along with IsConnected.
        /// </summary>
        public UVCCameraDevice device
        {
            get
            {
                return _device as UVCCameraDevice;
            }
        }

        protected override bool HasDriver()
        {
            return true;
        }

        /// <summary>
        /// The cast throws for any info not of type UVCCameraInfo; GetCameraInfos below only
        /// produces that type.
        /// </summary>
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            return new UVCCameraDevice(CameraFeatures, (UVCCameraInfo)vPCameraInfo);
        }

        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            return UVCCameraHelper.GetCameraInfos();
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
            // Set after the base load, so it overrides whatever increment the base read.
            CameraFeatures.Gamma.Increment = 1;
        }

        /// <summary>
        /// For Resolution or Brightness, a connected camera with a device gets the value and
        /// Success is returned; otherwise the result is CameraNotConnected. Any other parameter
        /// returns the base result instead. The casts require a string for Resolution and a boxed
        /// int for Brightness, and throw otherwise.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.Resolution:
                    if (IsConnected && device != null)
                    {
                        device.Resolution = (string)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.CameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Brightness:
                    if (IsConnected && device != null)
                    {
                        device.Brightness = (int)paramValue;
                    }
                    else
                    {
                        ret = ParamResultEnum.CameraNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            // Logged for every parameter, before any hand-off to the base.
            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ControlerStepMachine, "UVC", $"OnSetParamValue param={paramName}, passOn{passOn}.");
            }

            if (passOn)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }

            return ret;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // Preset so the out value is assigned on every path; it stays null when the camera is
            // not connected.
            paramValue = null;
            bool passOn = false;
            ParamResultEnum ret = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.Resolution:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.Resolution;
                    }
                    else
                    {
                        ret = ParamResultEnum.CameraNotConnected;
                    }
                    break;
                case DeviceParameterEnum.Brightness:
                    if (IsConnected && device != null)
                    {
                        paramValue = device.Brightness;
                    }
                    else
                    {
                        ret = ParamResultEnum.CameraNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ControlerStepMachine, "UVC", $"OnGetParamValue param={paramName}, passOn{passOn}.");
            }

            if (passOn)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }

            return ret;
        }
    }
}
