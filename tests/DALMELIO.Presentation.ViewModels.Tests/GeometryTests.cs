using System.Collections.Generic;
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

    }
}
