using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Threading;
using BraveTro;
using LanlaZa.Feature;
using LanlaZa.Framework;
using LanlaZa.Measure;
using LanlaZa.Misc;
using LanlaZa.Preprocess;
using LanlaZa.UI;
using OfficeOpenXml;
using Xunit;

namespace LanlaZa.Tests
{
    // One class: the measuring system is a singleton, so the jobs run one after another.
    public class MeasureTests : IDisposable
    {
        const float Pitch = 0.1f;   // mm per pixel
        readonly MSystem sys = MSystem.GetInstance();

        public void Dispose() { sys.RemoveAllModules(); }

        static ManagedDataFrameFloat3DStruct Frame(int w, int h, Func<int, int, float> z, byte binning = 0)
        {
            var f = new ManagedDataFrameFloat3DStruct();
            f.FrameInfo.DataInfo.XPixResolution = (ushort)w;
            f.FrameInfo.DataInfo.YPixResolution = (ushort)h;
            f.FrameInfo.DeviceInfo.XMax = w * Pitch / 2;
            f.FrameInfo.DeviceInfo.YMax = h * Pitch / 2;
            f.FrameInfo.DeviceInfo.ZMax = 10;
            f.FrameInfo.BasicSetings.BinningState = binning;
            f.Data = new DataPointFloat3DStruct[w * h];
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    f.Data[i + j * w] = new DataPointFloat3DStruct { X = i * Pitch, Y = j * Pitch, Z = z(i, j) };
            return f;
        }

        static RectangleRegion Rect(RectangleRegion r, double x, double y, double w, double h)
        {
            r.XStartRelative = x; r.YStartRelative = y; r.Width = w; r.Height = h;
            return r;
        }

        // Update stamps have millisecond resolution: a frame must not share the set-up's stamp.
        void Run(ManagedDataFrameFloat3DStruct frame)
        {
            Thread.Sleep(3);
            sys.SetSource3D(frame);
        }

        T Add<T>(IModuleFactory factory) where T : ModuleBase
        {
            return (T)sys.AddModule(sys.ModuleFactories.First(f => f.GetType() == factory.GetType()));
        }

        [Fact]
        public void PlaneFitGivesFlatnessAndPointToPlaneDistanceOfAStep()
        {
            // Left half: a plane with a +-0.01 mm checkerboard; right half: a step 0.5 mm higher.
            var frame = Frame(40, 20, (i, j) => i < 20 ? ((i + j) % 2 == 0 ? 0.01f : -0.01f) : 0.5f);
            var source = sys.Model3Ds[0];

            var plane = Add<PlaneFeature>(new PlaneFeatureFactory());
            plane.FilterRatio = 0;
            Rect(plane.MultipleRegion[0], 2, 2, 15, 15);
            plane.Model3D = source;

            var point = Add<PointFeature>(new PointFeatureFactory());
            Rect(point.Region, 25, 5, 10, 10);
            point.Model3D = source;

            var flatness = Add<FlatnessMeasure>(new FlatnessMeasureFactory());
            flatness.Plane = plane.Plane;
            var distance = Add<PointToPlaneMeasure>(new PointToPlaneMeasureFactory());
            distance.Point = point.Point;
            distance.Plane = plane.Plane;
            distance.Result.NominalValue = 0.5;
            distance.Result.LowerTolerence = distance.Result.UpperTolerence = 0.01;

            Run(frame);

            Assert.True(plane.Plane.Valid);
            Assert.Equal(1.0, plane.Plane.ZNormal, 3);
            Assert.Equal(0.02, flatness.Result.Value, 3);
            Assert.Equal(0.5, distance.Result.Value, 3);
            Assert.True(distance.Result.Pass);
            Assert.True(sys.Pass);
        }

