using BelreTra.BradadexPatInspect;
using BelreTra.BradadexPatInspect.Params;
using BelreTra.Common;
using Xunit;

namespace BelreTra.Tests
{
    public class VariationModelCreationTests
    {
        // A model the library refuses to create (here a zero-sized image) must not leave a tool
        // behind whose later calls all work on no model; the error code comes out with it.
        [Fact]
        public void RefusedModelCreationThrowsWithItsCode()
        {
            var parm = new BradadexPatInspectChannelParam { imgWidth = 0, imgHeight = 480, mode = ECreateVariationModel.standard };

            var ex = Assert.ThrowsAny<BradadexException>(() => new BradadexPatInspectTool(parm));
            Assert.Equal((int)ErrorInfoEnum.BRADADEX_ERR_IMAGESIZE, ex.GetErrorCode());
        }
    }
}
