using DALMELIO.Data.Model.TwoDimension;
using Xunit;

namespace DALMELIO.Data.Model.TwoDimension.Tests
{
    public class AlgorithmExceptionTests
    {
        // A tool's native error text becomes a stable key for the UI, and the raw text is kept.
        [Fact]
        public void NativeErrorTextBecomesAKey()
        {
            var raw = "LineLocation::Run: Operator parameter error!";
            var ex = AlgorithmException.Create(raw);

            Assert.Equal(AlgorithmException.CONST_REGION_SIZE_ERROR, ex.Message);
            Assert.Equal(raw, ex.RawMessage);
        }

        [Theory]
        [InlineData("OpenCV(4.1) error: (-215:Assertion failed) !ssize.empty()", AlgorithmException.CONST_CV_ERROR_SETSIZE)]
        [InlineData("OpenCV: Image error!", "OpenCV: Image error!")]
        [InlineData("ELLEVEL_FitCircleFailed", "ELLEVEL_FitCircleFailed")]
        [InlineData("Operator parameter error!", "Operator parameter error!")]
        [InlineData("CheckerBoardInterface: Input error, Image error!", AlgorithmException.CONST_IMAGE_ERROR)]
        [InlineData("CheckerBoardInterface: Input error", AlgorithmException.CONST_CHECKBOARD_INPUT_ERROR)]
        public void OnlyTheFirstMatchingRuleOfTheRightFamilyApplies(string raw, string expected)
        {
            Assert.Equal(expected, AlgorithmException.Create(raw).Message);
        }
    }
}
