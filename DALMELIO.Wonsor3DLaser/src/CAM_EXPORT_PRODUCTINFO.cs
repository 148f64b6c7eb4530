/*
 * Holds ten fixed-length byte buffers of product information that the interop marshaler lays out
 * inline in declaration order. The native block is 304 bytes: nine 32-byte fields plus one 16-byte
 * field.
 */
using System.Runtime.InteropServices;

public struct CAM_EXPORT_PRODUCTINFO
{
    /// <summary>
    /// Going to native code, each array must hold exactly its SizeConst bytes; coming back, the
    /// marshaler allocates arrays of that length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szFPGAVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szEmbedVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szSerialNumStr;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szMACStr;

    /// <summary>
    /// This field is 16 bytes, not 32, so it spans offsets 128 to 143 and later fields start at
    /// 144.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] _szSensorType;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szModelType;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szNickName;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szFactoryFileInfo;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szSysVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] _szParamDefFileInfo;
}
