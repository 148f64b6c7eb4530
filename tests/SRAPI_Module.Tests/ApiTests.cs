using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Zendadex;
using Xunit;

namespace SRAPI_Module.Tests
{
    public class ApiTests
    {
        // Z-map acquisition: the library calls the registered wrapper with native planes, and the
        // user callback gets them as ushort arrays (height x width), ext data as ushorts per row.
        [Fact]
        public void ZMapCallbackCopiesNativePlanes()
        {
            ushort[] zGot = null, iGot = null, extGot = null;
            Api.Callback_ZilImage cb = (s, t, h, w, vr, hr, z, i, l, y, n, e) => { zGot = z; iGot = i; extGot = e; return 1; };
            try { Api.RegisterZilImageCB(cb); } catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { }
            var native = (Delegate)typeof(Api).GetField("_nativeZilImageCallback", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            short[] zSrc = { 1, 2, 3, -1, 5, 6 };   // -1 is 65535 as ushort
            short[] extSrc = { 7, 8 };              // 2 bytes per row, 2 rows
            IntPtr zp = Marshal.AllocHGlobal(12), ep = Marshal.AllocHGlobal(4);
            try
            {
                Marshal.Copy(zSrc, 0, zp, 6);
                Marshal.Copy(extSrc, 0, ep, 2);
                var ret = native.DynamicInvoke(new Api.Sensor { cam_index = 1 }, Api.ImageDataType.ZMap, 2, 3, 1f, 1f, zp, IntPtr.Zero, IntPtr.Zero, 0f, 2, ep);
                Assert.Equal(1, ret);
            }
            finally { Marshal.FreeHGlobal(zp); Marshal.FreeHGlobal(ep); }

            Assert.Equal(new ushort[] { 1, 2, 3, 65535, 5, 6 }, zGot);
            Assert.Equal(new ushort[6], iGot);
            Assert.Equal(new ushort[] { 7, 8 }, extGot);
        }

        // Every call hands the library one native block per cam_index; callbacks read it back.
        [Fact]
        public void SensorMarshalerKeepsOneBlockPerCamIndex()
        {
            var m = Api.SensorMarshaler.GetInstance(null);
            var first = new Api.Sensor { cam_index = 41, name = "cam", IPAdr = "host", portnum = 32001 };
            IntPtr p = m.MarshalManagedToNative(first);
            Assert.Equal(p, m.MarshalManagedToNative(new Api.Sensor { cam_index = 41, name = "other" }));

            var back = (Api.Sensor)m.MarshalNativeToManaged(p);
            Assert.Equal("cam", back.name);
            Assert.Equal("host", back.IPAdr);
            Assert.Equal((ushort)32001, back.portnum);
            Assert.Null(m.MarshalNativeToManaged(IntPtr.Zero));
        }
    }
}
