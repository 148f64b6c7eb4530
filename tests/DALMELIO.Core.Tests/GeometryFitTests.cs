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

        [Fact]
        public void LeftHalfArcBoxReachesTheLeftEndOfTheEllipse()
        {
            var box = new VPEllipticalArc(0, 0, 4, 2, 0, 90, 180).GetBoundingBox();

            Assert.Equal(-2, box.X, Digits);
            Assert.Equal(2, box.Width, Digits);
            Assert.Equal(-1, box.Y, Digits);
            Assert.Equal(2, box.Height, Digits);
        }

        [Fact]
        public void UprightRectangleStretchedAlongXWidensItsHeightSide()
        {
            var rect = new VPRectAffine(0, 0, 10, 4, 90).Transform(StretchX);

            Assert.Equal(10, rect.Width, Digits);
            Assert.Equal(8, rect.Height, Digits);
        }
    }
}
