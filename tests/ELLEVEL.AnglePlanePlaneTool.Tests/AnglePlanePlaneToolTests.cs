using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro3D;
using Xunit;

namespace ELLEVEL.Tests
{
    public class AnglePlanePlaneToolTests
    {
        // Feature 0x800 needs a licence, and the licence stand-in refuses: the tool ends in its own
        // not-licensed message.
        [Fact]
        public void RunWithoutLicenceEndsInNotLicensedMessage()
        {
            var tool = new AnglePlanePlaneTool
            {
                InputImage = new CogImage16Range(),
                Plane1 = new Cog3DPlane(new Cog3DVect3(0, 0, 1), 0),
                Plane2 = new Cog3DPlane(new Cog3DVect3(0, 1, 0), 0),
            };

            using (new AnglePlanePlaneEditV2 { Subject = tool })
                tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("授权验证失败!", tool.RunStatus.Message);
            Assert.Equal(0, tool.Result.Degree);
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new AnglePlanePlaneTool();

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }
    }
}
