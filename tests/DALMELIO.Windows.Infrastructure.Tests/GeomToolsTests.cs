using System.Windows;
using DALMELIO.Windows.Infrastructure.Utilities;
using Xunit;

namespace DALMELIO.Windows.Infrastructure.Tests
{
    public class GeomToolsTests
    {
        [Fact]
        public void PointInsideTheSegmentIsAtDistanceZero()
        {
            Assert.Equal(0, GeomTools.DistanceToLine(new Point(0.1, 0.1), new Point(0, 0), new Point(1, 1)), 6);
        }
    }
}
