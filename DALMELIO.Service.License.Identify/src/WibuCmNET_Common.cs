/*
 * Declares interop types for the native licensing runtime. These are a certificate-type enum
 * numbered from zero, the sequentially laid out init structure that VirboxReaderHelper fills
 * before slm_init, and the callback delegate type passed inside that structure as a function
 * pointer.
 */
using System;

using System.Runtime.InteropServices;

namespace DALMELIO.Service.License.Identify
{
    using BYTE  = System.Byte;
    using WORD  = System.UInt16;
    using UINT  = System.UInt32;
    using DWORD = System.UInt32;
    using INT64 = System.Int64;
    using UINT8 = System.Byte;
    using UINT16 = System.UInt16;
    using UINT32 = System.UInt32;
    using UINT64 = System.UInt64;

    enum CERT_TYPE : UInt32
    {
        CERT_TYPE_ROOT_CA       = 0,
        CERT_TYPE_DEVICE_CA,
        CERT_TYPE_DEVICE_CERT,
        CERT_TYPE_SENSE_DEVICE_CERT,
    };

    [StructLayout(LayoutKind.Sequential)]
    unsafe struct ST_INIT_PARAM
    {
        public UINT32                           version;
        public UINT32                           flag;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public callback                         pfn;
        public UINT32                           timeout;
        /// <summary>
        /// Marshaled inline as exactly 16 bytes, so any array assigned here must have that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public BYTE[]                           password;
    };

    public delegate UINT32 callback(UINT32 message, UIntPtr wparam, UIntPtr lparam);

}
