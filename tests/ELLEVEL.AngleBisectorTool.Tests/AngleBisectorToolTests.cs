using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Xunit;

namespace ELLEVEL.Tests
{
    public class AngleBisectorToolTests
    {
        private static CogLine Line(double x, double y, double rotation)
        {
            var line = new CogLine();
            line.SetXYRotation(x, y, rotation);
            return line;
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunBuildsBisectorAndPerpendicularThroughIntersection()
        {
            var tool = new AngleBisectorTool
            {
                InputImage = new CogImage8Grey(100, 100),
                LineA = Line(10, 20, 0),
                LineB = Line(10, 20, Math.PI / 2),
            };
            using (var edit = new AngleBisectorToolEditV2 { Subject = tool })
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
                Assert.Equal(Math.PI / 4, tool.Result.BisectorLineAngle, 9);
                Assert.Equal(3 * Math.PI / 4, tool.Result.VerticalBisectorLineAngle, 9);
                Assert.Equal(10, tool.Result.IntersectPoint.X, 9);
                Assert.Equal(20, tool.Result.IntersectPoint.Y, 9);
            }
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new AngleBisectorTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void ParallelLinesGiveNoBisector()
        {
            var tool = new AngleBisectorTool { InputImage = new CogImage8Grey(10, 10), LineA = Line(0, 0, 0), LineB = Line(0, 5, 0) };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("直线A、B平行，无法创建角平分线!", tool.RunStatus.Message);
            Assert.Null(tool.Result.AngleBisectorLine);
        }

        [Fact]
        public void RotationControlWrapsNegativeBisectorAngle()
        {
            var avg = new SegmentAvgLines { RotationControl = 1 };

            var result = avg.Execute(new CogImage8Grey(10, 10), Line(0, 0, 0), Line(0, 0, -Math.PI / 2));

            Assert.Equal(-Math.PI / 4 + 2 * Math.PI, result.BisectorLineAngle, 9);
            Assert.Equal(Math.PI / 4, result.VerticalBisectorLineAngle, 9);
        }

        // Line A at -170 and line B at 100 degrees: the bisector at -215 degrees becomes 145.
        [Fact]
        public void RotationControlWrapsBisectorBelowMinus180()
        {
            var avg = new SegmentAvgLines { RotationControl = 1 };

            var result = avg.Execute(new CogImage8Grey(10, 10), Line(0, 0, CogMisc.DegToRad(-170)), Line(0, 0, CogMisc.DegToRad(100)));

            Assert.Equal(CogMisc.DegToRad(145), result.BisectorLineAngle, 9);
        }

        // Line A at 170 and line B at -100 degrees: the bisector at 215 degrees becomes -145, and
        // its perpendicular at 305 degrees becomes -55.
        [Fact]
        public void RotationControlTwoWrapsBisectorAbove180()
        {
            var avg = new SegmentAvgLines { RotationControl = 2 };

            var result = avg.Execute(new CogImage8Grey(10, 10), Line(0, 0, CogMisc.DegToRad(170)), Line(0, 0, CogMisc.DegToRad(-100)));

            Assert.Equal(CogMisc.DegToRad(-145), result.BisectorLineAngle, 9);
            Assert.Equal(CogMisc.DegToRad(-55), result.VerticalBisectorLineAngle, 9);
        }
    }
}
