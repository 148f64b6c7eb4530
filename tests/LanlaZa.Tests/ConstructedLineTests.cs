using LanlaZa.Feature;
using LanlaZa.Framework;
using Xunit;

namespace LanlaZa.Tests
{
    public class ConstructedLineTests
    {
        static LineData Line(double x1, double y1, double x2, double y2)
        {
            var l = LineData.CreateInstance(false);
            l.StartPoint.X = l.StartPoint.XPixel = x1; l.StartPoint.Y = l.StartPoint.YPixel = y1;
            l.EndPoint.X = l.EndPoint.XPixel = x2; l.EndPoint.Y = l.EndPoint.YPixel = y2;
            l.Valid = true;
            return l;
        }

        [Fact]
        public void BisectorOfParallelLinesDrawnOppositeWaysIsTheirMidline()
        {
            var f = new ConstructedLineFeature { Line = Line(0, 0, 100, 0), Line2 = Line(100, 10, 0, 10) };

            Assert.Equal(0, f.OutputLine.StartPoint.XPixel);
            Assert.Equal(5, f.OutputLine.StartPoint.YPixel);
            Assert.Equal(100, f.OutputLine.EndPoint.XPixel);
            Assert.Equal(5, f.OutputLine.EndPoint.YPixel);
        }

        [Fact]
        public void BisectorOfAVSymmetricAboutTheXAxisRunsAlongIt()
        {
            var f = new ConstructedLineFeature { Line = Line(100, 100, 0, 0), Line2 = Line(100, -100, 0, 0) };

            Assert.Equal(0, f.OutputLine.StartPoint.YPixel);
            Assert.Equal(0, f.OutputLine.EndPoint.YPixel);
            Assert.Equal(120, f.OutputLine.EndPoint.XPixel);
        }
    }
}
