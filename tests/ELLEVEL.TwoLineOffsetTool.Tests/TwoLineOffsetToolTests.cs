using System;
using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class TwoLineOffsetToolTests
    {
        static CogLine Line(double x, double y, double rotation)
        {
            var line = new CogLine();
            line.SetXYRotation(x, y, rotation);
            return line;
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunCrossesBothLinesAfterTheirOffsets()
        {
            var tool = new TwoLineOffsetTool
            {
                InputImage = new CogImage8Grey(50, 50),
                LineA = Line(0, 0, 0),
                LineB = Line(0, 0, Math.PI / 2),
                OffsetY1 = 5,
                OffsetX2 = 3,
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(3, tool.Result.IntersctionX, 9);
            Assert.Equal(5, tool.Result.IntersectionY, 9);
            Assert.Equal(5, tool.Result.OffsetLineA.Y, 9);
            Assert.NotNull(tool.LastRunRecord.SubRecords["InputImage"].SubRecords["Intersection"]);
            using (var edit = new TwoLineOffsetEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        [Fact]
        public void BothOffsetLinesAreFoundByTheirOwnKeys()
        {
            var tool = new TwoLineOffsetTool
            {
                InputImage = new CogImage8Grey(50, 50),
                LineA = Line(0, 0, 0),
                LineB = Line(0, 0, Math.PI / 2),
            };

            tool.Run();

            var subs = tool.LastRunRecord.SubRecords["InputImage"].SubRecords;
            Assert.Contains(subs, r => r.Content == tool.Result.OffsetLineB);
            foreach (ICogRecord r in subs)
                Assert.Same(r, subs[r.RecordKey]);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new TwoLineOffsetTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }
    }
}
