using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The tool itself opens a handle of the native 2D vision library when it is created, and that
    // library is not here; its operator checks the licence and its inputs before calling it.
    public class PowerLineProcessTests
    {
        // Feature 581 is in the licence service's default profile, so the inputs are checked next.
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
