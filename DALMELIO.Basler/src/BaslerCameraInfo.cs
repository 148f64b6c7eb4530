/*
 * Copies the descriptive fields of a pylon camera info into strings once, at construction. The
 * serial number is read directly, so a failure there propagates out of the constructor. All other
 * fields go through a guarded lookup that turns any failure into an empty string. The original
 * info object is kept for later device creation.
 */
using Basler.Pylon;
using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Basler
{
    internal class BaslerCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        public BaslerCameraInfo(ICameraInfo cameraInfo)
        {
            CameraInfo = cameraInfo;

            // Read without the guard: if the serial-number key fails, construction throws instead
            // of storing an empty string.
            SN = cameraInfo[CameraInfoKey.SerialNumber];

            Vendor = GetInfoValue(cameraInfo, CameraInfoKey.VendorName);
            Model = GetInfoValue(cameraInfo, CameraInfoKey.ModelName);
            DeviceVersion = GetInfoValue(cameraInfo, CameraInfoKey.DeviceVersion);
            Ip = GetInfoValue(cameraInfo, CameraInfoKey.DeviceIpAddress);
            DeviceType = GetInfoValue(cameraInfo, CameraInfoKey.DeviceType);
        }


        /// <summary>
        /// SN号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 索引Index
        /// </summary>
        public int Index { get; set; }

        public ICameraInfo CameraInfo { get;}

        public string Vendor { get; }

        public string Model { get; }

        public string DeviceVersion { get; }

        public string Ip { get; }

        public string DeviceType { get; }

        /// <summary>
        /// Exposes the same stored address through the GigE interface, so both views of the object
        /// always agree.
        /// </summary>
        string IGigECameraInfo.IP => Ip;

        /// <summary>
        /// 获取相机描述
        /// </summary>
        /// <returns>返回设备基本信息</returns>
        public override string ToString()
        {
            // For example, it yields "Basler
            // DeviceInfo:Vendor=V,Model=M,Sn=S,DeviceVersion=D,DeviceType=T,IP=" when the IP
            // lookup returned empty.
            return "Basler DeviceInfo:Vendor=" + Vendor + ",Model=" + Model + ",Sn=" + SN + ",DeviceVersion=" + DeviceVersion + ",DeviceType=" + DeviceType + ",IP=" + Ip;
        }

        private string GetInfoValue(ICameraInfo cameraInfo, string key)
        {
            try
            {
                // Any exception from the pylon indexer, such as a key the device does not report,
                // is swallowed and the method falls through to the empty string.
                return cameraInfo[key];
            }
            catch { ; }

            return string.Empty;
        }
    }
}
