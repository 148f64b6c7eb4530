using System.Reflection;
using BraveTro;
using Xunit;

namespace DALMELIO.ObvoToSExt.Tests
{
    public class ZMapSimpleFrameTests
    {
        /// <summary>
        /// A frame in the simple ZMap format keeps its measured heights, and only the camera's
        /// out-of-range markers (0 and 65535) become 0.
        /// </summary>
        [Fact]
        public unsafe void SimpleZMapFrameKeepsValidHeightsAndZeroesMarkers()
        {
            var device = new SizectorSDevice(new SizectorSInfo(default(DeviceInfoStructType)));
            var samples = new ushort[] { 1234, 0, 65535, 500 };
            fixed (ushort* p = samples)
            {
                var frame = new UnmanagedDataFrameUndefinedStruct { Data = (byte*)p };
                frame.FrameInfo.DataInfo.DataFormat = DataFormatType.FixZMapSimple;
                frame.FrameInfo.DataInfo.XPixResolution = 2;
                frame.FrameInfo.DataInfo.YPixResolution = 2;

                var args = new object[] { frame, null, null };
                var ok = (bool)typeof(SizectorSDevice).GetMethod("GetData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(device, args);

                Assert.True(ok);
                Assert.Equal(new ushort[] { 1234, 0, 0, 500 }, (ushort[])args[1]);
            }
        }
    }
}
