using System;
using System.Runtime.InteropServices;

namespace MvFGCtrlC.NET
{
    // Structs that the wrapper files name but do not declare, written from their callers (the
    // wrappers here and the frame-grabber device plugin) in the style of the structs beside them.

    /// <summary>
    /// One symbolic name of an enumeration node; MV_FG_ENUMVALUE holds 64 of them, and callers read
    /// strInfo. Same width as MV_FG_ENUMVALUE.strCurSymbolic.
    /// </summary>
    public struct MV_FG_STR_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string strInfo;
    }

    public struct MV_FG_STRINGVALUE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strCurValue;                      // 当前值
        public Int64 nMaxLength;                        // 最大长度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }

    /// <summary>
    /// Frame-specific data decoded from an HB frame: the same per-frame fields that
    /// MV_FG_BUFFER_INFO carries after its timestamps.
    /// </summary>
    public struct MV_FG_FRAME_SPEC_INFO
    {
        public uint nSecondCount;
        public uint nCycleCount;
        public uint nCycleOffset;
        public float fGain;
        public float fExposureTime;
        public uint nAverageBrightness;
        public uint nFrameCounter;
        public uint nTriggerIndex;
        public uint nInput;
        public uint nOutput;
        public uint nRed;
        public uint nGreen;
        public uint nBlue;
        public uint nOffsetX;
        public uint nOffsetY;
        public uint nChunkWidth;
        public uint nChunkHeight;
        public uint nLastFrameFlag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public uint[] nReserved;
    }

    public struct MV_FG_SAVE_TIFF_TO_FILE_INFO
    {
        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;
        [MarshalAs(UnmanagedType.LPStr)]
        public string strImagePath;
        public float fXResolution;
        public float fYResolution;
        public MV_FG_RESOLUTION_UNIT enResolutionUnit;
        public MV_FG_CFA_METHOD enCfaMethod;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }

    /// <summary>
    /// Union of the per-type interface infos: callers pick one name by nTLayerType and turn its
    /// bytes into MV_GEV/CXP/CML/XoF_INTERFACE_INFO with CAdditional.ByteToStruct. The four names
    /// give the one byte block (overlaid array fields crash Mono's marshaller). It is as wide as
    /// the largest of them (MV_CXP_INTERFACE_INFO, 452 bytes) plus 48 reserved words.
    /// </summary>
    public struct MV_FG_INTERFACE_SPECIAL_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 644)]
        public byte[] byInfo;
        public byte[] stGevIfInfo { get { return byInfo; } }
        public byte[] stCXPIfInfo { get { return byInfo; } }
        public byte[] stCMLIfInfo { get { return byInfo; } }
        public byte[] stXoFIfInfo { get { return byInfo; } }
    }

    public struct MV_FG_INTERFACE_INFO
    {
        public uint nTLayerType;                        // CParamDefine.MV_FG_*_INTERFACE
        public MV_FG_INTERFACE_SPECIAL_INFO SpecialInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }

    /// <summary>
    /// Union of the per-type device infos, read like MV_FG_INTERFACE_SPECIAL_INFO by nDevType. As
    /// wide as MV_CXP_DEVICE_INFO / MV_CML_DEVICE_INFO (640 bytes).
    /// </summary>
    public struct MV_FG_DEVICE_SPECIAL_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 640)]
        public byte[] byInfo;
        public byte[] stGEVDevInfo { get { return byInfo; } }
        public byte[] stCXPDevInfo { get { return byInfo; } }
        public byte[] stCMLDevInfo { get { return byInfo; } }
        public byte[] stXoFDevInfo { get { return byInfo; } }
    }

    public struct MV_FG_DEVICE_INFO
    {
        public uint nDevType;                           // CParamDefine.MV_FG_*_DEVICE
        public MV_FG_DEVICE_SPECIAL_INFO DevInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }

    // MV_GEV_INTERFACE_INFO, same fields as MV_CXP_INTERFACE_INFO
    public struct MV_GEV_INTERFACE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chInterfaceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        public UInt32 nPCIEInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;
    };

    // MV_XoF_INTERFACE_INFO, same fields as MV_CXP_INTERFACE_INFO
    public struct MV_XoF_INTERFACE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chInterfaceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        public UInt32 nPCIEInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;
    };

    // MV_GEV_DEVICE_INFO, same fields as MV_CXP_DEVICE_INFO
    public struct MV_GEV_DEVICE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chVendorName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturerInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public UInt32[] nReserved;
    };

    // MV_XoF_DEVICE_INFO, same fields as MV_CXP_DEVICE_INFO
    public struct MV_XoF_DEVICE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chVendorName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chModelName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chManufacturerInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceVersion;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chSerialNumber;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chUserDefinedName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string chDeviceID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public UInt32[] nReserved;
    };
}
