// Stand-in for the SybeLor IO card driver's .NET layer (namespace sc_io, class scio32): only the
// members DALMELIO.SybeLor calls. No card is ever found: the search answers none, opening fails, and every
// call on a device handle fails, since no handle is ever handed out.
using System;

namespace sc_io
{
    public static class scio32
    {
        /// <summary>Status returned where no card answers (the stand-in never finds one).</summary>
        public const short ERR_NO_DEVICE = -1;

        public struct TDevInfo
        {
            public string idStr;
        }

        public static short NIO_Search(ref ushort deviceCount, ref TDevInfo devInfo)
        {
            deviceCount = 0;
            return 0;
        }

        public static short NIO_OpenByID(string idStr, ref IntPtr devHandle)
        {
            devHandle = IntPtr.Zero;
            return ERR_NO_DEVICE;
        }

        public static short NIO_Close(IntPtr devHandle)
        {
            return ERR_NO_DEVICE;
        }

        public static short NIO_GetDI(IntPtr devHandle, ushort port, ushort count, ref ushort data)
        {
            return ERR_NO_DEVICE;
        }

        public static short NIO_GetDO(IntPtr devHandle, ushort port, ushort count, ref ushort data)
        {
            return ERR_NO_DEVICE;
        }

        public static short NIO_SetDOBit(IntPtr devHandle, ushort bit, ushort value)
        {
            return ERR_NO_DEVICE;
        }
    }
}
