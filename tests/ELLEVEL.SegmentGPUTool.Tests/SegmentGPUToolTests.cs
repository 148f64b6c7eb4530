using Cognex.VisionPro;
using ELLEVEL;
using Xunit;

namespace SegmentGPUToolTests
{
    public class SegmentGPUToolTests
    {
        [Fact]
        public void Run_IsRefusedWithoutLicence_AndEditorHostsTheTool()
        {
            using (var tool = new SegmentGPUTool())
            {
                tool.InputImage = new CogImage8Grey(32, 24);
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("没有相关License授权，请联系供应商", tool.RunStatus.Message);
                // The run's output image is recorded, and the input image record carries the region.
                Assert.IsAssignableFrom<ICogImage>(tool.LastRunRecord.SubRecords[0].Content);
                Assert.Single(tool.CreateCurrentRecord().SubRecords[0].SubRecords);
                using (var editor = new segmenttoolgpuV2 { Subject = tool })
                    Assert.Same(tool, editor.Subject);
            }
        }

        [Fact]
        public void Run_WithoutInputImage_ReportsIt()
        {
            using (var tool = new SegmentGPUTool())
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("未读取图像，请读取图像", tool.RunStatus.Message);
            }
        }
    }
}
