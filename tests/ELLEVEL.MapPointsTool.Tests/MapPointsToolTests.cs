using Cognex.VisionPro;
using Xunit;

namespace ELLEVEL.Tests
{
    public class MapPointsToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool computes here.
        [Fact]
        public void RunMapsThePointsFromTheTemplatePoseToTheTargetPose()
        {
            var tool = new MapPointsTool
            {
                InputImage = new CogImage8Grey(50, 50),
                InputPointsX = "1,2",
                InputPointsY = "3,4",
                SingleInputPointX = 5,
                SingleInputPointY = 6,
                TemplateBaseX = 10,
                TemplateBaseY = 20,
            };
            using (var edit = new MapPointsEditV2 { Subject = tool })
            {
                tool.Run();

                Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
                Assert.Equal("11,12", tool.Result.PointXs);
                Assert.Equal("23,24", tool.Result.PointYs);
                Assert.Equal(new[] { 15.0, 26.0 }, new[] { tool.Result.SingleOutputPointX, tool.Result.SingleOutputPointY });
                Assert.NotNull(tool.LastRunRecord.SubRecords["InputImage"].SubRecords["OutputPoint"]);
            }
        }

        [Fact]
        public void WithoutUserFrameThePointsAreMappedIntoTheOutputSpace()
        {
            var image = new CogImage8Grey(50, 50);
            var shift = new CogTransform2DLinear { TranslationX = 100 };
            image.CoordinateSpaceTree.AddSpace("Out", "#", shift, true, CogAddSpaceConstants.ReplaceDuplicate);
            var tool = new MapPointsTool { InputImage = image, InputPointsX = "1,2", InputPointsY = "3,4", ChangeCoordinate = false };
            tool.BaseSpace = "@";
            tool.OutputSpace = "@/Out";

            tool.Run();

            Assert.Equal(CogToolResultConstants.Accept, tool.RunStatus.Result);
            Assert.Equal("-99,-98", tool.Result.PointXs);
            Assert.Equal("3,4", tool.Result.PointYs);
        }

        [Fact]
        public void RunWithoutImageOrWithUnpairedPointsIsAnError()
        {
            var tool = new MapPointsTool { InputPointsX = "1,2", InputPointsY = "3" };

            tool.Run();
            Assert.Equal("输入图像为空！", tool.RunStatus.Message);

            tool.InputImage = new CogImage8Grey(10, 10);
            tool.Run();
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("输入点格式错误，x与y数量不一致或为空", tool.RunStatus.Message);
        }
    }
}
