/*
 * Static helpers for the LMI SDK: a lazily checked driver flag, heartbeat and emulator settings
 * read once from configuration, and discovery of the sensors visible to a temporary GoSystem.
 */
using System.Collections.Generic;

using Lmi3d.GoSdk;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;


namespace DALMELIO.LMI.Models.Device
{
    public static class LMIHelper
    {
        /// <summary>
        /// Stays null until construction succeeds. A KException leaves it null, so each later read
        /// retries, and HasDriver reports false in the meantime. Other exception types are not
        /// caught.
        /// </summary>
        private static bool? _hasDriver;
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    try
                    {
                        GoSdkLib.Construct();
                        Lmi3d.Zen.KApiLib.Construct();
                        _hasDriver = true;
                    }
                    catch (Lmi3d.Zen.KException ex)
                    {
                        var s = ex.Status;
                        RunningLog.WriteError(VPModule.Device, "Camera3D", "LMI", "0x0070003F", $"Load LoadDriver Assembly Error.Name={s.Name},Value={s.Value}.Error:{ex}.");
                    }
                }
                return _hasDriver.GetValueOrDefault();
            }
        }

        public static bool IsLMIGoEmulator { get; }

        public static int CameraHeartbeatInterval { get; }
        public static int CameraHeartbeatTimeout { get; }


        static LMIHelper()
        {
            // Read once per process. The emulator flag is on only when the value equals 1, and the
            // heartbeat values are milliseconds with defaults 5000 and 20000.
            IsLMIGoEmulator = ResourceManager.GetValue<int>("Camera3D", "IsLMIGoEmulator", 0) == 1;
            CameraHeartbeatInterval = ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatInterval", 5000);
            CameraHeartbeatTimeout = ResourceManager.GetValue<int>("Camera3D", "3DCameraHeartbeatTimeout", 20000);
        }

        /// <summary>
        /// Returns one LmiDeviceInfo per discovered sensor. On a KException it logs the error and
        /// returns the entries collected so far, possibly none. The GoSystem is disposed before
        /// returning.
        /// </summary>
        public static IList<IVPCamera3DInfo> GetCameras()
        {
            List<IVPCamera3DInfo> ports = new List<IVPCamera3DInfo>();
            using (var sys = new GoSystem())
            {
                try
                {
                    var count = sys.SensorCount;
                    for (uint i = 0; i < count; i++)
                    {
                        var info = sys.GetSensor(i);
                        var ip = info.Address().Address.ToString();
                        ports.Add(new LmiDeviceInfo(ip));
                        if (RunningLog.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Device, "LMI", $"Get camera IP={ip}.");
                        }
                    }
                }
                catch (Lmi3d.Zen.KException ex)
                {
                    var s = ex.Status;
                    RunningLog.WriteError(VPModule.Device, "Camera3D", "LMI", "0x00700033", $"Name={s.Name},Value={s.Value}.Error:{ex}");
                }
            }
            return ports;
        }
    }
}
