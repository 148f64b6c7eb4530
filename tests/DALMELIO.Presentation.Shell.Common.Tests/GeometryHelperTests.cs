using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using Xunit;

namespace DALMELIO.Presentation.Shell.Common.Tests
{
    /// <summary>
    /// The geometry that the regions of interest are dragged, turned and resized with. The region
    /// controls themselves are WPF controls and don't load under Mono; their helper does.
    /// </summary>
    public class GeometryHelperTests
    {
        private static void Near(Point expected, Point actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
        }

        [Fact]
        public void TurningKeepsTheAngleWithinOneTurnAndReadsItBackFromTheTransform()
        {
            // A rotate drag adds its step to the region's angle and normalises the sum.
            Assert.Equal(10, GeometryHelper.GetNormaizeAngle(370));
            Assert.Equal(330, GeometryHelper.GetNormaizeAngle(-30));
            Assert.Equal(330, GeometryHelper.GetNormaizeAngle(-750));
            Assert.Equal(360, GeometryHelper.GetNormaizeAngle(360));

            Assert.Equal(90, GeometryHelper.GetAngleOfLine(new Point(0, 0), new Point(0, 10)), 6);
            Assert.Equal(-45, GeometryHelper.GetAngleOfLine(new Point(0, 0), new Point(10, -10)), 6);

            // The handles follow the image's own rotation, read from a scaled and turned matrix.
            var matrix = Matrix.Identity;
            matrix.Scale(3, 3);
            matrix.Rotate(-120);
            Assert.Equal(-120, GeometryHelper.GetAngleFromMatrix(matrix), 6);
        }

        [Fact]
        public void AnAffineRectanglesCornersTurnWithIt()
        {
            var rect = new VPRectAffine { CenterX = 10, CenterY = 20, Width = 8, Height = 4, Rotation = 0 };
            Assert.True(GeometryHelper.TryGetRectanglePoints(rect, out var tl, out var tr, out var bl, out var br));
            Near(new Point(6, 22), tl);
            Near(new Point(14, 22), tr);
            Near(new Point(6, 18), bl);
            Near(new Point(14, 18), br);

            // A quarter turn about the centre puts the width along Y.
            rect.Rotation = 90;
            Assert.True(GeometryHelper.TryGetRectanglePoints(rect, out tl, out tr, out bl, out br));
            Near(new Point(8, 16), tl);
            Near(new Point(8, 24), tr);
            Near(new Point(12, 16), bl);
            Near(new Point(12, 24), br);

            Assert.False(GeometryHelper.TryGetRectanglePoints(null, out _, out _, out _, out _));
        }

        [Fact]
        public void AnArcIsRebuiltThroughItsEndsAndMiddle()
        {
            // Dragging an end of a caliper arc refits the circle through three points on it.
            var center = new Point(3, -2);
            var points = new[] { 10.0, 100.0, 230.0 };
            var p1 = GeometryHelper.GetPointOnCircle(center, 5, points[0]);
            var p2 = GeometryHelper.GetPointOnCircle(center, 5, points[1]);
            var p3 = GeometryHelper.GetPointOnCircle(center, 5, points[2]);
            Near(new Point(3, 3), GeometryHelper.GetPointOnCircle(center, 5, 90));
            Near(center, GeometryHelper.GetCircleCenter(p1, p2, p3));

            // Three points on one line have no circle: the middle of the first two is used.
            Near(new Point(1, 1), GeometryHelper.GetCircleCenter(new Point(0, 0), new Point(2, 2), new Point(4, 4)));
        }

        [Fact]
        public void ResizeHandlesMeasureTheirDistanceAndSideAgainstTheLine()
        {
            var start = new Point(0, 0);
            var end = new Point(10, 0);

            // A caliper box's height follows the mouse's distance from the line, on either side.
            Assert.Equal(3, GeometryHelper.GetUnsignedDistance(start, end, new Point(5, 3)), 6);
            Assert.Equal(3, GeometryHelper.GetUnsignedDistance(start, end, new Point(5, -3)), 6);
            Assert.Equal(5, GeometryHelper.GetDistance(new Point(0, 0), new Point(3, 4)), 6);

            // The side of the line decides which way a caliper's arrow points.
            Assert.Equal(1, GeometryHelper.JudgePointInRadial(start, end, new Point(5, 3)));
            Assert.Equal(-1, GeometryHelper.JudgePointInRadial(start, end, new Point(5, -3)));
            Assert.Equal(0, GeometryHelper.JudgePointInRadial(start, end, new Point(20, 0)));
            Assert.Equal(-GeometryHelper.GetSignedDistance(start, end, new Point(5, 3)),
                GeometryHelper.GetSignedDistance(start, end, new Point(5, -3)), 6);
        }

        [Fact]
        public void APointBesideALinesStartOrOnAFractionalLineKeepsItsDistance()
        {
            // A caliper arc's middle point straight above its start point.
            Assert.Equal(3, System.Math.Abs(GeometryHelper.GetSignedDistance(new Point(0, 0), new Point(10, 0), new Point(0, 3))), 6);
            // A horizontal line through Y 0.5: the point at Y 2 is 1.5 away.
            Assert.Equal(1.5, System.Math.Abs(GeometryHelper.GetSignedDistance(new Point(0, 0.5), 0, new Point(3, 2))), 6);
            // A radius shorter than half the chord has no centre.
            Assert.False(GeometryHelper.TryGetCircleCenter(new Point(0, 0), new Point(10, 0), 2, false, out _));
            Assert.False(GeometryHelper.TryGetCircleCenter(new Point(0, 0), new Point(0, 10), 2, false, out _));
        }

        [Fact]
        public void LinesMeetWhereTheirEquationsAgree()
        {
            Assert.True(GeometryHelper.TryGetIntersection(new Point(0, 0), new Point(10, 10), new Point(0, 10), new Point(10, 0), out var p));
            Near(new Point(5, 5), p);

            // A vertical line meets a sloped one at its X.
            Assert.True(GeometryHelper.TryGetIntersection(new Point(0, 0), new Point(10, 10), new Point(4, -1), new Point(4, 9), out p));
            Near(new Point(4, 4), p);

            Assert.False(GeometryHelper.TryGetIntersection(new Point(0, 0), new Point(10, 10), new Point(0, 1), new Point(10, 11), out _));
            Assert.False(GeometryHelper.TryGetIntersection(new Point(1, 0), new Point(1, 10), new Point(2, 0), new Point(2, 10), out _));
        }
    }
}
