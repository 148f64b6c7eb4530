using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using ThridLibray;

namespace DALMELIO.TalvoDor
{
    /// <summary>
    /// Driver check, camera enumeration and the video-by-soft-trigger switch of the camera.
    /// </summary>
    internal static class TalvoDorCameraHelper
    {
        /// <summary>
        /// Read once per process from the Camera section; only the value 1 turns it on.
        /// </summary>
        public static readonly bool IsTalvoDorGrabVideoUseSoftTrigger =
            ResourceManager.GetValue("Camera", "IsTalvoDorGrabVideoUseSoftTrigger", 0) == 1;

        private static bool? _hasDriver;

        /// <summary>
        /// Checked once and cached for the process.
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue) { _hasDriver = DriverCheck.HasInstallProgram("MV Viewer"); }
                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// Never null; empty without the driver or when enumeration fails.
        /// </summary>
        public static IEnumerable<TalvoDorCameraInfo> GetCameraInfos()
        {
            var cameraInfos = new List<TalvoDorCameraInfo>();
            if (HasDriver)
            {
                try
                {
                    var deviceList = Enumerator.EnumerateDevices();
                    if (deviceList == null)
                    {
                        return cameraInfos;
                    }
                    foreach (var device in deviceList)
                    {
                        cameraInfos.Add(new TalvoDorCameraInfo(device));
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.VC, "Camera", "TalvoDor", "0x00700033", $"EnumerateDevices Error. Ex:{ex}");
                }
            }
            return cameraInfos;
        }
    }
}