        [Fact]
        public void CircleFeatureFindsTheEdgeOfARaisedDisc()
        {
            var frame = Frame(60, 60, (i, j) => (i - 30) * (i - 30) + (j - 30) * (j - 30) <= 15 * 15 ? 1f : 0f);
            var circle = Add<CircleFeature>(new CircleFeatureFactory());
            var region = circle.Region;
            region.CenterXRelative = 30; region.CenterYRelative = 30;
            region.OuterRadius = 22; region.InnerRadius = 8;
            region.SweepAngle = 360;
            circle.Model3D = sys.Model3Ds[0];

            Run(frame);
            Assert.True(circle.Circle.Valid);
            // Edges fall on whole pixels inside the rim (radius 15 px, pitch 0.1 mm).
            Assert.InRange(circle.Circle.RadiusPixel, 14, 15.5);
            Assert.InRange(circle.Circle.Radius, 1.4, 1.55);
            Assert.Equal(30, circle.Circle.Center.XPixel, 0);
            Assert.Equal(3.0, circle.Circle.Center.Y, 1);
        }

        [Fact]
        public void CorrectPlaneLevelsATiltedPart()
        {
            var frame = Frame(30, 30, (i, j) => 1 + 0.05f * i * Pitch);
            var source = sys.Model3Ds[0];
            var plane = Add<PlaneFeature>(new PlaneFeatureFactory());
            Rect(plane.MultipleRegion[0], 5, 5, 20, 20);
            plane.Model3D = source;
            var correct = Add<CorrectPlane>(new CorrectPlaneFactory());
            correct.Input3D = source;
            correct.Plane = plane.Plane;

            Run(frame);

            Assert.True(correct.Output3D.Valid);
            Assert.All(correct.Output3D.Data.Where(p => p.IsValid), p => Assert.Equal(0, p.Z, 3));
        }

        [Fact]
        public void RegionsRescaleWhenTheSensorSwitchesBinning()
        {
            Run(Frame(40, 40, (i, j) => 0));
            var region = Rect(RectangleRegion.CreateInstance(true), 10, 8, 20, 6);

            Run(Frame(20, 20, (i, j) => 0, binning: 1));

            Assert.Equal(BinningStateEnum.Binning2x2, region.BinningState);
            Assert.Equal(new[] { 5.0, 4, 10, 3 }, new[] { region.XStart, region.YStart, region.Width, region.Height });
            Run(Frame(40, 40, (i, j) => 0));
            Assert.Equal(20, region.Width);
        }

