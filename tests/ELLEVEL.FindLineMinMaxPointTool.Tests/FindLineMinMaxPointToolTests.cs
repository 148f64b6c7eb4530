using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FindLineMinMaxPointToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFindsTheUsedPointsWithSmallestAndLargestX()
        {
            var segment = new CogLineSegment();
            segment.SetStartEnd(0, 0, 100, 0);
            var points = new[]
            {
                new CogFindLineResult(30, 2, true, true),
                new CogFindLineResult(5, 1, true, false),
                new CogFindLineResult(10, 3, true, true),
                new CogFindLineResult(60, 4, true, true),
            };
            var tool = new FindLineMinMaxPointTool { InputImage = new CogImage8Grey(100, 100), LineResult = new CogFindLineResults(points, segment) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(new[] { 10.0, 3, 60, 4 }, new[] { tool.Result.MinX, tool.Result.MinY, tool.Result.MaxX, tool.Result.MaxY });
            ICogRecord image = tool.LastRunRecord.SubRecords["inputImage"];
            Assert.NotNull(image.SubRecords["MinPoint"]);
            Assert.NotNull(image.SubRecords["MaxPoint"]);
            using (var edit = new FindLineMinMaxPointToolEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new FindLineMinMaxPointTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void PowerLinePointsSortedAlongYWhenSortXIsOff()
        {
            var points = new List<CogPointMarker> { new CogPointMarker { X = 1, Y = 9 }, new CogPointMarker { X = 7, Y = 2 }, new CogPointMarker { X = 4, Y = 5 } };
            var tool = new FindLineMinMaxPointTool { InputImage = new CogImage8Grey(10, 10), LineResult = new PowerLine_Result(new CogLine(), null, points, "") };
            tool.Operator.SortX = false;

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(new[] { 7.0, 2, 1, 9 }, new[] { tool.Result.MinX, tool.Result.MinY, tool.Result.MaxX, tool.Result.MaxY });
        }

        [Fact]
        public void LineFitWithNoUsedPointIsReported()
        {
            var tool = new FindLineMinMaxPointTool { InputImage = new CogImage8Grey(10, 10), LineResult = new CogFindLineResults(new[] { new CogFindLineResult(1, 1, true, false) }, new CogLineSegment()) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("直线拟合工具失效！ 请检查工具参数设置！", tool.RunStatus.Message);
        }
    }
}
