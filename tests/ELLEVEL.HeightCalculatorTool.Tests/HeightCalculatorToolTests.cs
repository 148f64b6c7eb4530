using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro3D;
using Xunit;

namespace ELLEVEL.Tests
{
    public class HeightCalculatorToolTests
    {
        // Feature 2048 needs a licence, and the licence stand-in refuses: the tool ends in its own
        // not-licensed message.
        [Fact]
        public void RunWithoutLicenceEndsInNotLicensedMessage()
        {
            var tool = new HeightCalculatorTool
            {
                InputImage = new CogImage16Range(new CogImage16Grey(20, 20), null, new Cog3DTransformLinear()),
                BasePlane = new Cog3DPlane(new Cog3DVect3(0, 0, 1), 0),
            };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("license not actived", tool.RunStatus.Message);
            Assert.Equal(0, tool.Result.UsedPixels);
            using (var edit = new HeightCalculatorEditV2 { Subject = tool })
            {
                Assert.Same(tool, edit.Subject);
            }
        }

        [Fact]
        public void RunWithoutInputImageIsAnError()
        {
            var tool = new HeightCalculatorTool { BasePlane = new Cog3DPlane() };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }
    }
}
