/*
 * Shared helper for the ZendaDex camera code. It checks once whether the vendor kit is installed,
 * reports a single default camera when it is, validates an address by format and ping, and keeps
 * one Sensor per IP address in a static dictionary guarded by one lock. GetOrCreateSensor fills
 * that dictionary and RemoveSensor disconnects, disposes and drops an entry. UpdateDeviceInfo
 * copies model, serial number and firmware from a live sensor into an info object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.ZendaDex
{
    internal static class ZendaDex3DHelper
    {
        /// <summary>
        /// Also serves as the ping timeout in milliseconds in TestIP, so a silent address blocks
        /// for about one second.
        /// </summary>
        public const int CameraHeartbeatInterval = 1000;
        public const int CameraHeartbeatTimeout = 5000;
        public const int DelayofRecoverLostConectionCheck = 5000;

        private static readonly Dictionary<string, Zendadex.Sample.Sensor> _sensorInstances = new Dictionary<string, Zendadex.Sample.Sensor>();
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Null until HasDriver is first read; after that the stored result is returned, so a kit
        /// installed later is not noticed until the process restarts.
        /// </summary>
        private static bool? _hasDriver;
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    _hasDriver = CheckDriver();
                }
                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// Both the "not installed" path and any exception from the lookup are logged under the
        /// same code and give false, so HasDriver does not pass on errors from the lookup.
        /// </summary>
        private static bool CheckDriver()
        {
            try
            {
                // Check if ZendaDex SDK is installed
                if (DALMELIO.Models.Base.Specific.Device.DriverCheck.HasInstallProgram("ZendaDex DevKit"))
                {
                    return true;
                }

                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Vision, "Camera3D", "ZendaDex", "0x0070003F", "ZendaDex DevKit not installed");
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Vision, "Camera3D", "ZendaDex", "0x0070003F", $"ZendaDex check driver failed.Ex:{ex}");
            }

            return false;
        }

        public static bool IsOk(int errorCode)
        {
            return errorCode == 0;
        }

        /// <summary>
        /// No network discovery happens: with the driver present the list holds one default info
        /// (default IP and port), otherwise it is empty; the caller never gets null.
        /// </summary>
        internal static IList<IVPCamera3DInfo> GetCamera()
        {
            List<IVPCamera3DInfo> cameras = new List<IVPCamera3DInfo>();

            try
            {
                if (!HasDriver)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Vision, "Camera3D", "ZendaDex", "0x00700033", "Driver not available");
                    return cameras;
                }

                // Return a default ZendaDex 3D camera
                var device = new ZendaDex3DDeviceInfo();
                cameras.Add(device);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Vision, "Camera3D", "ZendaDex", "0x00700033", $"Get camera list failed: {ex.Message}");
            }

            return cameras;
        }

        /// <summary>
        /// Each field is overwritten only when its API call returns 0, so a failed call leaves the
        /// previous value in place; exceptions are logged rather than thrown.
        /// </summary>
        private static void UpdateDeviceInfo(Zendadex.Sample.Sensor sensor, ZendaDex3DDeviceInfo deviceInfo)
        {
            try
            {
                if (Zendadex.Api.GetSensorModelName(sensor._sensorObject, out string modelName, out var _) == 0)
                {
                    deviceInfo.ModelName = modelName;
                }

                if (Zendadex.Api.GetSensorSerialNumber(sensor._sensorObject, out string serialNumber) == 0)
                {
                    deviceInfo.SN = serialNumber;
                }

                if (Zendadex.Api.GetSensorFirmwareVersion(sensor._sensorObject, out string version) == 0)
                {
                    deviceInfo.DeviceVersion = version;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Vision, "Camera3D", "ZendaDex", "0x00700033", $"Failed to get device info: {ex.Message}");
            }
        }

        /// <summary>
        /// Format is checked before pinging, so malformed text never reaches Ping; any exception
        /// during the ping counts as unreachable.
        /// </summary>
        private static bool TestIP(string ipAddress)
        {
            if (!IsValidIPAddress(ipAddress))
            {
                return false;
            }

            try
            {
                using (Ping ping = new Ping())
                {
                    var reply = ping.Send(ipAddress, CameraHeartbeatInterval);
                    return reply != null && reply.Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool IsValidIPAddress(string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                return false;
            }

            var parts = ipAddress.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }

            return parts.All(part =>
            {
                byte b;
                return byte.TryParse(part, out b) && b >= 0 && b <= 255;
            });
        }

        /// <summary>
        /// For a ushort only 0 fails this test.
        /// </summary>
        private static bool IsValidPort(ushort port)
        {
            return port >= 1 && port <= 65535;
        }

        /// <summary>
        /// Validate device settings and test connection
        /// </summary>
        internal static bool ValidateDeviceSettings(ZendaDex3DDeviceInfo settings, out string errorMessage)
        {
            // Checks run null, then format, then ping, and the first failure sets the message and
            // stops; the ping makes this call block for up to one second.
            errorMessage = string.Empty;

            if (settings == null)
            {
                errorMessage = "Settings object is null";
                return false;
            }

            if (!IsValidIPAddress(settings.IP))
            {
                errorMessage = $"Invalid IP address: {settings.IP}";
                return false;
            }

            if (!TestIP(settings.IP))
            {
                errorMessage = $"Cannot connect to IP address: {settings.IP}";
                return false;
            }

            return true;
        }

        public static Zendadex.Sample.Sensor GetOrCreateSensor(ZendaDex3DDeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
            {
                return null;
            }

            lock (_lockObject)
            {
                // The cache key is the IP alone, so infos that share an IP but differ in Index or
                // port get the sensor created first.
                if (_sensorInstances.TryGetValue(deviceInfo.IP, out var existingSensor))
                {
                    return existingSensor;
                }

                using (var sensorManager = new Zendadex.Sample.SensorManager(false))
                {
                    var newSensor = sensorManager.CreateSensor(deviceInfo.Name, deviceInfo.Index, deviceInfo.IP, deviceInfo.GetPortAsUshort());
                    // The sensor is stored before being returned, so later calls with the same IP
                    // reuse it instead of creating another.
                    _sensorInstances[deviceInfo.IP] = newSensor;
                    return newSensor;
                }
            }
        }

        /// <summary>
        /// A null ip makes the dictionary lookup throw ArgumentNullException; an unknown ip does
        /// nothing.
        /// </summary>
        public static void RemoveSensor(string ip)
        {
            lock (_lockObject)
            {
                if (_sensorInstances.TryGetValue(ip, out var sensor))
                {
                    try
                    {
                        sensor.Disconnect();
                        sensor.Dispose();
                    }
                    catch { }
                    // Errors from Disconnect or Dispose are swallowed, so the entry is removed
                    // even when cleanup fails.
                    _sensorInstances.Remove(ip);
                }
            }
        }
    }
}
