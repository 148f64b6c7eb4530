using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    // The native 2D vision engine is the stand-in stubs/native/Vision2D: it gives the tool a handle
    // and fails every search.
    public class PowerPatProcessTests
    {
        // As the tool runner does: create the tool, give it its image, run it. Untrained, it stops
        // before the engine; trained, feature 581 (in the licence service's default profile) lets it
        // search, and the engine's failure comes back as the tool's own message, with no matches.
        [Fact]
        public void RunReportsTheEngineFailureAsAnError()
        {
            var tool = new PowerPatTool();
            tool.InputImage = new CogImage8Grey(64, 64);

            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);

            tool.Trained = true;
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("检测失败，出现内部异常", tool.RunStatus.Message);
            Assert.Equal(0, tool.Result.Count);
        }
    }
}
