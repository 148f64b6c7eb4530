using System;
using System.Runtime.InteropServices;
using MvFGCtrlC.NET;
using Xunit;

namespace MvFGCtrlC.NET.Tests
{
    public class InterfaceInfoTests
    {
        // Card enumeration: the SDK fills MV_FG_INTERFACE_INFO, the plugin reads the per-type info
        // out of its union bytes with CAdditional.ByteToStruct.
        [Fact]
        public void CxpCardInfoIsReadFromTheInterfaceUnion()
        {
            var cxp = new MV_CXP_INTERFACE_INFO { chInterfaceID = "IF0", chSerialNumber = "SN42", nPCIEInfo = 7, chModelName = "M" };
            int size = Marshal.SizeOf(typeof(MV_FG_INTERFACE_INFO));
            IntPtr p = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(new byte[size], 0, p, size);
                Marshal.WriteInt32(p, CParamDefine.MV_FG_CXP_INTERFACE);
                Marshal.StructureToPtr(cxp, p + 4, false);
                var info = (MV_FG_INTERFACE_INFO)Marshal.PtrToStructure(p, typeof(MV_FG_INTERFACE_INFO));

                Assert.Equal((uint)CParamDefine.MV_FG_CXP_INTERFACE, info.nTLayerType);
                var read = (MV_CXP_INTERFACE_INFO)CAdditional.ByteToStruct(info.SpecialInfo.stCXPIfInfo, typeof(MV_CXP_INTERFACE_INFO));
                Assert.Equal("SN42", read.chSerialNumber);
                Assert.Equal(7u, read.nPCIEInfo);
                Assert.Equal("M", read.chModelName);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        // The SDK lays out a CameraLink card's info like the other card kinds: seven 64-byte
        // strings with nPCIEInfo after the serial, at byte 192.
        [Fact]
        public void CameraLinkCardInfoIsReadFromTheInterfaceUnion()
        {
            string serial = "CL-SN-0123456789-ABCDEFGHIJ-0123456789";
            int size = Marshal.SizeOf(typeof(MV_FG_INTERFACE_INFO));
            IntPtr p = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(new byte[size], 0, p, size);
                Marshal.WriteInt32(p, CParamDefine.MV_FG_CAMERALINK_INTERFACE);
                byte[] sn = System.Text.Encoding.ASCII.GetBytes(serial);
                Marshal.Copy(sn, 0, p + 4 + 128, sn.Length);
                Marshal.WriteInt32(p + 4 + 192, 7);
                Marshal.WriteByte(p + 4 + 196, (byte)'M');
                var info = (MV_FG_INTERFACE_INFO)Marshal.PtrToStructure(p, typeof(MV_FG_INTERFACE_INFO));

                var read = (MV_CML_INTERFACE_INFO)CAdditional.ByteToStruct(info.SpecialInfo.stCMLIfInfo, typeof(MV_CML_INTERFACE_INFO));
                Assert.Equal(serial, read.chSerialNumber);
                Assert.Equal(7u, read.nPCIEInfo);
                Assert.Equal("M", read.chModelName);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        [Fact]
        public void ByteToStructGivesNullWhenBytesAreShort()
        {
            Assert.Null(CAdditional.ByteToStruct(new byte[10], typeof(MV_CXP_DEVICE_INFO)));
        }
    }
}