        [Fact]
        public void ReportWritesEachFramesResultsToAWorkbook()
        {
            string dir = Path.Combine(Path.GetTempPath(), "LanlaZaReport" + Guid.NewGuid().ToString("N"));
            var flatness = Add<FlatnessMeasure>(new FlatnessMeasureFactory());
            var plane = Add<PlaneFeature>(new PlaneFeatureFactory());
            Rect(plane.MultipleRegion[0], 2, 2, 10, 10);
            plane.Model3D = sys.Model3Ds[0];
            flatness.Plane = plane.Plane;
            var report = Add<Report>(new ReportFactory());
            report.Directory = dir;
            report.MaxRecords = 1;

            Run(Frame(20, 20, (i, j) => 0));

            var file = Directory.GetFiles(dir, "*.xlsx", SearchOption.AllDirectories).Single();
            using (var xlsx = new ExcelPackage(new FileInfo(file)))
            {
                var sheet = xlsx.Workbook.Worksheets[flatness.Result.Name];
                Assert.Equal((double)MSystem.FrameNumber, Convert.ToDouble(sheet.Cells[2, 1].Value));
                Assert.Equal(0.0, Convert.ToDouble(sheet.Cells[2, 5].Value), 6);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void HorizontalCrossSectionFitsTheHeightsAlongY()
        {
            // Height rises along Y; the region reaches past the right edge and down to the last row.
            var section = Add<CrossSectionRectangle>(new CrossSectionRectangleFactory());
            section.IsHorizontal = true;
            Rect(section.Region, 20, 5, 20, 24);

            Run(Frame(30, 30, (i, j) => 0.05f * j));

            Assert.Equal(0.25, section.z1, 3);
            Assert.Equal(1.45, section.z2, 3);
        }

        [Fact]
        public void CrossSectionFollowsItsLineAfterTheSameLineIsSetAgain()
        {
            var section = Add<CrossSection>(new CrossSectionFactory());
            var line = LineData.CreateInstance(true);
            line.StartPoint.XPixel = 5; line.StartPoint.YPixel = 10;
            line.EndPoint.XPixel = 15; line.EndPoint.YPixel = 10;
            section.UseLineFeature = true;
            section.InputLine = line;
            Run(Frame(30, 30, (i, j) => 0.05f * i));

            section.InputLine = line;
            line.EndPoint.XPixel = 25;
            line.SetTimestamp();

            Assert.Equal(21, section.Output3D.Data.Length);
        }

        [Fact]
        public void ReportRecordsResultsThatShareAName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "LanlaZaReport" + Guid.NewGuid().ToString("N"));
            var plane = Add<PlaneFeature>(new PlaneFeatureFactory());
            Rect(plane.MultipleRegion[0], 2, 2, 10, 10);
            plane.Model3D = sys.Model3Ds[0];
            foreach (var flatness in new[] { Add<FlatnessMeasure>(new FlatnessMeasureFactory()), Add<FlatnessMeasure>(new FlatnessMeasureFactory()) })
            {
                flatness.Name = "Gap";
                flatness.Plane = plane.Plane;
            }
            var report = Add<Report>(new ReportFactory());
            report.Directory = dir;
            report.MaxRecords = 1;

            Run(Frame(20, 20, (i, j) => 0));

            var file = Directory.GetFiles(dir, "*.xlsx", SearchOption.AllDirectories).Single();
            using (var xlsx = new ExcelPackage(new FileInfo(file)))
                Assert.Equal((double)MSystem.FrameNumber, Convert.ToDouble(xlsx.Workbook.Worksheets["Gap"].Cells[2, 1].Value));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadingAFileWithoutAVersionFailsAndKeepsTheSource()
        {
            var source = sys.Model3Ds[0];
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Configuration />");

            Assert.False(sys.LoadConfiguration(file));
            Assert.Same(source, sys.Model3Ds.Single());
            File.Delete(file);
        }

        [Fact]
        public void SettingPanelWritesAnEditedToleranceToTheMeasure()
        {
            var measure = Add<FlatnessMeasure>(new FlatnessMeasureFactory());
            measure.Collapse = false;
            using (var form = new Form())
            {
                var panel = new ModuleSettingPanel();
                form.Controls.Add(panel);
                form.Show();
                panel.SetModule(measure);
                var boxes = Controls(panel).OfType<ValidationTextBox>().ToList();
                var upper = boxes.Single(c => c.Name == "UpperTolerenceTb");
                Assert.Equal("9999", upper.Text);
                // Typed text is written when the box loses focus.
                upper.Focus();
                upper.Text = "0.25";
                boxes.Single(c => c.Name == "NominalValueTb").Focus();
                Application.DoEvents();
                Assert.Equal(0.25, measure.Result.UpperTolerence);
            }
        }

        static IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));
        }

        [Fact]
        public void ResultsAreRectifiedThenJudgedAgainstTheTolerances()
        {
            var r = MeasureResult.CreateInstance(false);
            r.UseRectify = true; r.RectifyRatio = 1.02; r.RectifyOffset = -0.1;
            r.NominalValue = 10; r.UpperTolerence = 0.05; r.LowerTolerence = 0.05;
            r.Valid = true;
            r.Value = 10;                     // 10 * 1.02 - 0.1
            Assert.Equal(10.1, r.Value, 9);
            Assert.False(r.JudgePass());
            r.Value = 9.9;                    // 9.998
            Assert.True(r.JudgePass());
            r.Valid = false;
            Assert.False(r.JudgePass());
        }
    }
}
