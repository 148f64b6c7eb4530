using Cognex.VisionPro;
using ELLEVEL;
using Xunit;

namespace DetectionCPUToolTests
{
    public class DetectionCPUToolTests
    {
        [Fact]
        public void Run_IsRefusedWithoutLicence_AndEditorHostsTheTool()
        {
            using (var tool = new DetectionCPUTool())
            {
                tool.InputImage = new CogImage8Grey(32, 24);
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.StartsWith("没有匹配该工具的License", tool.RunStatus.Message);
                // The run's output image is recorded, and the input image record carries the region.
                Assert.IsAssignableFrom<ICogImage>(tool.LastRunRecord.SubRecords[0].Content);
                Assert.Single(tool.CreateCurrentRecord().SubRecords[0].SubRecords);
                using (var editor = new detectiontoolV2 { Subject = tool })
                    Assert.Same(tool, editor.Subject);
            }
        }

        [Fact]
        public void Run_WithoutInputImage_ReportsIt()
        {
            using (var tool = new DetectionCPUTool())
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("Input image is not set", tool.RunStatus.Message);
            }
        }
    }
}
