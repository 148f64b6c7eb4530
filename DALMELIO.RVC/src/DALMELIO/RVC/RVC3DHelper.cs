/*
 * Static helpers for the SDK: a cached check for an installed driver, heartbeat timings read from
 * the Camera resource section, and device enumeration that turns each valid, connectable device
 * into an RVC3DDeviceInfo.
 */
using System.Collections.Generic;
using RVC_CSharp;
using DALMELIO.Core;
using Enums = DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.RVC
{
    public static class RVC3DHelper
    {
        private static bool? _hasDriver;

        /// <summary>
        /// The driver lookup runs only on the first read. Later reads return the cached result and
        /// log an error each time it is false.
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (_hasDriver == null)
                    _hasDriver = DriverCheck.HasInstallProgram("RVCManager");
                else if (!_hasDriver.Value)
                    RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x0070003F", "Load driver failed.");
                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// Both timings are read once at type initialization; 5000 and 20000 ms are the defaults
        /// passed to the lookup.
        /// </summary>
        public static int HeartBeatInterval { get; } = ResourceManager.GetValue<int>("Camera", "3DCameraHeartBeatInterval", 5000);

        public static int HeartBeatTimeout { get; } = ResourceManager.GetValue<int>("Camera", "3DCameraHeartbeatTimeout", 20000);

        public static IList<IVPCamera3DInfo> GetCameras()
        {
            var list = new List<IVPCamera3DInfo>();
            Device[] deviceList = RVC_CSharp.System.ListDevices(SystemListDeviceType.X2, 100);

            foreach (var device in deviceList)
            {
                // Devices that are invalid or cannot connect are skipped. The SDK's port field
                // becomes IP, which Connect later matches on when it re-enumerates.
                if (device.IsValid() && device.CheckCanConnected())
                {
                    DeviceInfo info = new DeviceInfo();
                    device.GetDeviceInfo(out info);
                    list.Add(new RVC3DDeviceInfo()
                    {
                        IP = info.port,
                        SN = info.sn,
                        DeviceName = info.name,
                        Info = info,
                        _device = device
                    });

                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(Enums.VPModule.Common, "RVC", "GetCameras IP=" + info.port + ", SN=" + info.sn + ".");
                    }
                }
            }
            // When no camera is found, the SDK is shut down and an empty list is returned; Connect
            // treats an empty list as a failed re-enumeration.
            if (list.Count == 0)
            {
                RunningLog.WriteError(Enums.VPModule.Common, "Camera3D", "RVC", "0x00700033", "No camera find.");

                RVC_CSharp.System.Shutdown();
            }
            return list;
        }
    }
}
