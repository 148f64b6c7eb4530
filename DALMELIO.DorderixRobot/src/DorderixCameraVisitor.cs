using System;
using System.Collections.Generic;
using System.Linq;
using MvCamCtrl.NET;
using MvCamCtrl.NET.CameraParams;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //The visitor for dorderixRobot camera.
    public class DorderixCameraVisitor : CameraVistorBase
    {
        //
        // Summary:
        //Construct with dorderixCamera.
        //
        // Parameters:
        //cameraBase:
        //The dorderix camera.
        public DorderixCameraVisitor(CameraBase cameraBase)
            : base(cameraBase)
        {
        }

        //
        // Summary:
        //To check is dorderix camera driver is installed.
        //
        // Returns:
        protected override bool HasDriver()
        {
            return DorderixRobotCameraHelper.HasDriver;
        }

        //
        // Summary:
        //To get the camera infos.
        //
        // Returns:
        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            // The projection is lazy, so each enumeration of the result runs EnumDevices again.
            return DorderixRobotCameraHelper.GetCameraInfos().Select((CCameraInfo x) => new DorderixCameraInfo(x));
        }

        //
        // Summary:
        //To get the pixelType.
        //
        // Parameters:
        //pFrameInfo:
        //
        // Returns:
        private MvGvspPixelType GetPixelType(ref MV_FRAME_OUT_INFO_EX pFrameInfo)
        {
            // Every supported input is reduced to one of two outputs, Mono8 or RGB8. Formats that
            // are neither throw.
            MvGvspPixelType enPixelType = pFrameInfo.enPixelType;
            if (DorderixRobotCameraHelper.IsMono(enPixelType))
            {
                return MvGvspPixelType.PixelType_Gvsp_Mono8;
            }

            if (DorderixRobotCameraHelper.IsColor(enPixelType))
            {
                return MvGvspPixelType.PixelType_Gvsp_RGB8_Packed;
            }

            throw new Exception(string.Format("Not Support Pixel type:{0}", enPixelType));
        }

        //
        // Summary:
        //To load param from camera.
        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
            // The gain and gamma steps are overridden only when the camera opened, after the base
            // has loaded its values.
            if (IsOpen)
            {
                CameraFeatures cameraFeatures = base.CameraFeatures;
                cameraFeatures.Gain.Increment = 0.1;
                cameraFeatures.Gamma.Increment = 0.1;
            }
        }

        //
        // Summary:
        //To create cameraDevice.
        //
        // Parameters:
        //vPCameraInfo:
        //
        // Returns:
        protected override IVPCameraDevice CreateCameraDevice(IVPCameraInfo vPCameraInfo)
        {
            // This cast assumes the info came from GetCameraInfos in this class.
            return new DorderixCameraDevice(base.CameraFeatures, (DorderixCameraInfo)vPCameraInfo);
        }

        //
        // Summary:
        //To get the value with param name and parm.
        //
        // Parameters:
        //paramName:
        //If is hardTrigger return the hardware trigger.
        //
        //param:
        //If is hardtrigger then param is the line id.
        //
        //paramValue:
        //
        // Returns:
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // The flag marks parameters this visitor does not handle, which are passed on to the
            // base.
            bool unhandled = false;
            ParamResultEnum result = ParamResultEnum.VP_PARAM_OK;
            paramValue = null;
            if (paramName == DeviceParameterEnum.TriggerSource)
            {
                DorderixCameraDevice dorderixCameraDevice = _device as DorderixCameraDevice;
                // This reads the device's cached trigger source, not the setting. It assumes
                // _device is a DorderixCameraDevice.
                paramValue = dorderixCameraDevice.DorderixTriggerSource;
            }
            else
            {
                unhandled = true;
            }

            if (!unhandled)
            {
                return result;
            }

            return base.OnGetParamValue(paramName, param, out paramValue);
        }

        //
        // Summary:
        //To set the param value.
        //
        // Parameters:
        //paramName:
        //
        //param:
        //
        //paramValue:
        //
        // Returns:
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum paramResultEnum = ParamResultEnum.VP_PARAM_OK;
            bool unhandled = false;
            try
            {
                if (paramName == DeviceParameterEnum.TriggerSource)
                {
                    // The order of checks sets which error is reported: not open is checked before
                    // not supported.
                    if (IsConnected)
                    {
                        if (base.CameraFeatures.HardTriggerSource.IsSupported)
                        {
                            DorderixCameraTriggerSourceEnum dorderixCameraTriggerSource = (DorderixCameraTriggerSourceEnum)paramValue;
                            DorderixCameraDevice dorderixCameraDevice = _device as DorderixCameraDevice;
                            dorderixCameraDevice.DorderixTriggerSource = dorderixCameraTriggerSource;
                        }
                        else
                        {
                            paramResultEnum = ParamResultEnum.VP_PARAM_NOT_SUPPORT;
                        }
                    }
                    else
                    {
                        paramResultEnum = ParamResultEnum.VP_PARAM_DEVICE_NOT_OPEN;
                    }
                }
                else
                {
                    unhandled = true;
                }
            }
            catch (Exception ex)
            {
                // After an exception Exception is returned; the failure is logged and kept in
                // _lastErrorMessage.
                RunningLog.WriteError(VPModule.VP, base.Name, "0x0070000F", $"SetParamValue ParamName={paramName} Value='{DataHelper.FormatToString(paramValue, ",")}' Error.Ex:{ex}");
                _lastErrorMessage = ex.Message;
                paramResultEnum = ParamResultEnum.Exception;
            }

            if (!unhandled)
            {
                return paramResultEnum;
            }

            // Only parameters other than the trigger source reach the base.
            return base.OnSetParamValue(paramName, param, paramValue);
        }
    }
}
