using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FitCircleToolTests
    {
        static CogFindCircleResults Circle(params CogFindCircleResult[] points)
        {
            return new CogFindCircleResults(points, new CogCircle());
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFitsOneCircleThroughTheUsedPointsOfTheInputCircles()
        {
            var tool = new FitCircleTool
            {
                InputImage = new CogImage8Grey(50, 50),
                CircleAResult = Circle(new CogFindCircleResult(15, 20, true, true), new CogFindCircleResult(10, 25, true, true)),
                // The unused point lies off the circle and must not count.
                CircleBResult = Circle(new CogFindCircleResult(5, 20, true, true), new CogFindCircleResult(10, 15, true, true), new CogFindCircleResult(40, 40, true, false)),
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(10, tool.Result.CenterX, 9);
            Assert.Equal(20, tool.Result.CenterY, 9);
            Assert.Equal(5, tool.Result.Radius, 9);
            Assert.NotNull(tool.LastRunRecord.SubRecords["InputImage"].SubRecords["FitCircle"]);
            using (var edit = new FitCircleToolEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new FitCircleTool { CircleAResult = Circle(new CogFindCircleResult(1, 1, true, true)) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void CircleCCountsOnlyWhenInputCircleNumAsksForIt()
        {
            var tool = new FitCircleTool
            {
                InputImage = new CogImage8Grey(50, 50),
                CircleAResult = Circle(new CogFindCircleResult(15, 20, true, true), new CogFindCircleResult(10, 25, true, true)),
                CircleBResult = Circle(new CogFindCircleResult(5, 20, true, true), new CogFindCircleResult(10, 15, true, true)),
                CircleCResult = Circle(new CogFindCircleResult(30, 20, true, true)),
            };

            tool.Run();
            Assert.Equal(5, tool.Result.Radius, 9);

            tool.Operator.InputCircleNum = 3;
            tool.Run();
            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.True(tool.Result.Radius > 6);
        }
    }
}
