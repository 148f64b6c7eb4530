using Cognex.VisionPro;
using ELLEVEL;
using Xunit;

namespace ClassifyGPUToolTests
{
    public class ClassifyGPUToolTests
    {
        [Fact]
        public void Run_IsRefusedWithoutLicence_AndEditorHostsTheTool()
        {
            using (var tool = new ClassifyGPUTool())
            {
                tool.InputImage = new CogImage8Grey(32, 24);
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("没有匹配该工具的License或该工具的授权许可已过期(No matching License for the tool or the authorization license for the tool has expired)", tool.RunStatus.Message);
                // The run's output image is recorded, and the input image record carries the region.
                Assert.IsAssignableFrom<ICogImage>(tool.LastRunRecord.SubRecords[0].Content);
                Assert.Single(tool.CreateCurrentRecord().SubRecords[0].SubRecords);
                using (var editor = new classifytoolgpuV2 { Subject = tool })
                    Assert.Same(tool, editor.Subject);
            }
        }

        [Fact]
        public void Run_WithoutInputImage_ReportsIt()
        {
            using (var tool = new ClassifyGPUTool())
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("@@@w102.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@h1.39_106,0", tool.RunStatus.Message);
            }
        }
    }
}
