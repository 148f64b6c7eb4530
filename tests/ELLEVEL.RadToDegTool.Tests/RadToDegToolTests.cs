using System;
using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class RadToDegToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunConvertsInputAngleToDegrees()
        {
            var tool = new RadToDegTool { InputAngle = 2.5 };

            using (new RadToDegToolEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);
            // 143.24° lies beyond 135°, so it is folded by 180°.
            Assert.Equal(2.5 * 180 / Math.PI - 180, tool.Result.Degree, 9);
        }

        [Fact]
        public void DegreesBelowMinus135AreFoldedUpAndOthersKept()
        {
            var op = new RadToDeg();

            Assert.Equal(180 - 2.5 * 180 / Math.PI, op.Execute(-2.5).Degree, 9);
            Assert.Equal(-90, op.Execute(-Math.PI / 2).Degree, 9);
        }
    }
}
