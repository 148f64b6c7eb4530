/*
 * Wraps a device descriptor as camera info by copying its serial number and index. When a GigE
 * lookup by that index returns data, it also takes the IP address from it. ToString flattens the
 * descriptor into one line.
 */
using DALMELIO.Models.Base.Specific.Device;
using ThridLibray;
namespace DALMELIO.TalvoDor
{
    class TalvoDorCameraInfo : IVPCameraInfo, IGigECameraInfo
    {

        public TalvoDorCameraInfo(IDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
            SN = deviceInfo.SerialNumber;
            Index = deviceInfo.Index;
            // Ip stays null when the lookup returns null, so a device without GigE data reports no
            // address.
            var gigInfo = Enumerator.GigeCameraInfo(deviceInfo.Index);
            if (gigInfo != null)
            {
                Ip = gigInfo.IpAddress;
            }

        }

        public string SN { get; }

        public int Index { get; }

        public IDeviceInfo DeviceInfo { get; }

        public string Ip { get; }

        string IGigECameraInfo.IP => Ip;

        public override string ToString()
        {
            return $"TalvoDor DeviceInfo:Name={DeviceInfo.Name}, "
                + $"Vendor={DeviceInfo.Vendor},ManufactureInfo={DeviceInfo.ManufactureInfo},"
                + $"Model={DeviceInfo.Model},Sn={SN},"
                + $"Version={DeviceInfo.Version},DeviceType={DeviceInfo.DeviceType},DeviceTypeEx={DeviceInfo.DeviceTypeEx},IP={Ip}";
        }

    }
}
