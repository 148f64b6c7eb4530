using Cognex.VisionPro;
using Cognex.VisionPro3D;
using Xunit;

namespace ELLEVEL.Tests
{
    public class VolumeCalculatorToolTests
    {
        static VolumeCalculatorTool Tool()
        {
            return new VolumeCalculatorTool
            {
                InputImage = new CogImage16Range(new CogImage16Grey(20, 20), null, new Cog3DTransformLinear()),
                BasePlane = new Cog3DPlane(new Cog3DVect3(0, 0, 1), 0),
            };
        }

        // Feature 2048 needs a licence, and the licence stand-in refuses: the tool ends in its own
        // not-licensed message.
        [Fact]
        public void RunWithoutLicenceEndsInNotLicensedMessage()
        {
            var tool = Tool();
            tool.ROI = new CogRectangle();

            using (new VolumeCalculatorEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("使用期限已到", tool.RunStatus.Message);
            Assert.Equal(0, tool.Result.Volume);
        }

        // The tool needs an ROI even when RoiType is 0; without one it stops before its operator.
        [Fact]
        public void RunWithoutRoiIsAnErrorWithoutMessage()
        {
            var tool = Tool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);
            Assert.Null(tool.Result.Message);
        }
    }
}
