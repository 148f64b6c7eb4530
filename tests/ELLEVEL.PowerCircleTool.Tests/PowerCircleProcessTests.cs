using Cognex.VisionPro;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The tool (and so its edit control's subject) opens a handle of the native 2D vision library
    // when it is created, and that library is not here; its operator runs without it.
    public class PowerCircleProcessTests
    {
        // Feature 581 is in the licence service's default profile, so the inputs are checked next.
        [Fact]
        public void ExecuteAsksForAnImageAndAnArc()
        {
            var process = new PowerCircle_Process();

            Assert.Equal("输入的图像为空", process.Execute(null, new CogCircularArc(), 10, new DalreNo_Structure_ToolPtr_Advanced()).Message);
            Assert.Equal("输入的圆弧为空", process.Execute(new CogImage8Grey(20, 20), null, 10, new DalreNo_Structure_ToolPtr_Advanced()).Message);
        }

        // A failing engine call comes back in the message (which InternalRun turns into Error), not as a throw.
        [Fact]
        public void ExecuteReportsAnEngineFailureInTheMessage()
        {
            var rs = new PowerCircle_Process().Execute(new CogImage8Grey(20, 20), new CogCircularArc(), 10, new DalreNo_Structure_ToolPtr_Advanced());

            Assert.False(string.IsNullOrEmpty(rs.Message));
            Assert.Null(rs.Circle);
        }
    }
}
