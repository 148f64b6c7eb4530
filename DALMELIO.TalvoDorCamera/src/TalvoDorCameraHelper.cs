/*
 * Finds connected TalvoDor cameras through the ThridLibray enumerator, but only when an
 * installed-driver check passes. The check runs once and its result is cached. A soft-trigger flag
 * is read once from configuration in the static constructor. Enumeration errors are logged rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Log;
using ThridLibray;
using DALMELIO.Models.Base.Specific.Device;
using System.Runtime.InteropServices;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core;

namespace DALMELIO.TalvoDorCamera
{
    class TalvoDorCameraHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetDllDirectory(string lpPathName);

        public static readonly bool IsTalvoDorGrabVideoUseSoftTrigger;
        /// <summary>
        /// Null until HasDriver is first read; after that it holds the cached check result.
        /// </summary>
        private static bool? _hasDriver;

        static TalvoDorCameraHelper()
        {
            // True only when the Camera setting equals 1; 0 is passed as the fallback value, which
            // gives false.
            IsTalvoDorGrabVideoUseSoftTrigger = ResourceManager.GetValue("Camera", "IsTalvoDorGrabVideoUseSoftTrigger", 0) == 1;
        }

        public static bool HasDriver
        {
            get
            {
                // The installed-program lookup for "MV Viewer" runs on the first read only; later
                // reads reuse the cached answer.
                if (!_hasDriver.HasValue) { _hasDriver = DriverCheck.HasInstallProgram("MV Viewer"); }
                return _hasDriver.Value;
            }
        }

        public static IEnumerable<TalvoDorCameraInfo> GetCameraInfos()
        {
            List<TalvoDorCameraInfo> cameraInfos = new List<TalvoDorCameraInfo>();
            if (HasDriver)
            {
                try
                {
                    List<IDeviceInfo> deviceList = Enumerator.EnumerateDevices();
                    if (deviceList == null)
                    {
                        // A null device list is treated as no cameras and returns the empty list.
                        return cameraInfos;
                    }

                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        IDeviceInfo device = deviceList[i];
                        cameraInfos.Add(new TalvoDorCameraInfo(device));

                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.VPEngine, "TalvoDor", "Get camera infos " + device.Name + ".");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged with its code, and the method still returns the cameras
                    // added before the exception.
                    RunningLog.WriteError(VPModule.VPEngine, "Camera", "TalvoDor", "0x00700033", $"EnumerateDevices Error. Ex:{ex}");
                }
            }

            // Without the driver this list is empty.
            return cameraInfos;
        }
    }
}
