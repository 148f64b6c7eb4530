/*
 * Adapts a DorderixCameraPCIeCameraInfo to the program's IVPCameraInfo and IGigECameraInfo
 * interfaces. The constructor copies camera-side fields into the interface properties and keeps
 * the passed object itself, not a copy, as CameraInfo. ToString builds a one-line description from
 * both.
 */
using DALMELIO.Models.Base.Specific.Device;
using System;

namespace DALMELIO.DorderixRobotPCIe
{
    internal class DorderixCameraPCIeInfo : IVPCameraInfo, IGigECameraInfo
    {
        public string SN { get; set; }
        public int Index { get; set; }
        public string IP { get; set; }
        public string PortID { get; set; }

        public string UserDefineName { get; }

        public string ManufacturerName { get; }

        public string ModelName { get; }

        public DorderixCameraPCIeCameraInfo CameraInfo { get; }

        public string DeviceVersion { get;}

        public DorderixCameraPCIeInfo(DorderixCameraPCIeCameraInfo cCameraInfo)
        {
            CameraInfo = cCameraInfo;
            // CameraIndex is a uint; in an unchecked context a value above int.MaxValue wraps to a
            // negative Index.
            Index = (int)cCameraInfo.CameraIndex;
            IP = "";
            ManufacturerName = cCameraInfo.VendorName;
            DeviceVersion = cCameraInfo.DeviceVersion;
            ModelName = cCameraInfo.CameraModelName;
            UserDefineName = cCameraInfo.CameraUserDefineName;
            // CameraInfo is the same object as cCameraInfo, so each case writes back the value it
            // matched and DeviceType ends as it started. UnKnown, XoF and values outside the enum
            // match no case and are left untouched.
            switch ((int)cCameraInfo.DeviceType)
            {
                case (int)DorderixCameraPCIeTypeEnum.CXP:    
                    CameraInfo.DeviceType = DorderixCameraPCIeTypeEnum.CXP;
                    break;
                case (int)DorderixCameraPCIeTypeEnum.GEV:
                    CameraInfo.DeviceType = DorderixCameraPCIeTypeEnum.GEV;
                    break;
                case (int)DorderixCameraPCIeTypeEnum.U3V:
                    CameraInfo.DeviceType = DorderixCameraPCIeTypeEnum.U3V;
                    break;
                case (int)DorderixCameraPCIeTypeEnum.CameraLink:
                    CameraInfo.DeviceType = DorderixCameraPCIeTypeEnum.CameraLink;
                    break;
            }
            // SN is taken from CameraID, not from CameraSerialNo.
            SN = cCameraInfo.CameraID;
        }

        public override string ToString()
        {
            // The text labelled "Card UserDefineName" takes CardDisplayName. A null string
            // concatenates as empty, so a missing field leaves an empty value after its label.
            return "DorderixCamera DeviceInfo:CardModel = " + CameraInfo.CardModelName
                +",CardSerialNo = " + CameraInfo.CardSerialNo
                + ",Card UserDefineName="+CameraInfo.CardDisplayName
                + ",Camera Model=" + CameraInfo.CameraModelName
                + ", ManufactureInfo=" + ManufacturerName
                + ",Sn=" + SN + ","
                + string.Format("DeviceVersion={0},DeviceType={1},Camera UserDefineName={2}", DeviceVersion, CameraInfo.DeviceType,CameraInfo.CameraUserDefineName);
        }
    }
}
