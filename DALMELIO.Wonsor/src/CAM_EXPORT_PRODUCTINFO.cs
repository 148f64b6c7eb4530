/*
 * Mirrors a native product-information block as ten fixed-length byte buffers in declaration
 * order, so reordering or resizing any field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct CAM_EXPORT_PRODUCTINFO
{
    /// <summary>
    /// Marshaled inline as exactly 32 bytes, not as a pointer to an array.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szFPGAVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szEmbedVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szSerialNumStr;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szMACStr;

    /// <summary>
    /// The only 16-byte field; with nine 32-byte fields the block totals 304 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public Byte[] _szSensorType;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szModelType;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szNickName;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szFactoryFileInfo;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szSysVer;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public Byte[] _szParamDefFileInfo;

}
