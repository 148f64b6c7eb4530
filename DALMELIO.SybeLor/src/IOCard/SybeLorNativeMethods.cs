/*
 * Declares stdcall P/Invoke entry points in scio64.dll for loading a profile, setting input and
 * output modes, setting the module index, and closing a device; each takes a device handle and
 * returns a short status.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.SybeLor.IOCard
{
    static class SybeLorNativeMethods
    {
        private const string DLL_PATH = "scio64.dll";

        /// <summary>
        /// With no CharSet given, profilePath is marshalled as an ANSI string.
        /// </summary>
        [DllImport(DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern short NIO_LoadProfile(IntPtr devHandle, string profilePath);

        [DllImport(DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern short NIO_SetDIMode(IntPtr devHandle, ushort mode);

        [DllImport(DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern short NIO_SetDOMode(IntPtr devHandle, ushort mode);

        [DllImport(DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern short NIO_SetModuleIndex(IntPtr devHandle, ushort index);

        [DllImport(DLL_PATH, CallingConvention = CallingConvention.StdCall)]
        public static extern short NIO_CloseDevice(IntPtr devHandle);
    }
}
