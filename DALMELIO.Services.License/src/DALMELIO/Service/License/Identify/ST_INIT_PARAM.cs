/*
 * Defines an initialisation parameter block whose fields are laid out in declaration order for
 * native calls.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Service.License.Identify
{
    [System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct ST_INIT_PARAM
    {
        public uint version;
        public uint flag;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public callback pfn;
        public uint timeout;
        /// <summary>
        /// Marshalled inline as a fixed 16-byte field, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] password;
    }
}
