/*
 * Holds one sensor's connection and identity details and starts from built-in defaults that the
 * helper and visitor also read. The port is kept as text and turned into a number only by
 * GetPortAsUshort. Clone builds an independent instance carrying the same values.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.ZendaDex
{
    /// <summary>
    /// ZendaDex 3D Device Information - Implements IVPCamera3DInfo for ZendaDex sensors
    /// </summary>
    public class ZendaDex3DDeviceInfo : IVPCamera3DInfo
    {
        public static class Defaults
        {
            public const string IP = "192.168.178.200"; // ZendaDex default IP
            public const string PORT = "40";
            public const string MODEL_NAME = "ZendaDex 3D";
            public const string MANUFACTURER_NAME = "ZendaDex";
            public const int INDEX = 0; // First sensor
        }

        /// <summary>
        /// With the defaults this is "ZendaDex ZendaDex 3D".
        /// </summary>
        public string Name => ManufacturerName + " " + ModelName;
        public int Index { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string locatIP { get; set; }
        public string SN { get; set; }
        public string ModelName { get; set; }
        public string DeviceVersion { get; set; }
        public string ManufacturerName { get; set; }

        /// <summary>
        /// Gets port as ushort for ZendaDex API
        /// </summary>
        public ushort GetPortAsUshort()
        {
            // Null, empty, non-numeric or out-of-range text falls back to the default port: "40"
            // gives 40, while "abc" or "70000" also gives 40.
            if (!ushort.TryParse(Port, out ushort portValue))
                return ushort.Parse(Defaults.PORT);
            return portValue;
        }

        /// <summary>
        /// SN, DeviceVersion and locatIP stay null here until something fills them, such as the
        /// helper's UpdateDeviceInfo.
        /// </summary>
        public ZendaDex3DDeviceInfo()
        {
            // Set defaults
            IP = Defaults.IP;
            Port = Defaults.PORT;
            ModelName = Defaults.MODEL_NAME;
            ManufacturerName = Defaults.MANUFACTURER_NAME;
            Index = Defaults.INDEX; // First sensor
        }

        /// <summary>
        /// Copies all eight stored properties; Name is computed from two of them, so it matches on
        /// the copy as well.
        /// </summary>
        public ZendaDex3DDeviceInfo Clone()
        {
            return new ZendaDex3DDeviceInfo
            {
                IP = IP,
                Port = Port,
                ModelName = ModelName,
                ManufacturerName = ManufacturerName,
                Index = Index,
                SN = SN,
                DeviceVersion = DeviceVersion,
                locatIP = locatIP
            };
        }

        public override string ToString()
        {
            // Port and Index are not shown, so two infos differing only in those print the same
            // text.
            return $"ZendaDex3D SN={SN}, IP={IP}, ModelName={ModelName}";
        }
    }
}
