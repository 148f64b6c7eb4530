// Stand-in for the MVSDK camera SDK .NET layer (namespace MVSDK): the records DALMELIO.MindVision reads,
// with only the fields it uses.
namespace MVSDK
{
    public struct tSdkCameraDevInfo
    {
        public byte[] acProductSeries;
        public byte[] acProductName;
        public byte[] acFriendlyName;
        public byte[] acLinkName;
        public byte[] acDriverVersion;
        public byte[] acSensorType;
        public byte[] acPortType;
        public byte[] acSn;
        public uint uInstance;
    }

    public struct tSdkIspCapacity
    {
        public int bMonoSensor;
    }

    public struct tSdkResolutionRange
    {
        public int iHeightMax;
        public int iHeightMin;
        public int iWidthMax;
        public int iWidthMin;
    }

    public struct tSdkCameraCapbility
    {
        public tSdkIspCapacity sIspCapacity;
        public tSdkResolutionRange sResolutionRange;
    }

    public struct tSdkImageResolution
    {
        public int iIndex;
        public int iHOffsetFOV;
        public int iVOffsetFOV;
        public int iWidthFOV;
        public int iHeightFOV;
        public int iWidth;
        public int iHeight;
    }

    public struct tSdkFrameHead
    {
        public uint uiMediaType;
        public uint uBytes;
        public int iWidth;
        public int iHeight;
        public int bIsTrigger;
    }
}
