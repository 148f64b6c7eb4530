using System.Collections.Generic;
using System.Globalization;
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Xunit;

namespace ELLEVEL.Tests
{
    public class ResultSortToolTests
    {
        static PowerPat_Results PowerPat(params double[] xyr)
        {
            var items = new List<PowerPat_SingleResult>();
            for (int i = 0; i < xyr.Length; i += 3) items.Add(new PowerPat_SingleResult { PointX = xyr[i], PointY = xyr[i + 1], PointRad = xyr[i + 2] });
            return new PowerPat_Results(items, "");
        }

        // Feature 581 is in the licence service's default profile, so the tool sorts here.
        [Fact]
        public void RunSortsThePowerPatPositionsByXThenY()
        {
            var tool = new ResultSortTool { PowerPatResults = PowerPat(3, 1, 0, 1, 5, 1, 1, 2, 2) };
            tool.Operator.InputType = 2;

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal("1,2,2;1,5,1;3,1,0", tool.Result.PointsString);
            Assert.Equal("1;1;3", tool.Result.PointsStringX);
            using (var edit = new ResultSortToolEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        // On a machine whose decimal mark is a comma, each point still reads back as X, Y and R.
        [Fact]
        public void PointsStringKeepsThreeFieldsPerPointWhereTheDecimalMarkIsAComma()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var tool = new ResultSortTool { PowerPatResults = PowerPat(3.5, 1.25, 0.5, 1.5, 2, 1) };
                tool.Operator.InputType = 2;

                tool.Run();

                Assert.Equal("1.5,2,1;3.5,1.25,0.5", tool.Result.PointsString);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DescendingByYPutsTheLargestYFirst()
        {
            var tool = new ResultSortTool { BolbResults = new CogBlobResults(new[] { new CogBlobResult(1, 4, 0), new CogBlobResult(2, 9, 0), new CogBlobResult(0, 4, 0) }) };
            tool.Operator.IsSortX = false;
            tool.Operator.IsAscending = false;

            tool.Run();

            Assert.Equal("9;4;4", tool.Result.PointsStringY);
            Assert.Equal("2;1;0", tool.Result.PointsStringX);
        }

        [Fact]
        public void MissingOrEmptyInputsStopTheRunWithTheirMessage()
        {
            var tool = new ResultSortTool();
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("请正确配置输入项", tool.RunStatus.Message);

            tool.BolbResults = new CogBlobResults();
            tool.Operator.InputType = 2;
            tool.Run();
            Assert.Equal("PowerPat数据为空", tool.RunStatus.Message);

            tool.Operator.InputType = 0;
            tool.Run();
            Assert.Equal("输入数据为空", tool.RunStatus.Message);
            Assert.Null(tool.Result.Points);
        }
    }
}
