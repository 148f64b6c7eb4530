using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.GuideManager;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.MPA;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Guide point history, report name filter, MPA data control and HMI templates: what the user reads back
    /// after the program has written or loaded it.
    /// </summary>
    public class GuideReportMpaTests
    {
        static GuideReportMpaTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
        }

        private const string GuideCsvHeader = "Mode,RunTime,AssemblyGrabX,AssemblyGrabY,AssemblyGrabR,AssemblyGrabRobotX,AssemblyGrabRobotY,AssemblyGrabRobotR,AssemblyTargetX,AssemblyTargetY,AssemblyTargetR,FeatureX,FeatureY,FeatureR,RobotX,RobotY,RobotR,TrainFeatureX,TrainFeatureY,TrainFeatureR,TrainRobotX,TrainRobotY,TrainRobotR,CalibRobotX,CalibRobotY,CalibRobotR,AbsoluteX,AbsoluteY,AbsoluteR,SafeX,SafeY,SafeR";

        private static string GuideCsvRow(string mode, string time, int value)
        {
            return mode + "," + time + string.Concat(Enumerable.Repeat("," + value, 30));
        }

        [Fact]
        public void GuideAnalysis_RowsOfOneMode_AddToTheHistoryOfEachPoint()
        {
            var root = Path.Combine(Path.GetTempPath(), "GuideAnalysis_" + Guid.NewGuid().ToString("N"));
            var folder = root + "\\" + GuideAnalysis.GuidePointsFolder;
            Directory.CreateDirectory(folder);
            try
            {
                // Laid out as the guide calculation atom writes it: a header, then one row per run.
                File.WriteAllLines(Path.Combine(folder, "Guide1.csv"), new[]
                {
                    GuideCsvHeader,
                    GuideCsvRow("Grab", "2024-01-02 03:04:05", 10),
                    GuideCsvRow("Grab", "2024-01-02 03:04:06", 20),
                });

                var tool = new GuideAnalysis(root).Tools.Single();

                // Result, safe, grab image, train image and train robot point.
                Assert.Equal(5, tool.Points.Count);
                Assert.All(tool.Points, p => Assert.Equal(new[] { 10.0, 20.0 }, p.History.Select(h => h.X)));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ReportNameFilter_Equal_ShowsOnlyTheMatchingName()
        {
            var filter = new StringFilter { StringFilter_Equal_Enabled = true, StringFilter_Equal_Constraint = "Width" };

            Assert.True(filter.Execute("Width"));
            Assert.False(filter.Execute("Height"));
        }

        [Fact]
        public void MpaDataControl_SaveAndLoad_KeepsTheRegionNumber()
        {
            var data = new MPADataControl();
            data.GrayList.Add(new MPADataControlItem { DisplayName = "Gray2", No = "2", Value = "128" });

            var loaded = new MPADataControl();
            // Saved inside a DataControl element, as MPAAdjustImageData writes it.
            loaded.Deserialize(new XElement("DataControl", data.Serialize()));

            Assert.Equal("2", loaded.GrayList.Single().No);
        }

        [Fact]
        public void HmiTemplate_SavedAndLoaded_KeepsItsArchiveName()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Templates", "HMI") + Path.DirectorySeparatorChar;
            // Named as AddTemplate names it: the archive keeps the imported file's name, and the
            // user gave the template another name.
            var item = new HMITemplateItem { Name = "Line A", ItemLevel = HMITemplateItemLevel.Custom, Path = folder + "Line1.VpZip" };

            var loaded = new HMITemplateItem();
            loaded.DoDeSerialize(item.DoSerialize(), folder);

            Assert.Equal(folder + "Line1.VpZip", loaded.Path);
        }

        [Fact]
        public void OutputItems_IdTakenByAnotherItem_LeavesBothItemsFindable()
        {
            var items = new OutputItems();
            var a = items.Add("Atom_1_1", "a", false, typeof(int), 1);
            var b = items.Add("Atom_1_2", "b", false, typeof(int), 2);

            Assert.ThrowsAny<ArgumentException>(() => items.UpdateItemId(a.Id, b.Id));

            Assert.Same(a, items.GetItemById("Atom_1_1"));
            Assert.Same(b, items.GetItemById("Atom_1_2"));
        }
    }
}
