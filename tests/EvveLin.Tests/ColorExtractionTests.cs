using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BraveTro;
using Xunit;

namespace EvveLin.Tests
{
    public class ColorExtractionTests
    {
        static readonly int Red = Color.FromArgb(220, 0, 10).ToArgb(), Green = Color.FromArgb(0, 200, 10).ToArgb();

        static Bitmap Run(uint mode, byte[] low, byte[] high, Point? winStart = null, Size? winSize = null)
        {
            var frame = Frames.ZMapWithRgb();
            try
            {
                using (var form = new Form())
                {
                    var tool = new ColorExtractionTool { Dock = DockStyle.Fill };
                    form.Controls.Add(tool);
                    form.Show();
                    uint reportedMode = 99;
                    byte[] reportedLow = null;
                    tool.SettingChangedCallBack = (m, upper, lower, kernel) => { reportedMode = m; reportedLow = lower; };
                    tool.DataFrame = frame;
                    if (winStart != null)
                    {
                        Frames.Find<MPIntValidationTextBox>(tool, "cWinStartXVtb").Value = winStart.Value.X;
                        Frames.Find<MPIntValidationTextBox>(tool, "cWinStartYVtb").Value = winStart.Value.Y;
                        Frames.Find<MPIntValidationTextBox>(tool, "cWinWidthVtb").Value = winSize.Value.Width;
                        Frames.Find<MPIntValidationTextBox>(tool, "cWinHeightVtb").Value = winSize.Value.Height;
                    }
                    tool.Mode = mode;
                    tool.ColorLowerRange = low;
                    tool.ColorUpperRange = high;
                    tool.OperateKernelSize = new float[] { 0, 0, 0 };
                    tool.UpdateSettings();
                    Application.DoEvents();
                    Assert.Equal(mode, reportedMode);
                    Assert.Equal(low, reportedLow);
                    return (Bitmap)Frames.All(tool).OfType<MPDisplayer2D>().Single().Bitmap.Clone();
                }
            }
            finally { Frames.Free(frame); }
        }

        [Fact]
        public void ExtractsTheGreenHalfOfAnRgbFrameAndShowsItOverTheImage()
        {
            Bitmap shown = Run(0, new byte[] { 0, 100, 0 }, new byte[] { 50, 255, 255 });
            Assert.Equal(new Size(Frames.W, Frames.H), shown.Size);
            Assert.Equal(Red, shown.GetPixel(2, 2).ToArgb());
            Assert.NotEqual(Green, shown.GetPixel(12, 2).ToArgb());
            Assert.True(shown.GetPixel(12, 2).R > 100);
        }

        [Fact]
        public void OddModeThresholdsHueInsideTheWindowOnly()
        {
            // Red has hue 179 (degrees / 2); its R value 220 lies outside 170..190, so only the
            // HSV planes select it.
            byte[] low = { 170, 0, 0 }, high = { 190, 255, 255 };
            Bitmap hsv = Run(1, low, high, new Point(0, 0), new Size(4, 4));
            Assert.NotEqual(Red, hsv.GetPixel(2, 2).ToArgb());
            Assert.Equal(Red, hsv.GetPixel(6, 6).ToArgb());
            Assert.Equal(Green, hsv.GetPixel(12, 2).ToArgb());

            Bitmap rgb = Run(0, low, high, new Point(0, 0), new Size(4, 4));
            Assert.Equal(Red, rgb.GetPixel(2, 2).ToArgb());
        }
    }
}
