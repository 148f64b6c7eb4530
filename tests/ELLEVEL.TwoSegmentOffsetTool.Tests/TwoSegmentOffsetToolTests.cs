using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class TwoSegmentOffsetToolTests
    {
        static CogLineSegment Segment(double x0, double y0, double x1, double y1)
        {
            return new CogLineSegment { StartX = x0, StartY = y0, EndX = x1, EndY = y1 };
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunCrossesBothSegmentsAfterTheirOffsets()
        {
            var tool = new TwoSegmentOffsetTool
            {
                InputImage = new CogImage8Grey(50, 50),
                SegmentA = Segment(0, 0, 10, 0),
                SegmentB = Segment(0, 0, 0, 10),
                OffsetY1 = 5,
                OffsetX2 = 3,
            };

            using (new TwoSegmentOffsetEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(3, tool.Result.IntersectionX, 9);
            Assert.Equal(5, tool.Result.IntersectionY, 9);
            Assert.Equal(5, tool.Result.OffsetSegmentA.StartY, 9);
            Assert.Equal(3, tool.Result.OffsetSegmentB.EndX, 9);
            Assert.NotNull(tool.LastRunRecord.SubRecords["LastRunRecord"].SubRecords["Center"]);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new TwoSegmentOffsetTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void ParallelSegmentsEndTheRunWithTheirMessage()
        {
            var tool = new TwoSegmentOffsetTool
            {
                InputImage = new CogImage8Grey(50, 50),
                SegmentA = Segment(0, 0, 10, 0),
                SegmentB = Segment(0, 4, 10, 4),
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("Segment A and Segment B are Parallels", tool.RunStatus.Message);
            Assert.Null(tool.Result.OffsetSegmentA);
        }

        [Fact]
        public void OffsetTypedWithADotIsReadAsDecimalOnACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var tool = new TwoSegmentOffsetTool();
                using (var edit = new TwoSegmentOffsetEditV2 { Subject = tool })
                {
                    var box = edit.Controls.Find("textBox_input_offsetX1", true)[0];
                    box.Text = "1.5";
                    typeof(System.Windows.Forms.Control).GetMethod("OnLeave", System.Reflection.BindingFlags.Instance
                        | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { System.EventArgs.Empty });
                }
                Assert.Equal(1.5, tool.OffsetX1, 9);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
