/*
 * Holds the IP address that identifies one LMI sensor, and ToString gives the text used in
 * connection log messages.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.LMI.Models.Device
{
    internal class LmiDeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }
        public LmiDeviceInfo(string ip) {
            IP = ip;
        }
        public override string ToString() {
            return $"Lmi3D IP={IP}";
        }
    }
}
