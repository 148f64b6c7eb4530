/*
 * Adapts the generic camera visitor base to Cognex cameras. Driver detection and camera listing go
 * through CognexCameraHelper, and each found camera is wrapped as a CognexCameraInfo that
 * CreateCameraDevice turns into a CognexCameraDevice. OnOpen keeps the held device when its serial
 * number matches and otherwise rebuilds it with the image and connection-lost handlers attached.
 * Connect only acts on an open device, and it and DisConnect both report the resulting connection
 * state to the owning CameraBase.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Log;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device;

namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    public class CognexCameraVisitor : CameraVistorBase
    {
        public CognexCameraVisitor(CameraBase cameraBase)
            : base(cameraBase)
        {
        }
        protected override bool HasDriver()
        {
            return CognexCameraHelper.HasDriver;
        }
        protected override IEnumerable<IVPCameraInfo> GetCameraInfos()
        {
            // The helper's infos are wrapped here, which is what lets CreateCameraDevice cast its
            // argument back to CognexCameraInfo; the wrapping runs lazily as the sequence is
            // enumerated.
            return CognexCameraHelper.GetCameraInfos().Select(x => new CognexCameraInfo(x));
        }
        /// <summary>
        /// Null when _device is null or is not a CognexCameraDevice, because of the as cast.
        /// </summary>
        public CognexCameraDevice device => this._device as CognexCameraDevice;

        protected override void OnOpen(DALMELIO.Models.Base.Specific.Device.IVPCameraInfo cameraInfo)
        {
            // A device held for a different serial number is torn down first, so the null check
            // below creates one for the requested camera; a matching SN keeps the existing
            // instance.
            if (this._device != null && this._device.CameraInfo.SN != cameraInfo.SN)
            {
                this.OnDestroy();
            }
            try
            {
                if (this._device == null)
                {
                    this._device = this.CreateCameraDevice(cameraInfo);
                    // Handlers are attached only when a new device is created, so reopening the
                    // same device does not subscribe them twice.
                    this._device.ImageArrived += this.OnDevice_ImageArrived;
                    this._device.ConnectionLost += this.OnDevice_ConnectionLost;
                }
                if (!this._device.IsOpen)
                {
                    this._device.Open();
                }
            }
            catch (System.Exception ex)
            {
                // A failure while creating, wiring or opening the device runs OnDestroy before the
                // exception is passed on to the caller.
                this.OnDestroy();
                throw ex;
            }
        }
        public override void Connect()
        {
            if (IsOpen)
            {
                this._device.Connect();
                bool isSuccess = this._device.IsConnected;
                if (isSuccess)
                {
                    this.LoadParamFromCamera();
                    if (RunningLog.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(VPModule.COMMUNICATION, "CognexCamera", string.Format("{0} Opened= {1}", this._device.CameraInfo, isSuccess));
                    }

                    this.SyncCameraSettings();
                }
                // Opened here means connected: an open device whose connect fails reports Closed.
                this.CameraBase.UpdateStatus(isSuccess ? DeviceStatus.Opened : DeviceStatus.Closed);
            }
        }
        public override void DisConnect()
        {
            base.DisConnect();
            // The status is read back after the base disconnect, so a device that still reports
            // connected keeps the Opened status.
            bool isSuccess = this.IsConnected;
            this.CameraBase.UpdateStatus(isSuccess ? DeviceStatus.Opened : DeviceStatus.Closed);
        }

        protected override void LoadParamFromCamera()
        {
            base.LoadParamFromCamera();
            if (this.IsOpen)
            {
                var gamma = this.CameraFeatures.Gamma;
                // Applied after every base parameter load, and only while the device is open.
                gamma.Increment = 0.01;
            }
        }
        protected override DALMELIO.Models.Base.Specific.Device.IVPCameraDevice CreateCameraDevice(DALMELIO.Models.Base.Specific.Device.IVPCameraInfo vPCameraInfo)
        {
            // The cast throws InvalidCastException for any info that is not a CognexCameraInfo.
            return new CognexCameraDevice(this.CameraFeatures, (CognexCameraInfo)vPCameraInfo);
        }

        /// <summary>
        /// Only TriggerMode is handled here, and every other parameter goes to the base class. A true
        /// value selects software triggering and false selects hardware line 1.
        /// </summary>
        protected override DALMELIO.Models.Base.Specific.Device.ParamResultEnum OnSetParamValue(DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool forwardToBase = false;
            DALMELIO.Models.Base.Specific.Device.ParamResultEnum result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.OK;
            if (paramName == DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.TriggerMode)
            {
                // When the device is disconnected or missing, TriggerMode does nothing and
                // returns FAIL_DEVICE_DISCONNECT.
                if (this.IsConnected && this.device != null)
                {

                    if (IsConnected)
                    {
                        if (this.CameraFeatures.HardTrigger.IsSupported)
                        {
                            SetTriggerSelector(CameraTiggerSelectorEnum.FrameStart, (bool)paramValue);
                        }
                        else
                        {
                            // Without hardware trigger support the result is FAIL_DEVICE_ERROR,
                            // but TriggerSource below is still set.
                            result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.FAIL_DEVICE_ERROR;
                        }
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.FAIL_DEVICE_DISCONNECT;
                    }

                    // paramValue must be a boxed bool or these casts throw; for example true with
                    // hardware trigger support calls SetTriggerSelector(FrameStart, true), sets
                    // TriggerSource to Software and returns OK.
                    if ((bool)paramValue)
                    {
                        this.device.TriggerSource = CameraTriggerSourceEnum.Software;
                    }
                    else
                    {
                        this.device.TriggerSource = CameraTriggerSourceEnum.Line1;
                    }
                }
                else
                {
                    result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.FAIL_DEVICE_DISCONNECT;
                }
            }
            else
            {
                forwardToBase = true;
            }
            if (forwardToBase)
            {
                result = base.OnSetParamValue(paramName, param, paramValue);
            }
            return result;
        }
    }
}
