using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BraveTro;
using Xunit;

namespace EvveLin.Tests
{
    public unsafe class DisplayTests
    {
        [Fact]
        public void DisplayModuleShowsAGrayFrameFromTheCamera()
        {
            var frame = new UnmanagedDataFrameUndefinedStruct();
            frame.FrameInfo.DataInfo.DataFormat = DataFormatType.Image2D;
            frame.FrameInfo.DataInfo.XPixResolution = Frames.W;
            frame.FrameInfo.DataInfo.YPixResolution = Frames.H;
            frame.FrameInfo.DataInfo.DataNumber = 1;
            frame.Data = (byte*)Marshal.AllocHGlobal(Frames.N);
            for (int i = 0; i < Frames.N; i++) frame.Data[i] = (byte)i;
            var module = new MPDisplayModule { Dock = DockStyle.Fill };
            // The module's display thread starts with a layout pass, which Invoke drops while no window
            // exists. Under Mono a pass that meets the form's window being made runs on that thread
            // instead, and two threads in X11 at once abort the process; so the form shows after it.
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            while ((bool)typeof(MPDisplayModule).GetField("tileDisplayEnableChangeFlag", flags).GetValue(module)) Thread.Sleep(10);
            Thread.Sleep(50);
            lock (typeof(MPDisplayModule).GetField("UpdateLocker", flags).GetValue(module)) { }
            try
            {
                using (var form = new Form())
                {
                    form.Controls.Add(module);
                    // No GL context under Xvfb: the 3D views stay hidden (a 2D frame never shows them).
                    foreach (var view in Frames.All(module).OfType<MPDisplayer3D>()) view.Visible = false;
                    form.Show();
                    module.Display(frame);
                    MPDisplayer2D shown = null;
                    for (int k = 0; k < 100 && shown == null; k++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                        shown = Frames.All(module).OfType<MPDisplayer2D>().FirstOrDefault(d => d.Visible && d.Bitmap != null);
                    }
                    Assert.Equal(MPDisplayModule.DisplayModeType.DisplayGray, module.DisplayMode);
                    Assert.Equal(new Size(Frames.W, Frames.H), shown.Bitmap.Size);
                    Assert.Equal(Color.FromArgb(191, 191, 191).ToArgb(), shown.Bitmap.GetPixel(15, 11).ToArgb());
                }
            }
            finally
            {
                module.Close();
                Marshal.FreeHGlobal((IntPtr)frame.Data);
            }
        }

        [Fact]
        public void SpiToolOffersTheChannelsOfTheFrameAndShowsTheChosenOne()
        {
            var frame = Frames.ZMapWithRgb();
            try
            {
                using (var form = new Form())
                {
                    var tool = new SPIBaseTool { Dock = DockStyle.Fill };
                    form.Controls.Add(tool);
                    form.Show();
                    tool.DataFrame = frame;
                    var channels = Frames.Find<ComboBox>(tool, "ChannelCbx");
                    Assert.Equal(new[] { "ColorDepth", "RGB", "R", "G", "B" }, channels.Items.Cast<object>().Select(o => o.ToString()));
                    channels.SelectedIndex = 1;
                    Application.DoEvents();
                    var shown = Frames.All(tool).OfType<MPDisplayer2D>().Single().Bitmap;
                    Assert.Equal(Color.FromArgb(0, 200, 10).ToArgb(), shown.GetPixel(12, 2).ToArgb());
                }
            }
            finally { Frames.Free(frame); }
        }
    }
}
