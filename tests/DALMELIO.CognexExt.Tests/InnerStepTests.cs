using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using Moq;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// A feature atom's inner steps: a point-to-point distance step of a step manager, computing from
    /// the points registered with the manager (as the steps before it publish them), run as the
    /// engine runs atoms; and the lines a fixture result step's view offers.
    /// </summary>
    public class InnerStepTests
    {
        private readonly InnerAtomStepManager _manager = new InnerAtomStepManager(null);
        private readonly InnerAtomStep _step;

        public InnerStepTests()
        {
            _ = Engine.Instance;
            _manager.CogImage = new CogImage8Grey(64, 48);
            _step = new InnerAtomStep(null, "Measure", _manager);
            _manager.AddStep(_step);

            // The points an earlier step found, published under "<atom id>_<output name>".
            var finder = new Mock<IAtom>();
            finder.Setup(a => a.Id).Returns("Finder");
            Publish(finder.Object, "P1", new Point(1, 2));
            Publish(finder.Object, "P2", new Point(4, 6));
        }

        private void Publish(IAtom atom, string name, object value)
        {
            var item = new OutputItem(atom.Id + "_" + name, name, true, value.GetType(), value);
            _manager.RegisterInnerAtomData(item.Id, new InnerRefAtomData(atom, null, item));
        }

        private InnerAtom_DistancePointPoint NewDistanceStep(string point1, string point2, DistancePointPointMode mode)
        {
            var atom = new InnerAtom_DistancePointPoint();
            atom.InitAtom(null, 0);
            atom.ManagerBlongTo = _manager;
            atom.StepBlongTo = _step;
            var setting = (InnerAtomSetting_DistancePointPoint)atom.Setting;
            setting.Point1Id = point1;
            setting.Point2Id = point2;
            setting.Mode = mode;
            return atom;
        }

        [Theory]
        [InlineData(DistancePointPointMode.XY, 5.0)]
        [InlineData(DistancePointPointMode.X, 3.0)]
        [InlineData(DistancePointPointMode.Y, 4.0)]
        public void DistanceStep_ComputesFromTheGivenPoints_AlongTheAxesItsModeNames(DistancePointPointMode mode, double expected)
        {
            var atom = NewDistanceStep("Finder_P1", "Finder_P2", mode);

            Assert.True(atom.Run(false));
            Assert.Equal(expected, (double)atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegValue), 9);
            // Within the default limits (-9999.999 to 9999.999).
            Assert.Equal(true, atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegResult));
            Assert.Equal($"{expected}, OK;", atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegOKNGString));
        }

        [Fact]
        public void DistanceStep_JudgesTheDistanceAgainstItsLimits()
        {
            var atom = NewDistanceStep("Finder_P1", "Finder_P2", DistancePointPointMode.XY);
            var setting = (InnerAtomSetting_DistancePointPoint)atom.Setting;
            setting.Max = 4.5;

            Assert.True(atom.Run(false));
            Assert.Equal(false, atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegResult));
            Assert.Equal("5, NG;", atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegOKNGString));

            setting.Max = 5.0;
            Assert.True(atom.Run(false));
            Assert.Equal(true, atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegResult));

            // With neither limit on, the step measures without judging.
            setting.MinEnabled = false;
            setting.MaxEnabled = false;
            Assert.True(atom.Run(false));
            Assert.Null(atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegResult));
            Assert.Equal("5, NULL;", atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegOKNGString));
        }

        [Fact]
        public void DistanceStep_FailsWhenAPointIsNotGiven()
        {
            var atom = NewDistanceStep("Finder_P1", "Finder_P3", DistancePointPointMode.XY);

            Assert.False(atom.Run(false));
            Assert.Equal(0x00411271, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
        }

        [Theory]
        [InlineData(false, -8.0, 4.0)]
        [InlineData(true, 8.0, -4.0)]
        public void SignedPointLineDistance_TellsTheSideOfTheLine_WhichSwapOrienFlips(bool swap, double above, double below)
        {
            var finder = new Mock<IAtom>();
            finder.Setup(a => a.Id).Returns("Lines");
            Publish(finder.Object, "Line", new CogLine { X = 0, Y = 1, Rotation = 0 });
            Publish(finder.Object, "Above", new Point(4, 9));
            Publish(finder.Object, "Below", new Point(4, -3));

            double Distance(string point)
            {
                var atom = new InnerAtom_DistancePointLine();
                atom.InitAtom(null, 0);
                atom.ManagerBlongTo = _manager;
                atom.StepBlongTo = _step;
                var setting = (InnerAtomSetting_DistancePointLine)atom.Setting;
                setting.PointId = point;
                setting.LineId = "Lines_Line";
                setting.EnableOrien = true;
                setting.SwapOrien = swap;
                Assert.True(atom.Run(false));
                return (double)atom.OutputItems.GetValueByName(InnerAtomGlueBase.SegValue);
            }

            Assert.Equal(above, Distance("Lines_Above"), 9);
            Assert.Equal(below, Distance("Lines_Below"), 9);
        }

        [Fact]
        public void MiddleLineStep_OfLinesAt0And120Degrees_OutputsTheBisectorAtMinus30()
        {
            var lines = new Mock<IAtom>();
            lines.Setup(a => a.Id).Returns("Lines");
            Publish(lines.Object, "A", new CogLine { X = 0, Y = 0, Rotation = 0 });
            Publish(lines.Object, "B", new CogLine { X = 0, Y = 0, Rotation = 2 * System.Math.PI / 3 });
            var atom = new InnerAtom_MiddleLine();
            atom.InitAtom(null, 0);
            atom.ManagerBlongTo = _manager;
            atom.StepBlongTo = _step;
            atom.Setting.Segment1 = "Lines_A";
            atom.Setting.Segment2 = "Lines_B";

            atom.Run(false);

            // The line at 120 degrees is the line at -60; the two meet at 60 degrees, halved at -30.
            Assert.Equal(-30.0, (double)atom.OutputItems.GetValueByName("Angle"), 9);
        }

        [Fact]
        public void FixtureResultStep_RunWithoutItsPoint_ClearsTheLastRunsTransform()
        {
            var found = new Mock<IAtom>();
            found.Setup(a => a.Id).Returns("Found");
            Publish(found.Object, "Line", new CogLine { X = 0, Y = 0, Rotation = 0 });
            var atom = new InnerAtom_SetFixtureResult();
            atom.InitAtom(null, 0);
            atom.ManagerBlongTo = _manager;
            atom.StepBlongTo = _step;
            var setting = (InnerAtomSetting_SetFixtureResult)atom.Setting;
            setting.PointOutputRefID = "Finder_P1";
            setting.LineOutputRefID = "Found_Line";
            atom.Run(false);
            Assert.NotNull(atom.OutputItems.GetValueByName(InnerAtom_SetFixtureResult.SegResult));

            // The point is no longer given: the step fails and must not hand on the old transform.
            setting.PointOutputRefID = "Finder_P3";
            atom.Run(false);

            Assert.Null(atom.OutputItems.GetValueByName(InnerAtom_SetFixtureResult.SegResult));
        }

        [Fact]
        public void FixtureResultStep_ShownAgain_OffersTheLinesEarlierStepsNowGive()
        {
            // A package of its own: lines that step 1 gives, the fixture result in step 2.
            var manager = new InnerAtomStepManager(null);
            manager.AddStep(new InnerAtomStep(null, "Lines", manager));
            var resultStep = new InnerAtomStep(null, "Result", manager);
            manager.AddStep(resultStep);
            var lines = new Mock<IAtom>();
            lines.Setup(a => a.Id).Returns("Lines");
            void PublishLine(string name)
            {
                var item = new OutputItem("Lines_" + name, name, true, typeof(CogLine), new CogLine());
                manager.RegisterInnerAtomData(item.Id, new InnerRefAtomData(lines.Object, null, item, "1_0"));
            }
            PublishLine("Edge");
            var atom = new InnerAtom_SetFixtureResult();
            atom.InitAtom(null, 0);
            atom.ManagerBlongTo = manager;
            atom.StepBlongTo = resultStep;
            var viewModel = new InnerAtom_SetFixtureResult_ViewModel(atom);
            var told = new List<string>();
            viewModel.PropertyChanged += (s, e) => told.Add(e.PropertyName);

            // A line step 1 gives once the step's view is open, then the step shown again.
            PublishLine("Base");
            viewModel.UpdateDisplay();

            Assert.Equal(new[] { "Lines_Base", "Lines_Edge" }, viewModel.LinesItems.Select(l => l.ID).OrderBy(id => id));
            Assert.Contains(nameof(viewModel.LinesItems), told);
        }
    }
}
