/*
 * Holds the identity of one found 3D camera (index, IP, serial, model, firmware and maker) as the
 * info object that Dorderix3DVisitor passes to the Dorderix3DDevice constructor.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 海康3D设备信息    
    /// </summary>
    internal class Dorderix3DDeviceInfo : IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }
        public string SN { get; set; }
        public string ModelName { get; set; }
        public string DeviceVersion { get; set; }//固件版本
        public string ManufacturerName { get; set; }//制造商信息
        /// <summary>
        /// Index is not included in the text, and a null field shows as empty because string
        /// concatenation treats null as "".
        /// </summary>
        public override string ToString()
        {
            return "Dorderix3D SN=" + this.SN + ",IP=" + this.IP +
                ", ModelName=" + this.ModelName + ",DeviceVersion=" + this.DeviceVersion+ ",ManufacturerName=" + this.ManufacturerName;
        }
    }
}
