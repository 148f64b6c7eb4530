using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.EvrinexCompare;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// The reflection-record diff of saved tool blocks, which the tool-block atom runs before it
    /// overwrites its saved block and EvrinexDifferTool's compare tool shows: each block is read into a tree of
    /// its members, the trees flattened to paths and compared.
    /// </summary>
    public class CompareTests
    {
        public CompareTests()
        {
            // The operation log the summary is written to.
            _ = Engine.Instance;
        }

        private static CogToolBlock Load(string path)
        {
            return (CogToolBlock)CogSerializer.LoadObjectFromFile(path);
        }

        [Fact]
        public void Compare_ReportsAChangedValue_BetweenTwoSavedBlocks_AndLogsIt()
        {
            string saved = ToolBlockAtomTests.Save(ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1));
            var changed = ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1);
            ((CogDistancePointPointTool)changed.Tools["Distance"]).StartX = 7.5;

            var lines = new EvrinexCompareTool("Measure").Compare(saved, Load(ToolBlockAtomTests.Save(changed)));

            var change = Assert.Single(lines, l => l.StartsWith("* : "));
            // The path of the member, shortened for reading, and its old and new values.
            Assert.Equal("* : ./[\"Distance\"]/StartX : StartX = 0 => StartX = 7.5", change);
            Assert.Empty(lines.Where(l => l.StartsWith("+ : ") || l.StartsWith("- : ")));
            Assert.Contains(Engine.Instance.OperationLog, entry => entry.Contains(change));
        }

        [Fact]
        public void Compare_OfTwoEqualBlocks_ReportsNothing()
        {
            string saved = ToolBlockAtomTests.Save(ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1));

            var lines = new EvrinexCompareTool("Measure").Compare(saved, ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1));

            Assert.Empty(lines);
        }

        [Fact]
        public void Records_OfABlockWithAToolMore_DifferByThatToolAlone()
        {
            var before = ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1);
            var after = ToolBlockAtomTests.MeasuringBlock(0, 0, 1, 1);
            after.Tools.Add(new CogFitCircleTool { Name = "Circle" });
            var compare = new EvrinexCompareTool("Measure");
            var map1 = new Dictionary<string, string>();
            var map2 = new Dictionary<string, string>();
            compare.GenRecordMap(".", new ReflectionRecord(before.Name, before), ref map1);
            compare.GenRecordMap(".", new ReflectionRecord(after.Name, after), ref map2);

            compare.CompareDictionaries(map1, map2, out var removed, out var added, out var modified);

            Assert.Empty(removed);
            // The new tool is reported once, not once per member.
            var tool = Assert.Single(added);
            Assert.Contains("Circle", tool.Key);
        }
    }
}
