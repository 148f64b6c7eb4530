using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Xunit;

namespace ELLEVEL.Tests
{
    public class ImagesStitchToolTests
    {
        // Feature 581 is in the licence service's default profile, so the tool gets past its
        // licence check. The checkerboard calibration is the vision library's engine and fails in
        // the stand-in, so the tool stays uncalibrated and reports that itself.
        [Fact]
        public void RunBeforeASuccessfulCalibrationReportsTheToolsOwnMessage()
        {
            var tool = new ImagesStitchTool { ImageCount = 2, InputImage1 = new CogImage8Grey(20, 10), InputImage2 = new CogImage8Grey(20, 10) };
            tool.SnapCalibImages(2);
            Assert.ThrowsAny<CogException>(() => tool.Calibration());

            using (new ImagesStitchEditV2 { Subject = tool })
                tool.Run();

            Assert.False(tool.IsCalibed);
            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.Equal("Do Not Calibration!", tool.RunStatus.Message);
            Assert.NotNull(tool.LastRunRecord.SubRecords["OutputImage"]);
        }

        [Fact]
        public void InputOfAnotherImageTypeThanTheFirstIsRejected()
        {
            var tool = new ImagesStitchTool { ImageCount = 3, InputImage1 = new CogImage8Grey(20, 10), InputImage2 = new CogImage8Grey(20, 10), InputImage3 = new CogImage24PlanarColor() };

            tool.Run();

            Assert.Equal(CogToolResultConstants.Error, tool.RunStatus.Result);
            Assert.IsType<CogOperatorNoInputImageException>(tool.RunStatus.Exception);
        }
    }
}
