/*
 * Finds attached cameras through the BraveTro library and defines the camera device that moves its
 * stored settings to and from device parameters. Helper checks once whether a driver file is
 * present and keeps the result, and GetCameras builds a fresh library model, refreshes its device
 * list and returns one info entry per device index. Errors in GetCameras are logged rather than
 * thrown. Camera3DObvoToS plugs into Camera3DBase by supplying its setting and visitor types, and
 * it copies seven exposure and trigger values between the setting and the visitor. It reports the
 * stored serial number as the device address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

using BraveTro;
namespace DALMELIO.ObvoToSExt
{
    class Helper
    {
        /// <summary>
        /// Null until HasDriver is first read; after that it holds the cached result, so later
        /// changes to the file on disk are not seen.
        /// </summary>
        private static bool? _hasDriver;
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                    _hasDriver = CheckDriver();

                // The value was assigned just above when it was missing, so this returns the
                // checked result rather than the default.
                return _hasDriver.GetValueOrDefault();
            }
        }

        static private bool CheckDriver()
        {
            // Only tests that a file exists at this fixed path; nothing is loaded or queried.
            return File.Exists(@"C:\WINDOWS\system32\drivers\cyusb3.sys");
        }

        internal static IList<IVPCamera3DInfo> GetCameras()
        {
            // Returned even when an exception is caught, so callers get an empty or partial list
            // instead of an exception.
            List<IVPCamera3DInfo> list = new List<IVPCamera3DInfo>();
            try
            {
                var model = new BraveTro.ObvoToS(default(LogMediaType), 1, false);
                // The device list is refreshed before the count and the per-index info are read.
                model.UpdateDeviceList();
                var deviceCount = model.GetDeviceCount();
                for (int i = 0; i < deviceCount; i++)
                {
                    var info = model.GetDeviceInfo(i);
                    list.Add(new SizectorSInfo(info));
                    if (InstanceLogBase.IsInfoEnable)
                        RunningLog.WriteInfo(VPModule.CAMERA, "ObvoToSCamera3D", $"GetCameras IP={info.DeviceName}");
                }
            }
            catch (Exception ex)
            {
                // An exception at any index ends the loop, and entries added before it stay in the
                // returned list.
                RunningLog.WriteError(VPModule.CAMERA, "Camera3D", "ObvoToS", "0x00700033", $"Ex:{ex}");
            }
            return list;
        }
    }

    public class Camera3DObvoToS : Camera3DBase, IObvoToCamera, IStructuredLight3D, IMultiExposureCamera, IParameterControl
    {
        public Camera3DObvoToS() : base("ObvoToS")
        {
        }

        /// <summary>
        /// Fixed capability flags that don't depend on the setting or device state: sampling cycle
        /// and pixel format report true, batch points false.
        /// </summary>
        public bool IsSamplingCycleEnabled
        {
            get
            {
                return true;
            }
        }

        public bool IsBatchPointEnabled
        {
            get
            {
                return false;
            }
        }

        public bool IsPixelFormatEnabled
        {
            get
            {
                return true;
            }
        }

        public override DeviceTypeEnum DeviceType
        {
            get
            {
                return DeviceTypeEnum.Camera3DObvoToS;
            }
        }

        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Camera3DObvoToSSetting();
        }

        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            return new Camera3DObvoToSVisitor(this);
        }

        protected override void DownloadParamValueFromDevice()
        {
            var arg = Setting as Camera3DObvoToSSetting;
            // Each entry pairs a device parameter with the setting property its value is written
            // to and a label used for logging.
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DExposure2D, x => arg.ExposureIntensity2D = x, "DownloadParam ExposureIntensity2D");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DExposure3D1, x => arg.ExposureIntensity3D_1st = x, "DownloadParam ExposureIntensity3D_1st");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DExposure3D2, x => arg.ExposureIntensity3D_2nd = x, "DownloadParam ExposureIntensity3D_2nd");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DExposure3D3, x => arg.ExposureIntensity3D_3rd = x, "DownloadParam ExposureIntensity3D_3rd");
            TryGetParamValueFromVisitor<MPExposureModeType>(DeviceParameterEnum.Camera3DObvoToExposureMode, x => arg.ExposureMode = x, "DownloadParam ExposureMode");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DExposureNumber, x => arg.ExposureNumber = x, "DownloadParam ExposureNumber");
            TryGetParamValueFromVisitor<ObvoToSTriggerSource>(DeviceParameterEnum.Camera3DObvoToTriggerSource, x => arg.MPTriggerSource = x, "DownloadParam MPTriggerSource");
        }

        protected override void UploadParamValueToDevice()
        {
            var vs = this.Setting as Camera3DObvoToSSetting;
            // Mode, exposure count and trigger source are sent before the four intensity values,
            // which is a different order from the download above.
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DObvoToExposureMode, vs.ExposureMode, "UploadParam ExposureMode");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposureNumber, (int)vs.ExposureNumber, "UploadParam ExposureNumber");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DObvoToTriggerSource, vs.MPTriggerSource, "UploadParam MPTriggerSource");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure2D, vs.ExposureIntensity2D, "UploadParam ExposureIntensity2D");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D1, vs.ExposureIntensity3D_1st, "UploadParam ExposureIntensity3D_1st");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D2, vs.ExposureIntensity3D_2nd, "UploadParam ExposureIntensity3D_2nd");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D3, vs.ExposureIntensity3D_3rd, "UploadParam ExposureIntensity3D_3rd");
        }

        protected override string GetIP()
        {
            // The serial number serves as this camera's address wherever the base class asks for
            // an IP.
            return (Setting as Camera3DObvoToSSetting).SN;
        }
    }
}
