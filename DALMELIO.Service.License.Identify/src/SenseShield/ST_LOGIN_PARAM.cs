using System.Runtime.InteropServices;

namespace SenseShield
{
    /// <summary>
    /// Login parameters passed to slm_login, written from its callers: size is the marshalled size
    /// of this struct, sn the dongle serial as bytes (login_flag 8 limits the login to it).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ST_LOGIN_PARAM
    {
        public uint size;
        public uint license_id;
        public uint login_flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] sn;
        public uint login_mode;
    }
}
