/*
 * Wraps a device-description struct as 3D camera info: it copies the struct's serial number and
 * device name into properties and formats the struct's fields for display.
 */
using System;
using BraveTro;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.ObvoToSExt
{
    internal class SizectorSInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }

        public string SN { get; }

        public String DeviceName { get; }

        public DeviceInfoStructType Info { get; }

        public SizectorSInfo(DeviceInfoStructType info)
        {
            this.Info = info;
            // IP starts out holding the serial number too, but unlike SN it keeps a setter and can
            // be changed later.
            IP = SN = info._DeviceSerialNumber;
            this.DeviceName = info._DeviceName;
        }
        public override string ToString()
        {
            return $"ObvoToS SN={Info.DeviceSerialNumber},DeviceName={Info.DeviceName},HWVersion={Info.HWVersion},FWVersion={Info._FWVersion},InterfaceType={Info.InterfaceType}";
        }
    }
}
