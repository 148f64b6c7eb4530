/*
 * Holds the serial number, key and IP text that identify one discovered Do3Think camera, and
 * prints them as "IP=…,SN=…". A private helper formats a packed 32-bit address as dotted text.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Do3Think
{
    public class Do3ThinkCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 相机KEY
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }

        private static string ConvertIP(uint ip)
        {
            uint ip0 = ((ip & 0xff000000) >> 24);
            uint ip1 = ((ip & 0x00ff0000) >> 16);
            uint ip2 = ((ip & 0x0000ff00) >> 8);
            uint ip3 = (ip & 0x000000ff);

            return string.Format("{0}.{1}.{2}.{3}", ip0, ip1, ip2, ip3);
        }

        public override string ToString()
        {
            return "IP=" + IP + ",SN=" + SN;
        }
    }
}
