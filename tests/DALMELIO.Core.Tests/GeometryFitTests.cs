using DALMELIO.Core.Geometry;
using Xunit;

namespace DALMELIO.Core.Tests
{
    public class GeometryFitTests
    {
        private const int Digits = 9;

        // Doubles x and leaves y as it is.
        private static VPTransform StretchX => new VPTransform(2, 0, 0, 1, 0, 0);

        [Fact]
        public void FittedEllipseTakesTheYScaleForItsMinorAxis()
        {
            var ellipse = new VPEllipse();
            ellipse.FitToRect(new VPRect(0, 0, 10, 4), new VPTransform(2, 0, 0, 3, 0, 0));

            Assert.Equal(10, ellipse.MajorAxis, Digits);
            Assert.Equal(6, ellipse.MinorAxis, Digits);
        }
    }
}
