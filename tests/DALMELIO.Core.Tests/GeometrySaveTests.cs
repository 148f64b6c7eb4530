using System.Globalization;
using System.Threading;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using Xunit;

namespace DALMELIO.Core.Tests
{
    public class GeometrySaveTests
    {
        private const int Digits = 9;

        [Fact]
        public void CircularArcKeepsCentreAndRadiusThroughSaveAndLoad()
        {
            var loaded = new VPCircularArc();
            loaded.Deserialize(new VPCircularArc(5, 6, 7, 30, 90).Serialize());

            Assert.Equal(5, loaded.CenterX, Digits);
            Assert.Equal(6, loaded.CenterY, Digits);
            Assert.Equal(7, loaded.Radius, Digits);
            Assert.Equal(90, loaded.AngleSpan, Digits);
        }
    }
}
