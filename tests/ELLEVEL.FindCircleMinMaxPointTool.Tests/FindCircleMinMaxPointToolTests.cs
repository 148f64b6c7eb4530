using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Exceptions;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FindCircleMinMaxPointToolTests
    {
        static CogFindCircleResults Circle(params CogFindCircleResult[] points)
        {
            return new CogFindCircleResults(points, new CogCircle());
        }

        static readonly CogFindCircleResults ThreeUsedOneUnused = Circle(
            new CogFindCircleResult(3, 7, true, true), new CogFindCircleResult(1, 9, true, true),
            new CogFindCircleResult(-4, 0, true, false), new CogFindCircleResult(5, 2, true, true));

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFindsTheUsedPointsWithSmallestAndLargestXAndMarksThem()
        {
            var tool = new FindCircleMinMaxPointTool { InputImage = new CogImage8Grey(20, 20), CircleResult = ThreeUsedOneUnused };

            using (new FindCircleMinMaxPointToolEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(new[] { 1.0, 9.0, 5.0, 2.0 }, new[] { tool.Result.MinX, tool.Result.MinY, tool.Result.MaxX, tool.Result.MaxY });
            var image = tool.LastRunRecord.SubRecords["Image"];
            Assert.Equal(1.0, ((CogPointMarker)image.SubRecords["MinPointRecord"].Content).X);
            Assert.Equal(5.0, ((CogPointMarker)image.SubRecords["MaxPointRecord"].Content).X);
        }

        [Fact]
        public void SortingByYPicksTheExtremesAlongY()
        {
            var tool = new FindCircleMinMaxPointTool { InputImage = new CogImage8Grey(20, 20), CircleResult = ThreeUsedOneUnused };
            tool.Operator.SortX = false;

            tool.Run();

            Assert.Equal(new[] { 5.0, 2.0, 1.0, 9.0 }, new[] { tool.Result.MinX, tool.Result.MinY, tool.Result.MaxX, tool.Result.MaxY });
        }

        [Fact]
        public void RunWithoutImageOrUsedPointsIsAnError()
        {
            var tool = new FindCircleMinMaxPointTool { CircleResult = Circle(new CogFindCircleResult(1, 1, false, false)) };

            tool.Run();
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);

            tool.InputImage = new CogImage8Grey(10, 10);
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("CircleResults NumPointsUsed = 0", tool.RunStatus.Message);
        }
    }
}
