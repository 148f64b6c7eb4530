using System;
using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FourLineCenterToolTests
    {
        static CogLine Line(double x, double y, double rotation)
        {
            var line = new CogLine();
            line.SetXYRotation(x, y, rotation);
            return line;
        }

        static FourLineCenterTool Rectangle(double rightRotation)
        {
            return new FourLineCenterTool
            {
                InputImage = new CogImage8Grey(50, 50),
                TopLine = Line(0, 0, 0),
                BottomLine = Line(0, 4, 0),
                LeftLine = Line(0, 0, Math.PI / 2),
                RightLine = Line(10, 0, rightRotation),
            };
        }

        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunFindsTheCornersAndCentreOfFourLines()
        {
            var tool = Rectangle(Math.PI / 2);

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal(5, tool.Result.CenterX, 9);
            Assert.Equal(2, tool.Result.CenterY, 9);
            Assert.Equal(10, tool.Result.BottomRightCornerX, 9);
            Assert.Equal(4, tool.Result.BottomRightCornerY, 9);
            Assert.True(tool.Result.AllCornerSAreRightAngle);
            var top = (CogLineSegment)tool.LastRunRecord.SubRecords["InputImage"].SubRecords["TopLine"].Content;
            Assert.Equal(CogColorConstants.Green, top.Color);
            using (var edit = new FourLineCenterEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new FourLineCenterTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<Cognex.VisionPro.Exceptions.CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }

        [Fact]
        public void CornerOutsideTheAngleRangeMarksItsEdgesRedOnly()
        {
            var tool = Rectangle(Math.PI / 2 + 0.1);

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.False(tool.Result.AllCornerSAreRightAngle);
            var records = tool.LastRunRecord.SubRecords["InputImage"].SubRecords;
            Assert.Equal(CogColorConstants.Red, ((CogLineSegment)records["RightLine"].Content).Color);
            Assert.Equal(CogColorConstants.Green, ((CogLineSegment)records["LeftLine"].Content).Color);

            tool.CheckAngleRange = false;
            tool.Run();
            Assert.True(tool.Result.AllCornerSAreRightAngle);
        }
    }
}
