using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BraveTro
{
    // Device, frame-data, calibration, time-stamp and preprocess-list records that the SDK fills
    // and the frame header (HeadPackStructType) embeds. Written from their uses in this library and
    // its callers; the fields stand in the Pack=1 sequential style of the other records.

    /// <summary>
    /// One device as the SDK lists it: identity, versions, sensor size and measuring range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct DeviceInfoStructType
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String DeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String DeviceSerialNumber;
        public InterfaceType InterfaceType;
        public float HWVersion;
        public float FWVersion;
        public MultiHeadConfigType MultiHeadConfig;
        public uint SensorWidth;
        public uint SensorHeight;
        public uint SensorBinningWidth;
        public uint SensorBinningHeight;
        public float XMax;
        public float YMax;
        public float ZMax;

        [DisplayName("Device Name")]
        public String _DeviceName { get { return DeviceName; } }
        [DisplayName("Device Serial Number")]
        public String _DeviceSerialNumber { get { return DeviceSerialNumber; } }
        [DisplayName("Interface Type")]
        public InterfaceType _InterfaceType { get { return InterfaceType; } }
        [DisplayName("HW Version")]
        public float _HWVersion { get { return HWVersion; } }
        [DisplayName("FW Version")]
        public float _FWVersion { get { return FWVersion; } }
        [DisplayName("Multi Head Config")]
        public MultiHeadConfigType _MultiHeadConfig { get { return MultiHeadConfig; } }
        [DisplayName("Sensor Width")]
        public uint _SensorWidth { get { return SensorWidth; } }
        [DisplayName("Sensor Height")]
        public uint _SensorHeight { get { return SensorHeight; } }
        [DisplayName("X Max")]
        public float _XMax { get { return XMax; } }
        [DisplayName("Y Max")]
        public float _YMax { get { return YMax; } }
        [DisplayName("Z Max")]
        public float _ZMax { get { return ZMax; } }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Time stamp of a frame or of a trigger.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSNStructType
    {
        public UInt64 TimeStamp;

        public override string ToString()
        {
            return TimeStamp.ToString();
        }
    }

    /// <summary>
    /// How the data of one frame is stored: format, pixel resolution, image count, time stamp.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HeadPackDataInfoStructType
    {
        public DataFormatType DataFormat;
        public ushort XPixResolution;
        public ushort YPixResolution;
        public byte DataNumber;
        public TSNStructType TSN;

        [DisplayName("Data Format")]
        public DataFormatType _DataFormat { get { return DataFormat; } }
        [DisplayName("X Resolution")]
        public ushort _XPixResolution { get { return XPixResolution; } }
        [DisplayName("Y Resolution")]
        public ushort _YPixResolution { get { return YPixResolution; } }
        [DisplayName("Data Number")]
        public byte _DataNumber { get { return DataNumber; } }
        [DisplayName("TSN")]
        public TSNStructType _TSN { get { return TSN; } }

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Camera (C*) and projector (P*, one entry per head) calibration: focal lengths F1/F2,
    /// principal point C1/C2, pixel size Sx, rotation R and translation T.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CalibParamStructType
    {
        public const int HeadCount = 4;

        public float CF1, CF2, CC1, CC2, CSx;
        public float CR00, CR01, CR02, CR10, CR11, CR12, CR20, CR21, CR22;
        public float CT0, CT1, CT2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PF1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PF2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PC1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PC2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PSx;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR00;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR01;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR02;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR10;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR11;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR12;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR20;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR21;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PR22;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PT0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PT1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HeadCount)] public float[] PT2;

        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Software preprocess list: whether it is on (SPEn) and how many steps it holds (SPCnt).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SoftwarePreprocessListRegisters
    {
        public byte Enable;
        public uint Number;
    }
}

namespace BraveTro
{
    /// <summary>
    /// Mask code of a single Z sample: 0 (nothing measured) is too close, 65535 too far;
    /// the same codes as UnmanagedDataFrameFixZMapSimpleStruct.GetMaskValue.
    /// </summary>
    public enum SingleDataPointState : byte
    {
        TooClose = 2,
        TooFar = 4,
    }
}
