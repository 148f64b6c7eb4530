using System;
using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class CompensationOffsetToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunLabelsTheModelPointsAndLinksEachToTheNext()
        {
            var image = new CogImage8Grey(100, 100);
            var tool = new CompensationOffsetTool { InputImage = image };
            for (int i = 0; i < 3; i++)
                tool.ModelPoints.Add(new CogPointMarker { X = 10 * i, Y = 5, TipText = "P" + i });

            using (new CompensationOffsetToolEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Same(image, tool.OutputImage);
            Assert.Equal("P2", ((CogGraphicLabel)tool.Operator.Labelgraphics[2]).Text);
            Assert.Equal(2, tool.Operator.Segmentgraphics.Count);
            var segment = (CogLineSegment)tool.Operator.Segmentgraphics[1];
            Assert.Equal(new[] { 10.0, 20.0 }, new[] { segment.StartX, segment.EndX });
            // 3 markers, 3 labels and 2 segments over the image.
            Assert.Equal(8, tool.LastRunRecord.SubRecords["InputImage"].SubRecords.Count);
        }

        [Fact]
        public void ACopyRunsOnTheImageAndModelPointsOfItsSource()
        {
            var image = new CogImage8Grey(100, 100);
            var tool = new CompensationOffsetTool { InputImage = image };
            tool.ModelPoints.Add(new CogPointMarker { X = 10, Y = 5, TipText = "P0" });

            var copy = (CompensationOffsetTool)((ICloneable)tool).Clone();
            copy.Run();

            Assert.Equal(CogToolResultConstants.Accept, copy.RunStatus.Result);
            Assert.Same(image, copy.OutputImage);
        }
    }
}
