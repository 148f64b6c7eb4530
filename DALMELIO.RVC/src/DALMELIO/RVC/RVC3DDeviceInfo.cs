/*
 * Holds one enumerated camera's IP, serial, name, SDK device info and device handle, as filled in
 * by GetCameras; ToString builds the text used in log messages.
 */
using System;
using RVC_CSharp;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.RVC
{
    internal class RVC3DDeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }
        public string SN { get; set; }

        public string DeviceName { get; set; }

        public DeviceInfo Info { get; set; }
        public Device _device { get; set; }

        public override string ToString()
        {
            return "RVC3D IP=" + IP + " SN=" + SN + " ModelName=" + DeviceName;
        }
    }
}
