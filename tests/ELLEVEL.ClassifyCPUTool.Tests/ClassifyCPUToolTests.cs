using Cognex.VisionPro;
using ELLEVEL;
using Xunit;

namespace ClassifyCPUToolTests
{
    public class ClassifyCPUToolTests
    {
        [Fact]
        public void Run_IsRefusedWithoutLicence_AndEditorHostsTheTool()
        {
            using (var tool = new ClassifyCPUTool())
            {
                tool.InputImage = new CogImage8Grey(32, 24);
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("Version:V3.0.8_X64。", tool.RunStatus.Message);
                // The run's output image is recorded, and the input image record carries the region.
                Assert.IsAssignableFrom<ICogImage>(tool.LastRunRecord.SubRecords[0].Content);
                Assert.Single(tool.CreateCurrentRecord().SubRecords[0].SubRecords);
                using (var editor = new classifytoolV2 { Subject = tool })
                    Assert.Same(tool, editor.Subject);
            }
        }

        [Fact]
        public void Run_WithoutInputImage_ReportsIt()
        {
            using (var tool = new ClassifyCPUTool())
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
                Assert.Equal("加载图片无效!", tool.RunStatus.Message);
            }
        }
    }
}
