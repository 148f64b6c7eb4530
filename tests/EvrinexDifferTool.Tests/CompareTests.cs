using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.EvrinexCompare;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using Moq;
using Xunit;
using static DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction;

namespace EvrinexDifferTool.Tests
{
    /// <summary>
    /// What EvrinexDifferTool shows of two saved tool blocks: the records marked for its trees, and the script
    /// lines its script viewer colours (Add green, Remove red, Change yellow; rows numbered -1 are
    /// padding it leaves out). Its compare view model and compare tool (DALMELIO.CognexExt's
    /// EvrinexCompareToolExternal) hold WPF controls, which Mono can't load, so the compare runs
    /// through DALMELIO.CognexExt's classes as that tool calls them.
    /// </summary>
    public class CompareTests
    {
        public CompareTests()
        {
            // The operation log the compare writes its summary to; without it the compare ends empty.
            TranslateHelper.Initialize("English", new[] { "English" });
            var logger = new Mock<ILoggerService>();
            logger.Setup(l => l.OperationLog).Returns(new Mock<IOperationLog>().Object);
            ServiceManager.Instance.RegisterService(typeof(ILoggerService), logger.Object);
        }

        /// <summary>
        /// EvrinexDifferTool's compare tool without its WPF members: each saved block is read into a record tree
        /// with its script (LoadToolBlock1/2) and the two compared for the trees (Compare with
        /// showOnUi, as the compare view model asks).
        /// </summary>
        private sealed class CompareTool : EvrinexCompareBase
        {
            public CompareTool() : base("")
            {
            }

            public ReflectionRecord Record1 { get; private set; }
            public ReflectionRecord Record2 { get; private set; }

            /// <summary>Added, removed and changed records, changed scripts.</summary>
            public int[] Counts { get; private set; }

            public List<string> Compare(string path1, string path2)
            {
                var map1 = new Dictionary<string, string>();
                var map2 = new Dictionary<string, string>();
                Record1 = Load(path1, map1);
                Record2 = Load(path2, map2);
                var lines = Compare(Record1, Record2, ref map1, ref map2, true);
                Counts = new[] { addNum, rmNum, changeNum, scriptChange };
                return lines;
            }

            private ReflectionRecord Load(string path, Dictionary<string, string> map)
            {
                var block = CogSerializer.LoadObjectFromFile(path) as CogToolBlock;
                var record = new ReflectionRecord(block.Name, block, true, null, null, true);
                GenRecordMap(".", record, ref map);
                return record;
            }
        }

        private static CogToolBlock Block(double startX, params string[] scriptBody)
        {
            var block = new CogToolBlock { Name = "Measure" };
            block.Tools.Add(new CogDistancePointPointTool { Name = "Distance", StartX = startX });
            string source = "public class UserScript\n{\n" + string.Join("", scriptBody.Select(l => l + "\n")) + "}";
            block.Script = new CogScriptSupport(source, new ArrayList(), CogScriptLanguageConstants.CSharp, false);
            return block;
        }

        private static string Save(object obj)
        {
            string path = Path.Combine(Path.GetTempPath(), "EvrinexDifferToolTests", Guid.NewGuid().ToString("N") + ".evrinex");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            CogSerializer.SaveObjectToFile(obj, path);
            return path;
        }

        private static (ReflectionRecordDiffAction, int, string) Line(CodeLine line) => (line.Action, line.Index, line.Code);

        [Fact]
        public void BlocksWithAChangedValueAndScriptLine_DifferInThatRecord_AndThatLine()
        {
            var tool = new CompareTool();
            tool.Compare(Save(Block(0, "    double limit = 5;", "    bool Run() { return true; }")),
                         Save(Block(7.5, "    double limit = 6;", "    bool Run() { return true; }")));

            // The script's source is a record of the block too, so it counts beside the value.
            Assert.Equal(new[] { 0, 0, 2, 1 }, tool.Counts);
            // The trees colour the changed value, and the records above it as holding a change.
            var distance = tool.Record2.Nodes.Single(n => n.Name == "Tools").Nodes.Single();
            Assert.Equal(ChildChanged, distance.DiffAction);
            Assert.Equal(Change, distance.Nodes.Single(n => n.Name == "StartX").DiffAction);
            Assert.All(distance.Nodes.Where(n => n.Name != "StartX"), n => Assert.Equal(None, n.DiffAction));
            // One script, whose third line changed on both sides.
            var oldLines = Assert.Single(tool.oldCodes).Value;
            var newLines = Assert.Single(tool.newCodes).Value;
            Assert.Equal((Change, 3, "    double limit = 5;"), Line(Assert.Single(oldLines, l => l.Action != None)));
            Assert.Equal((Change, 3, "    double limit = 6;"), Line(Assert.Single(newLines, l => l.Action != None)));
        }

        [Fact]
        public void EqualBlocks_DifferNowhere()
        {
            var tool = new CompareTool();
            var lines = tool.Compare(Save(Block(0, "    double limit = 5;")), Save(Block(0, "    double limit = 5;")));

            Assert.Empty(lines);
            Assert.Equal(new[] { 0, 0, 0, 0 }, tool.Counts);
            Assert.Empty(tool.oldCodes);
            Assert.Equal(None, tool.Record2.DiffAction);
        }

        [Fact]
        public void AnAddedAndARemovedScriptLine_StandOnTheirSide_WithAPaddingRowOnTheOther()
        {
            // The script viewer's lines, as the main window asks for them when a Script record is
            // double-clicked.
            var before = Block(0, "    double limit = 5;", "    int count = 1;", "    bool Run() { return true; }");
            var after = Block(0, "    double limit = 5;", "    bool Run() { return true; }", "    string name;");
            var scripts = new Dictionary<string, string>();
            var left = new Dictionary<string, List<CodeLine>>();
            var right = new Dictionary<string, List<CodeLine>>();

            ReflectionRecord.DiffScript(new ReflectionRecord(before.Name, before, true, null, null, true),
                new ReflectionRecord(after.Name, after, true, null, null, true), ref scripts, ref left, ref right, "");

            var oldLines = Assert.Single(left).Value.Where(l => l.Action != None).Select(Line);
            var newLines = Assert.Single(right).Value.Where(l => l.Action != None).Select(Line);
            Assert.Equal(new[] { (Remove, 4, "    int count = 1;"), (Add, -1, (string)null) }, oldLines);
            Assert.Equal(new[] { (Remove, -1, (string)null), (Add, 5, "    string name;") }, newLines);
        }

        [Fact]
        public void AFileThatIsNoToolBlock_IsNotCompared()
        {
            // The compare tool reads a side in the same steps (the file, as a tool block, into
            // records); when they fail its load answers false, and EvrinexDifferTool sets the side's LoadError.
            string tool = Save(new CogDistancePointPointTool { Name = "Distance" });

            Assert.Null(new EvrinexCompareTool("Measure").Compare(tool, Block(0)));
        }
    }
}
