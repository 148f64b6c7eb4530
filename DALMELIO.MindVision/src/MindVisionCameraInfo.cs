/*
 * Holds one enumerated MindVision camera: the raw SDK device record plus the serial number, IP
 * text and SDK instance index that MindVisionHelper fills in during enumeration, and prints IP and
 * SN as its text form.
 */
using MVSDK;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.MindVision
{
    public class MindVisionCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        #region IGigECameraInfo

        public string SN { get; set; }

        #endregion

        #region IVPCameraInfo

        public int Index { get; set; }

        #endregion

        #region IGigECameraInfo

        public string IP { get; set; }

        #endregion

        /// <summary>
        /// MindVision相机信息
        /// </summary>
        public tSdkCameraDevInfo DeviceInfo { get; set; }

        #region private 方法

        /// <summary>
        /// 将uint类型的ip地址转换为string类型
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private static string ConvertIP(uint ip)
        {
            uint a1 = (ip & 0xFF000000) >> 24;
            uint a2 = (ip & 0x00FF0000) >> 16;
            uint a3 = (ip & 0x0000FF00) >> 8;
            uint a4 = ip & 0x000000FF;
            return string.Format("{0}.{1}.{2}.{3}", a1, a2, a3, a4);
        }

        #endregion

        #region public 方法

        /// <summary>
        /// Converty this instance to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "IP=" + IP + ",SN=" + SN;
        }

        #endregion
    }
}
