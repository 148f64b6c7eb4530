/*
 * Detects whether the capture program needed by LVM cameras is installed and lists the connected
 * cameras through the QuatanoSensorNet SDK. HasDriver runs its install check once and caches the
 * answer in _hasDriver, logging an error the first time the answer is false. GetCameras
 * initializes the SDK, receives a native pointer to an array of lvm_cam_info_t records plus a
 * count, and copies each record into an LVM3DeviceInfo. The heartbeat interval and timeout are
 * read from the Camera3D resource section, with defaults of 5000 and 20000.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BriveDor;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.LVM
{
    public static class LVM3DHelper
    {
        /// <summary>
        /// Null until HasDriver is first read; it then holds the cached result, so the install
        /// check and the error log each run at most once.
        /// </summary>
        private static bool? _hasDriver;

        /// <summary>
        /// Gets whether the 3D camera driver has been installed.
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = DriverCheck.HasInstallProgram("Capture");
                    if (!_hasDriver.Value)
                    {
                        RunningLog.WriteError(VPModule.VPCamera3D, "Camera3D", "LVM",
                             "0x0070003F", "Camera LVM not installed");
                    }
                }

                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// Gets all the cameras.
        /// </summary>
        /// <returns></returns>
        public static IList<IVPCamera3DInfo> GetCameras()
        {
            QuatanoSensorNet.InitSDK("LVMCameraLOG", null);
            int count = 0;
            var infos = new List<IVPCamera3DInfo>();
            var caminfo = new lvm_cam_info_t[128];
            System.IntPtr caninfoptr = new System.IntPtr() ;
            // The SDK sets the pointer to the start of a contiguous native record array and sets
            // count. If count stays 0, the loop is skipped and an empty list is returned.
            QuatanoSensorNet.GetCameraInfo(ref caninfoptr, ref count);
            for (int i = 0; i < count; i++)
            {
                // Each record sits at the base pointer plus i times the marshalled record size.
                // For example, if the struct marshals to 100 bytes, record 2 is read at offset
                // 200.
                caminfo[i] = (lvm_cam_info_t)Marshal.PtrToStructure(caninfoptr + i * Marshal.SizeOf(typeof(lvm_cam_info_t)), typeof(lvm_cam_info_t));
                infos.Add(new LVM3DeviceInfo() { IP = caminfo[i].ip, SN = caminfo[i].sn, ModelName = caminfo[i].model });
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.VPCamera3D, "LVM",
                          "GetCameras IP=" + caminfo[i].ip + ", SN=" + caminfo[i].sn + ".");
                }
            }

            return infos;

        }


        /// <summary>
        /// Check camera heartbeat intervals.
        /// </summary>
        public static int CameraHeartbeatInterval { get; } =
             ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatInterval", 5000);

        /// <summary>
        /// Camera heartbeat timeout.
        /// </summary>
        public static int CameraHeartbeatTimeout { get; } =
            ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatTimeout", 20000);

        public static int LVMQuatanoSensor { get; }
    }
}
