/*
 * Wraps one enumerated device, copying its serial number and index. It then looks up GigE details
 * by that same index to fill in the IP address. When that lookup returns null, Ip stays null.
 */
using System;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using ThridLibray;

namespace DALMELIO.TalvoDorCamera
{
    class TalvoDorCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        public TalvoDorCameraInfo(IDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
            SN = deviceInfo.SerialNumber;
            Index = deviceInfo.Index;
            IGigeDeviceInfo igigeDevice = ThridLibray.Enumerator.GigeCameraInfo(deviceInfo.Index);
            if (igigeDevice != null)
            {
                Ip = igigeDevice.IpAddress;
            }
        }

        public string SN { get; }

        public int Index { get; }

        public IDeviceInfo DeviceInfo { get; }

        public string Ip { get; }

        /// <summary>
        /// Explicit interface member that returns the same Ip value to IGigECameraInfo callers.
        /// </summary>
        string IGigECameraInfo.IP => this.Ip;

        /// <summary>
        /// Builds a one-line description from the device fields; Ip may print as empty.
        /// </summary>
        public override string ToString()
        {
            return "TalvoDor DeviceInfo:Name=" + DeviceInfo.Name + ", Vendor=" + DeviceInfo.Vendor
                + ",ManufactureInfo=" + DeviceInfo.ManufactureInfo + ",Model=" + DeviceInfo.Model
                + ",Sn=" + this.SN + ","
                + $"Version={DeviceInfo.Version},DeviceType={DeviceInfo.DeviceType},DeviceTypeEx={DeviceInfo.DeviceTypeEx},IP={Ip}";
        }
    }
}
