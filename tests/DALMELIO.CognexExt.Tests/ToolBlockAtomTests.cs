using System;
using System.IO;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Services.Zalnovio.Procedure;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// The tool-block atom, made by an atom factory as the plugin fills it (the stand-in library's
    /// missing licence keeps the plugin from filling the engine's own), loading a saved tool block
    /// and run as the engine runs atoms, on an image the test builds.
    /// </summary>
    public class ToolBlockAtomTests
    {
        private static readonly Lazy<AtomFactoryManager> Factory = new Lazy<AtomFactoryManager>(() =>
        {
            _ = Engine.Instance;
            var factory = new AtomFactoryManager();
            factory.RegisterCreator("Cognex.ToolBlock", s => new AtomToolBlock());
            return factory;
        });

        /// <summary>
        /// A tool block measuring the distance between the two points its inputs give, and fitting
        /// a line to the points given to its fit tool.
        /// </summary>
        internal static CogToolBlock MeasuringBlock(params double[] fitPoints)
        {
            var block = new CogToolBlock { Name = "Measure" };
            block.Inputs.Add(new CogToolBlockTerminal("Image", typeof(ICogImage)));
            foreach (var name in new[] { "X1", "Y1", "X2", "Y2" })
                block.Inputs.Add(new CogToolBlockTerminal(name, typeof(double)));

            var distance = new CogDistancePointPointTool { Name = "Distance" };
            distance.DataBindings.Add("InputImage", block.Inputs, "Image");
            distance.DataBindings.Add("StartX", block.Inputs, "X1");
            distance.DataBindings.Add("StartY", block.Inputs, "Y1");
            distance.DataBindings.Add("EndX", block.Inputs, "X2");
            distance.DataBindings.Add("EndY", block.Inputs, "Y2");
            block.Tools.Add(distance);

            var fit = new CogFitLineTool { Name = "FitLine" };
            for (int i = 0; i + 1 < fitPoints.Length; i += 2)
                fit.RunParams.AddPoint(fitPoints[i], fitPoints[i + 1]);
            fit.DataBindings.Add("InputImage", block.Inputs, "Image");
            block.Tools.Add(fit);

            block.Outputs.Add(new CogToolBlockTerminal("Distance", typeof(double)));
            block.Outputs.Add(new CogToolBlockTerminal("Fit", typeof(CogFitLineResult)));
            block.Outputs.DataBindings.Add("Distance", distance, "Distance");
            block.Outputs.DataBindings.Add("Fit", fit, "Result");
            return block;
        }

        internal static string Save(CogToolBlock block)
        {
            string path = Path.Combine(Path.GetTempPath(), "CognexExtTests", Guid.NewGuid().ToString("N") + ".evrinex");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            CogSerializer.SaveObjectToFile(block, path);
            return path;
        }

        private static void SetInput(AtomToolBlock atom, string name, object value)
        {
            var item = ((AtomToolBlockSetting)atom.Setting).InputItems.Single(i => i.Name == name);
            item.Item.IsReferenceMode = false;
            item.Item.CustomValue = value;
        }

        [Fact]
        public void ImportedBlock_GivesTheAtomAnInputPerInputTerminal_AndAnOutputPerOutputTerminal()
        {
            var atom = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            atom.ImportToolBlock(Save(MeasuringBlock(0, 0, 1, 1)));

            var setting = (AtomToolBlockSetting)atom.Setting;
            Assert.Equal(new[] { "Image", "X1", "Y1", "X2", "Y2" }, setting.InputItems.Select(i => i.Name));
            Assert.Equal(typeof(ICogImage), setting.InputItems[0].Type);
            Assert.Equal(typeof(double), setting.InputItems[1].Type);
            Assert.NotNull(atom.OutputItems.GetItemByName("Distance"));
            Assert.Equal(typeof(CogFitLineResult), atom.OutputItems.GetItemByName("Fit").Type);
        }

        [Fact]
        public void ReimportedBlock_WhoseOutputChangedType_LeavesOneOutputOfTheNewType()
        {
            var atom = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            atom.ImportToolBlock(Save(MeasuringBlock(0, 0, 1, 1)));
            var block = MeasuringBlock(0, 0, 1, 1);
            block.Outputs.Remove("Distance");
            block.Outputs.Add(new CogToolBlockTerminal("Distance", typeof(int)));
            atom.ImportToolBlock(Save(block));

            var distance = atom.OutputItems.Items.Where(i => i.Name == "Distance").ToList();
            Assert.Single(distance);
            Assert.Equal(typeof(int), distance[0].Type);
        }

        [Fact]
        public void Run_MeasuresTheDistanceBetweenTheGivenPoints_AndFitsTheLineThroughTheGivenPoints()
        {
            var atom = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            // Points on a line through (1, 2) rising at 30 degrees.
            double t = Math.Tan(Math.PI / 6);
            atom.ImportToolBlock(Save(MeasuringBlock(1, 2, 3, 2 + 2 * t, 5, 2 + 4 * t, 9, 2 + 8 * t)));
            SetInput(atom, "Image", new CogImage8Grey(64, 48));
            SetInput(atom, "X1", 1.0);
            SetInput(atom, "Y1", 2.0);
            SetInput(atom, "X2", 4.0);
            SetInput(atom, "Y2", 6.0);

            Assert.True(atom.Run(false));
            Assert.Equal(5.0, (double)atom.OutputItems.GetValueByName("Distance"), 9);
            var fit = (CogFitLineResult)atom.OutputItems.GetValueByName("Fit");
            Assert.Equal(4, fit.NumPointsUsed);
            Assert.Equal(0.0, fit.RMSError, 9);
            Assert.Equal(30.0, fit.GetLine().Rotation * 180 / Math.PI, 6);

            // New points, same block: the distance follows its inputs.
            SetInput(atom, "X2", 1.0);
            SetInput(atom, "Y2", -1.0);
            Assert.True(atom.Run(false));
            Assert.Equal(3.0, (double)atom.OutputItems.GetValueByName("Distance"), 9);
        }

        [Fact]
        public void Run_OfABlockMissingAnInputTheAtomGives_FailsWithoutRunningTheBlock()
        {
            var atom = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            atom.ImportToolBlock(Save(MeasuringBlock(0, 0, 1, 1)));
            var block = ((AtomToolBlockSetting)atom.Setting).ToolBlockData.ToolBlock;
            block.Inputs.Remove("Y2");

            SetInput(atom, "X1", 1.0);
            Assert.False(atom.Run(false));
            // The inputs before the missing one were given, but the block was not run.
            Assert.Equal(1.0, block.Inputs["X1"].Value);
            Assert.Null(block.Outputs["Distance"].Value);
        }

        [Fact]
        public void DeletingAnAtom_MovesItsOwnBlockAside_AndLeavesTheBlockOfAnAtomNamedAfterIt()
        {
            // Two atoms named "X" and "X_Find", each with its block in the tool-block folder.
            string name = "Cam" + Guid.NewGuid().ToString("N");
            var deleted = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            var kept = (AtomToolBlock)Factory.Value.Create(Engine.Tool("Cognex.ToolBlock"));
            deleted.CustomizedName = name;
            kept.CustomizedName = name + "_Find";
            string deletedFile = ((AtomToolBlockSetting)deleted.Setting).GetEvrinexFilePath();
            string keptFile = ((AtomToolBlockSetting)kept.Setting).GetEvrinexFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(keptFile));
            CogSerializer.SaveObjectToFile(MeasuringBlock(0, 0, 1, 1), deletedFile);
            CogSerializer.SaveObjectToFile(MeasuringBlock(0, 0, 1, 1), keptFile);

            deleted.OnDeleted();

            Assert.False(File.Exists(deletedFile));
            Assert.True(File.Exists(keptFile));
        }
    }
}
