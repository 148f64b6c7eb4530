using System;
using System.Runtime.InteropServices;
using BraveTro;
using Xunit;

namespace BraveTro.Tests
{
    public unsafe class ProcessTests
    {
        const int W = 16, H = 16;

        // A FixZMapSimple frame as the camera delivers it: raw Z steps of 0.001 mm above Z0 = 0.
        static UnmanagedDataFrameFixZMapSimpleStruct ZMap(Func<int, int, ushort> z)
        {
            var frame = new UnmanagedDataFrameFixZMapSimpleStruct();
            frame.FrameInfo.DataInfo.DataFormat = DataFormatType.FixZMapSimple;
            frame.FrameInfo.DataInfo.XPixResolution = W;
            frame.FrameInfo.DataInfo.YPixResolution = H;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos = 0;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement = 0.001f;
            frame.Data = (byte*)Marshal.AllocHGlobal(W * H * 2);
            frame.Z = (ushort*)frame.Data;
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    frame.Z[x + y * W] = z(x, y);
            return frame;
        }

        [Fact]
        public void SegmentMedianFilterOnCpuRemovesASpikeFromAZMap()
        {
            var frame = ZMap((x, y) => (ushort)(x == 8 && y == 8 ? 3000 : 1000));
            try
            {
                Process.PostProcessSegmentMedianFilter(frame, 0.5f, 5f, 0f, 5f, 3, 0.5f, 0.2f, 0.0025f, UseGpu: false);
                for (int i = 0; i < W * H; i++)
                    Assert.Equal(1000, frame.Z[i]);
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }

        [Fact]
        public void SegmentMedianFilterLeavesPointsOutsideTheSegmentAndTooSparseWindowsAlone()
        {
            // Left half below the segment (mask 0), right half inside it; one isolated valid point.
            var frame = ZMap((x, y) => (ushort)(x < 8 ? 200 + x : 1000 + (x + y) % 3));
            frame.Z[0 + 15 * W] = 0;
            try
            {
                Process.PostProcessSegmentMedianFilter(frame, 0.5f, 5f, 0f, 5f, 3, 0.5f, 0.2f, 0.0025f);
                Assert.Equal(0, frame.Z[0 + 15 * W]);
                for (int y = 0; y < H; y++)
                    for (int x = 8; x < W; x++)
                        Assert.InRange(frame.Z[x + y * W], 1000, 1002);
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }

        [Fact]
        public void MendByHeightFillsAHoleFromItsNeighboursOnTheCpu()
        {
            var frame = ZMap((x, y) => (ushort)(x == 5 && y == 5 ? 0 : 1500));
            try
            {
                Process.PostProcessMendByFeatures(frame, 2, 0, 0, 0, 0.5f, 0f, 10f, 2);
                Assert.Equal(1500, frame.Z[5 + 5 * W]);
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }

        [Fact]
        public void OpeningWithALineKernelOnePixelWideRemovesASpeck()
        {
            var mask = new byte[W * H];
            mask[8 + 8 * W] = 255;
            var dst = (byte[])mask.Clone();
            var kernel = new byte[] { 255, 255, 255 };
            fixed (byte* m = mask, d = dst, k = kernel)
                Process.Opening_Cpu(m, d, W, H, k, 1, 3);
            Assert.All(dst, v => Assert.Equal(0, v));
        }

        [Fact]
        public void TransformOnTheCpuMovesEachPixelWhereTheMatrixSays()
        {
            // x = -y_ + 15, y = x_: a quarter turn plus a shift that maps the image onto itself.
            var frame = ZMap((x, y) => (ushort)(1 + x + W * y));
            try
            {
                Assert.True(Process.PostProcessTransformImage(frame, new float[] { 0, -1, 1, 0, W - 1, 0 }));
                Assert.Equal(1 + 2 + W * 13, frame.Z[2 + 2 * W]);
                for (int y = 0; y < H; y++)
                    for (int x = 0; x < W; x++)
                        Assert.Equal(1 + y + W * (W - 1 - x), frame.Z[x + y * W]);
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }

        [Fact]
        public void AskingForTheGpuWithoutOneLeavesTheFrameAsItWas()
        {
            var frame = ZMap((x, y) => (ushort)(x == 8 && y == 8 ? 3000 : 1000));
            try
            {
                Process.PostProcessSegmentMedianFilter(frame, 0.5f, 5f, 0f, 5f, 3, 0.5f, 0.2f, 0.0025f, UseGpu: true);
                Assert.Equal(3000, frame.Z[8 + 8 * W]);
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }
    }
}
