/*
 * Shared helpers for the Wonsor SDK. A static constructor reads heartbeat and recovery timings
 * from the Camera3D resources. HasDriver initialises the native library, and GetCamera turns the
 * SDK's network scan string into device info objects, one per entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using WSDevice = Wonsor.WSWrapper;

namespace DALMELIO.Wonsor
{
    public static class Wonsor3DHelper
    {
        /// <summary>
        /// Null until an initialisation succeeds; a failed attempt leaves it null, so the next
        /// HasDriver read tries again.
        /// </summary>
        private static bool? _hasDriver;
        /// <summary>
        /// One parsed scan entry; both fields stay null when the entry doesn't split into exactly
        /// two parts.
        /// </summary>
        public struct IpInfo
        {
            public string localIp;
            public string cameraIp;
        }


        public static int CameraHeartbeatTimeout { get; }

        public static int CameraHeartbeatInterval { get; }

        public static int DelayofRecoverLostConectionCheck { get; }


        static Wonsor3DHelper()
        {
            // Read once and used as milliseconds: the timeout is compared with elapsed
            // TotalMilliseconds, and the other two are passed to Timer.Change.
            CameraHeartbeatTimeout = ResourceManager.GetValue("Camera3D", "3DCameraHeartbeatTimeout", 20000);
            CameraHeartbeatInterval = ResourceManager.GetValue("Camera3D", "3DCameraHeartbeatInterval", 5000);
            DelayofRecoverLostConectionCheck = ResourceManager.GetValue("Camera3D", "DelayofRecoverLostConectionCheck",60000);
        }

        /// <summary>
        /// 驱动是否已经安装
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if(!_hasDriver.HasValue)
                {
                    try
                    {
                        WSDevice.LS_LibINIT();
                        _hasDriver = true;
                    }
                    catch
                    {
                        RunningLog.WriteError(VPModule.None, "Camera3D", "Wonsor", "0x0070003F", "LoadDriver Failed");
                    }
                }
                // False whenever initialisation has not yet succeeded.
                return _hasDriver.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Treats only error code 0 as success.
        /// </summary>
        public static bool IsOk(int errorCode)
        {
            return (errorCode == 0);
        }

        internal static IList<IVPCamera3DInfo> GetCamera()
        {
            List<IVPCamera3DInfo> ret = new List<IVPCamera3DInfo>();
            // Decodes the native pointer as an ANSI string before parsing.
            IpInfo[] ipList = AnalysisIpInfos(Marshal.PtrToStringAnsi(WSDevice.LS_INIT_DetectNetCams())); //设备查询可加延迟，确定设备网络正常
            for (int i = 0; i < ipList.Length; i++)
            {
                // The scan supplies only the camera and local addresses; Index, SN and the other
                // fields stay unset.
                ret.Add(new Wonsor3DDeviceInfo
                {
                    IP = ipList[i].cameraIp,
                    locatIP = ipList[i].localIp
                });
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.None, "Wonsor", "GetCamera IP=" + ipList[i].cameraIp + ", locatIP=" + ipList[i].localIp + ".");
                }
            }
            return ret;
        }
        static IpInfo[] AnalysisIpInfos(string ips)
        {
            string[] itemIp = ips.Split(new string[] { "###" }, StringSplitOptions.RemoveEmptyEntries);
            IpInfo[] ipList = new IpInfo[itemIp.Length];
            for (int i = 0; i < itemIp.Length; i++)
            {
                string item = itemIp[i];
                item = item.Trim();
                if (item.Length == 0)
                    continue;
                string[] info = item.Split(new string[] { "@@@" }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (info.Length == 2)
                {
                    ipList[i].localIp = info[1];
                    string[] camera = info[0].Split(new string[] { "(" }, StringSplitOptions.RemoveEmptyEntries);
                    ipList[i].cameraIp = camera[0];
                    continue;
                }
            }

            return ipList;
        }
    }
}
