using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BraveTro;
using Xunit;

namespace BraveTro.Tests
{
    public unsafe class DisplayTests
    {
        const int W = 8, H = 6;

        static UnmanagedDataFrameFixZMapSimpleStruct Frame()
        {
            var frame = new UnmanagedDataFrameFixZMapSimpleStruct();
            frame.FrameInfo.DataInfo.DataFormat = DataFormatType.FixZMapSimple;
            frame.FrameInfo.DataInfo.XPixResolution = W;
            frame.FrameInfo.DataInfo.YPixResolution = H;
            frame.FrameInfo.DeviceInfo.XMax = 10;
            frame.FrameInfo.DeviceInfo.YMax = 8;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement = 0.001f;
            frame.Data = (byte*)Marshal.AllocHGlobal(W * H * 2);
            frame.Z = (ushort*)frame.Data;
            for (int i = 0; i < W * H; i++) frame.Z[i] = (ushort)(i < W ? 0 : 1000 + 100 * (i / W));
            return frame;
        }

        [Fact]
        public void Displayer2DShowsTheColourDepthImageOfAFrame()
        {
            var frame = Frame();
            try
            {
                using (var form = new Form())
                {
                    var displayer = new MPDisplayer2D { Dock = DockStyle.Fill };
                    form.Controls.Add(displayer);
                    form.Show();
                    displayer.Bitmap = frame.GetColorDepthBitmap(1.5f, 1.0f);
                    Application.DoEvents();
                    Assert.Equal(new Size(W, H), displayer.Bitmap.Size);
                    // Row 0 holds no data, the last row is above Max: the two show different colours.
                    Assert.NotEqual(displayer.Bitmap.GetPixel(0, 0), displayer.Bitmap.GetPixel(0, H - 1));
                }
            }
            finally { Marshal.FreeHGlobal((IntPtr)frame.Data); }
        }
    }
}
