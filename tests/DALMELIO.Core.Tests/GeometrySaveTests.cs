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

        [Fact]
        public void AnnulusSectionKeepsItsArcThroughSaveAndLoad()
        {
            var loaded = new VPCircularAnnulusSection();
            loaded.Deserialize(new VPCircularAnnulusSection(5, 6, 7, 30, 90, 0.25).Serialize());

            Assert.Equal(5, loaded.CenterX, Digits);
            Assert.Equal(7, loaded.Radius, Digits);
            Assert.Equal(30, loaded.StartAngle, Digits);
            Assert.Equal(0.25, loaded.RadialScale, Digits);
        }

        [Fact]
        public void ArcCaliperSavedWithoutCountGetsThreeCalipers()
        {
            var xml = new VPCaliperCircularArc(5, 6, 7, 30, 90, 4, 2, 3, true).Serialize();
            xml.Attribute(VPCaliperCircularArc.SegCount).Remove();

            var loaded = new VPCaliperCircularArc();
            loaded.Deserialize(xml);

            Assert.Equal(3, loaded.Count);
        }

        [Fact]
        public void PointTextReadsBackUnderACommaDecimalCulture()
        {
            var before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var text = new DPoint(1.5, -2.25).ToString();

                Assert.True(DPoint.TryParse(text, out var back));
                Assert.Equal(new DPoint(1.5, -2.25), back);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
