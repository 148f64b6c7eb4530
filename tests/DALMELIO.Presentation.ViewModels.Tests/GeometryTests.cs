using System.Collections.Generic;
using System.Reflection;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Shape view models: edits typed into a shape's fields reach the shape.
    /// </summary>
    public class GeometryTests
    {
        [Fact]
        public void Polygon_ThatIsNoRegion_TakesAPointEdit()
        {
            var polygon = new VPPolygon(new List<VPPoint> { new VPPoint(0, 0), new VPPoint(10, 0), new VPPoint(10, 10) });
            var vm = new VPPolygonViewModel(polygon);

            vm.SetPoint(1, 20, 5);

            Assert.Equal(20, polygon.Points[1].X);
            Assert.Equal(5, polygon.Points[1].Y);
        }

        [Fact]
        public void Arc_RefittedToARectangle_TakesTheEndAngleItHadBefore()
        {
            var vm = new VPCircularArcViewModel(new VPCircularArc(0, 0, 10, 0, 90));
            vm.EndAngle = 120;

            // The refit starts the arc at 0 with a span of 180.
            vm.FitToRect(new VPRect(0, 0, 20, 20), VPTransform.Identity);
            vm.EndAngle = 120;

            Assert.Equal(120, vm.AngleSpan);
        }

        [Fact]
        public void Arc_WithOpenGL_TakesAnEndAngleEdit()
        {
            var useOpenGL = typeof(VPCircularArcViewModel).GetField("UseOpenGL", BindingFlags.NonPublic | BindingFlags.Static);
            var vm = new VPCircularArcViewModel(new VPCircularArc(0, 0, 10, 90, 90));
            var was = useOpenGL.GetValue(null);
            useOpenGL.SetValue(null, true);
            try
            {
                vm.EndAngle = 0;

                // OpenGL keeps the sign of a span, so the arc now runs back from 90 to 0.
                Assert.Equal(-90, vm.AngleSpan);
            }
            finally
            {
                useOpenGL.SetValue(null, was);
            }
        }
    }
}
