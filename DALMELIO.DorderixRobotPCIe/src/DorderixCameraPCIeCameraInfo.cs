/*
 * Holds what is known about one camera reached through a frame-grabber card: the card's index, IDs
 * and names, and the camera's index, IDs, names, vendor, version and connection type. The copy
 * constructor copies every property one by one, so the new object has its own instance. All fields
 * are strings, enums or uints, so the copy shares no mutable state with the source.
 */
namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// DorderixCameraPCIeInfo casts these values to int and matches on them, so renumbering a
    /// member changes which case it hits there. UnKnown = 0 is also what DeviceType holds when it
    /// is never set.
    /// </summary>
    internal enum DorderixCameraPCIeTypeEnum
    {
        UnKnown = 0,
        GEV = 1,
        U3V = 2,
        CameraLink = 3,
        CXP = 4,
        XoF = 5
    }
    internal class DorderixCameraPCIeCameraInfo
    {
        /// <summary>
        /// 图像采集卡索引
        /// </summary>
        public uint CardIndex { get; set; }
        public string CardID { get; set; }

        public string CardSerialNo { get; set; }

        public string CardDisplayName { get; set; }

        public string CardModelName { get; set; }

        /// <summary>
        /// 用户自定义名称
        /// </summary>
        public string CardUserDefineName { get; set; }

        public DorderixCameraPCIeTypeEnum DeviceType { get; set; }
        /// <summary>
        /// 相机索引
        /// </summary>
        public uint CameraIndex { get; set; }
        public string CameraID { get; set; }        

        public string CameraModelName { get; set; }


        public string CameraSerialNo { get; set; }

        /// <summary>
        /// 相机用户自定义名称
        /// </summary>
        public string CameraUserDefineName { get; set; }

        public string VendorName { get;set; }

        public string DeviceVersion { get; set; }
        public DorderixCameraPCIeCameraInfo() { }

        /// <summary>
        /// Dereferences fGCameraInfo at once, so a null argument throws NullReferenceException. A
        /// property added to the class must also be copied here, or the copy leaves it at its
        /// default.
        /// </summary>
        public DorderixCameraPCIeCameraInfo(DorderixCameraPCIeCameraInfo fGCameraInfo)
        {
            CardIndex = fGCameraInfo.CardIndex;
            CardID = fGCameraInfo.CardID;
            CardSerialNo = fGCameraInfo.CardSerialNo;
            CardDisplayName = fGCameraInfo.CardDisplayName;
            CardModelName = fGCameraInfo.CardModelName;
            CardUserDefineName = fGCameraInfo.CardUserDefineName;
            DeviceType = fGCameraInfo.DeviceType;
            CameraIndex = fGCameraInfo.CameraIndex;
            CameraID = fGCameraInfo.CameraID;
            CameraModelName = fGCameraInfo.CameraModelName;
            CameraSerialNo = fGCameraInfo.CameraSerialNo;
            CameraUserDefineName = fGCameraInfo.CameraUserDefineName;
            VendorName = fGCameraInfo.VendorName;
            DeviceVersion=fGCameraInfo.DeviceVersion;
        }

    }
}
