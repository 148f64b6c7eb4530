using Cognex.VisionPro;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The native 2D vision engine is the stand-in stubs/native/Vision2D: it gives the tool a handle
    // and fails every search.
    public class PowerCircleProcessTests
    {
        // As the tool runner does: create the tool, give it its image, run it. Untrained, it stops
        // before the engine; trained, feature 581 (in the licence service's default profile) lets it
        // search, and the engine's failure code comes back as the run's message.
        [Fact]
        public void RunReportsTheEngineFailureAsAnError()
        {
            var tool = new PowerCircleTool();
            using var edit = new PowerCircleEditV2 { Subject = tool };
            tool.InputImage = new CogImage8Grey(64, 64);

            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);

            tool.TrainFlag = true;
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("-1", tool.RunStatus.Message);
            Assert.Null(tool.Results.Circle);
        }

        [Fact]
        public void ExecuteAsksForAnImageAndAnArc()
        {
            var process = new PowerCircle_Process();

            Assert.Equal("输入的图像为空", process.Execute(null, new CogCircularArc(), 10, new DalreNo_Structure_ToolPtr_Advanced()).Message);
            Assert.Equal("输入的圆弧为空", process.Execute(new CogImage8Grey(20, 20), null, 10, new DalreNo_Structure_ToolPtr_Advanced()).Message);
        }
    }
}
