using MvCamCtrl.NET;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //The hikvision camera info.
    internal class DorderixCameraInfo : IVPCameraInfo, IGigECameraInfo
    {
        //
        // Summary:
        //The SN of the DorderixCamera.
        public string SN { get; set; }

        //
        // Summary:
        //The index in the DorderixCameraInfo collections. for USB camera.
        public int Index { get; set; }

        //
        // Summary:
        //The origin camera info.
        public CCameraInfo CCameraInfo { get; }

        //
        // Summary:
        //The dorderixCamera type
        public DorderixCameraTypeEnum DeviceType { get; }

        //
        // Summary:
        //Only GigE type has the value
        public string IP { get; }

        //
        // Summary:
        //The user define name.
        public string UserDefineName { get; }

        //
        // Summary:
        //The manufacture name.
        public string ManufacturerName { get; }

        //
        // Summary:
        //The model name.
        public string ModelName { get; }

        //
        // Summary:
        //The device supported protocol MajorVersion. CoaXPress only
        public ushort MajorVer => CCameraInfo.nMajorVer;

        //
        // Summary:
        //The device supported protocol MinorVersion
        public ushort MinorVer => CCameraInfo.nMinorVer;

        //
        // Summary:
        //The device mac address
        public uint MacAddrHigh => CCameraInfo.nMacAddrHigh;

        //
        // Summary:
        //The device mac address
        public uint MacAddrLow => CCameraInfo.nMacAddrLow;

        //
        // Summary:
        //The device version only GigE type has this info.
        public string DeviceVersion { get; }

        //
        // Summary:
        //The device number only used on USB.
        public int DeviceNumber { get; } = -1;

        //
        // Summary:
        //The port number CameraLink.
        public string PortID { get; }

        //
        // Summary:
        //construct with a cCameraInfo.
        //
        // Parameters:
        //cCameraInfo:
        public DorderixCameraInfo(CCameraInfo cCameraInfo)
        {
            // The raw SDK info is kept so MajorVer, MinorVer and the MAC parts read straight from
            // it.
            CCameraInfo = cCameraInfo;
            // The layer codes 1, 4 and 8 match the flags passed to EnumDevices. Any other layer
            // leaves SN, ModelName and the rest null and DeviceType at its default.
            if (1 == cCameraInfo.nTLayerType)
            {
                // This cast assumes the SDK gives the GigE subclass for layer 1. If it does not,
                // the constructor throws.
                CGigECameraInfo cGigECameraInfo = (CGigECameraInfo)(object)cCameraInfo;
                SN = cGigECameraInfo.chSerialNumber;
                IP = ConvertIP(cGigECameraInfo.nCurrentIp);
                ModelName = cGigECameraInfo.chModelName;
                UserDefineName = cGigECameraInfo.UserDefinedName;
                ManufacturerName = cGigECameraInfo.chManufacturerName;
                DeviceVersion = cGigECameraInfo.chDeviceVersion;
                DeviceType = DorderixCameraTypeEnum.GigE;
            }
            else if (4 == cCameraInfo.nTLayerType)
            {
                CUSBCameraInfo cUSBCameraInfo = (CUSBCameraInfo)(object)cCameraInfo;
                SN = cUSBCameraInfo.chSerialNumber;
                ModelName = cUSBCameraInfo.chModelName;
                UserDefineName = cUSBCameraInfo.UserDefinedName;
                ManufacturerName = cUSBCameraInfo.chManufacturerName;
                // For USB, DeviceVersion takes the model name because the USB branch reads no
                // separate version field.
                DeviceVersion = cUSBCameraInfo.chModelName;
                // DeviceNumber stays -1 for every layer except USB.
                DeviceNumber = (int)cUSBCameraInfo.nDeviceNumber;
                DeviceType = DorderixCameraTypeEnum.Usb;
            }
            else if (8 == cCameraInfo.nTLayerType)
            {
                // The CameraLink branch sets no UserDefineName or IP, so both stay null.
                CCamLCameraInfo cCamLCameraInfo = (CCamLCameraInfo)(object)cCameraInfo;
                SN = cCamLCameraInfo.chSerialNumber;
                ModelName = cCamLCameraInfo.chModelName;
                ManufacturerName = cCamLCameraInfo.chManufacturerName;
                DeviceVersion = cCamLCameraInfo.chDeviceVersion;
                PortID = cCamLCameraInfo.chPortID;
                DeviceType = DorderixCameraTypeEnum.CameraLink;
            }
        }

        //
        // Summary:
        //To convert ip value to string.
        //
        // Parameters:
        //ip:
        //
        // Returns:
        private static string ConvertIP(uint ip)
        {
            uint firstOctet = (ip & 0xFF000000u) >> 24;
            uint secondOctet = (ip & 0xFF0000) >> 16;
            uint thirdOctet = (ip & 0xFF00) >> 8;
            uint fourthOctet = ip & 0xFFu;
            return string.Format("{0}.{1}.{2}.{3}", firstOctet, secondOctet, thirdOctet, fourthOctet);
        }

        //
        // Summary:
        //To get the description string.
        //
        // Returns:
        //
        public override string ToString()
        {
            // Null fields print as empty text, for example IP for USB and CameraLink.
            return "DorderixCamera DeviceInfo:Model=" + ModelName + ", ManufactureInfo=" + ManufacturerName + ",Sn=" + SN + "," + $"DeviceVersion={DeviceVersion},DeviceType={DeviceType},IP={IP},PortId={PortID},UserDefineName={UserDefineName}";
        }
    }
}
