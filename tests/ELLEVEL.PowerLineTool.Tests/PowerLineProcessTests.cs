using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The native 2D vision engine is the stand-in stubs/native/Vision2D: it gives the tool a handle
    // and fails every search.
    public class PowerLineProcessTests
    {
        // As the tool runner does: create the tool, give it its image, run it. Untrained, it stops
        // before the engine; trained, feature 581 (in the licence service's default profile) lets it
        // search, and the engine's failure code comes back as the run's message. The tool marks a
        // failed run with the result value -1 (its own cast), not with Error.
        [Fact]
        public void RunReportsTheEngineFailureAsAnError()
        {
            var tool = new PowerLineTool();
            using var edit = new PowerLineEditV2 { Subject = tool };
            tool.InputImage = new CogImage8Grey(64, 64);

            tool.Run();
            Assert.Equal((CogToolResultConstants)(-1), tool.RunStatus.Result);
            Assert.Equal("", tool.RunStatus.Message);

            tool.TrainFlag = true;
            tool.Run();
            Assert.Equal((CogToolResultConstants)(-1), tool.RunStatus.Result);
            Assert.Equal("-1", tool.RunStatus.Message);
            Assert.Null(tool.Results.Segment);
        }

        [Fact]
        public void ExecuteAsksForAnImageAndAFindLineTool()
        {
            var process = new PowerLine_Process();
            var roi = new CogRectangleAffine();

            Assert.Equal("请输入有效的图像！", process.Execute(null, new CogFindLineTool(), roi, new DalreNo_Structure_ToolPtr_Advanced()).Message);
            Assert.Equal("请输入有效的直线卡尺工具！", process.Execute(new CogImage8Grey(10, 10), null, roi, new DalreNo_Structure_ToolPtr_Advanced()).Message);
        }
    }
}
