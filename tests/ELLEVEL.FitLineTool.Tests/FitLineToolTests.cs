using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FitLineToolTests
    {
        static PowerLine_Result PowerLine(params double[] xy)
        {
            var points = new List<CogPointMarker>();
            for (int i = 0; i < xy.Length; i += 2) points.Add(new CogPointMarker { X = xy[i], Y = xy[i + 1] });
            return new PowerLine_Result(null, null, points, "");
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFitsOneLineThroughThePointsOfBothInputLines()
        {
            var tool = new FitLineTool
            {
                InputImage = new CogImage8Grey(50, 50),
                LineAResult = PowerLine(0, 1, 1, 3, 2, 5),
                LineBResult = new CogFindLineResults(new[] { new CogFindLineResult(3, 7, true, true), new CogFindLineResult(4, 9, true, true) }, new CogLineSegment()),
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            // y = 2x + 1: the point (10, 21) lies on the fitted line.
            CogLine line = tool.Result.FitLine;
            Assert.Equal(0, -(10 - line.X) * Math.Sin(line.Rotation) + (21 - line.Y) * Math.Cos(line.Rotation), 9);
            Assert.NotNull(tool.LastRunRecord.SubRecords["InputImage"].SubRecords["FitLine"]);
            using (var edit = new FitLineToolEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        // A caliper rejected as an outlier comes first in the find-line result; only the used
        // points reach the fit.
        [Fact]
        public void RunFitsOnlyThePointsTheFindLineResultUsed()
        {
            var tool = new FitLineTool
            {
                InputImage = new CogImage8Grey(50, 50),
                LineAResult = new CogFindLineResults(new[] { new CogFindLineResult(0, 40, true, false), new CogFindLineResult(1, 3, true, true), new CogFindLineResult(2, 5, true, true) }, new CogLineSegment()),
                LineBResult = PowerLine(3, 7, 4, 9),
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            CogLine line = tool.Result.FitLine;
            Assert.Equal(0, -(10 - line.X) * Math.Sin(line.Rotation) + (21 - line.Y) * Math.Cos(line.Rotation), 9);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new FitLineTool { LineAResult = PowerLine(0, 0, 1, 1) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void InputLineWithoutPointsStopsTheRunWithItsMessage()
        {
            var tool = new FitLineTool { InputImage = new CogImage8Grey(10, 10), LineAResult = PowerLine(0, 0, 1, 1), LineBResult = PowerLine() };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("输入线B点数为0", tool.RunStatus.Message);
        }

        [Fact]
        public void LinesCAndDCountOnlyWhenInputLineNumAsksForThem()
        {
            var tool = new FitLineTool { InputImage = new CogImage8Grey(10, 10), LineAResult = PowerLine(0, 0, 1, 0), LineBResult = PowerLine(2, 0, 3, 0), LineCResult = PowerLine() };

            tool.Run();
            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);

            tool.Operator.InputLineNum = 3;
            tool.Run();
            Assert.Equal("输入线C点数为0", tool.RunStatus.Message);
        }
    }
}
