using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FindLineExtremePointToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFindsUsedPointsNearestAndFarthestFromOffsetLine()
        {
            var segment = new CogLineSegment();
            segment.SetStartEnd(0, 50, 100, 50);
            var runParams = new CogFindLine { ExpectedLineSegment = segment, CaliperSearchDirection = System.Math.PI / 2, CaliperProjectionLength = 10 };
            var points = new[]
            {
                new CogFindLineResult(10, 45, true, true),
                new CogFindLineResult(20, 55, true, true),
                new CogFindLineResult(30, 50, true, true),
                new CogFindLineResult(40, 90, true, false),
            };
            var tool = new FindLineExtremePointTool
            {
                InputImage = new CogImage8Grey(100, 100),
                LineResults = new CogFindLineResults(points, segment),
                LineRunParams = runParams,
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            // The offset line lies at y = 30 (twice the projection length from the segment).
            Assert.Equal(10, tool.Result.MinimumX);
            Assert.Equal(45, tool.Result.MinimumY);
            Assert.Equal(20, tool.Result.MaximumX);
            Assert.Equal(55, tool.Result.MaximumY);
            // The last-run record shows the image with both extreme points marked.
            ICogRecord image = tool.LastRunRecord.SubRecords["原圖"];
            Assert.NotNull(image.SubRecords["最小點"]);
            Assert.NotNull(image.SubRecords["最大點"]);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new FindLineExtremePointTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void RunRefusesSearchDirectionThatIsNotPerpendicular()
        {
            var tool = new FindLineExtremePointTool
            {
                InputImage = new CogImage8Grey(10, 10),
                LineResults = new CogFindLineResults(new[] { new CogFindLineResult(1, 1, true, true) }, new CogLineSegment()),
                LineRunParams = new CogFindLine { CaliperSearchDirection = 0 },
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("非垂直搜尋", tool.RunStatus.Message);
        }
    }
}
