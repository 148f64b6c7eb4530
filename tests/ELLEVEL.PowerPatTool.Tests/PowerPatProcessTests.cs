using Cognex.VisionPro;
using WelmeFen;
using Xunit;

namespace ELLEVEL.Tests
{
    // The tool opens a handle of the native 2D vision library when it is created, and that library
    // is not here; its operator runs without it.
    public class PowerPatProcessTests
    {
        // Feature 581 is in the licence service's default profile, so the search goes on to the
        // native engine; its failure comes back as the result's message (which the tool's run turns
        // into an Error), not as a throw.
        [Fact]
        public void ExecuteReportsAnEngineFailureInTheMessageInsteadOfThrowing()
        {
            var rs = new PowerPat_Process().Execute(0, new DalreNo_Structure_Image(), new CogImage8Grey(20, 20), 1,
                new CogRectangleAffine(), new CogCircle(), 0, new CogRectangleAffine(), new CogCircle());

            Assert.Equal(0, rs.Count);
            Assert.Empty(rs.Items);
            Assert.False(string.IsNullOrEmpty(rs.Message));
            Assert.NotEqual("授权已过期", rs.Message);
        }
    }
}
