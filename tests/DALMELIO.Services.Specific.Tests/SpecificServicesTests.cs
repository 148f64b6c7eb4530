using System;
using System.IO;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Specific;
using DALMELIO.Services.Specific.SolutionManager;
using DALMELIO.Services.Specific.ToolBox;
using Moq;
using Xunit;

namespace DALMELIO.Services.Specific.Tests
{
    // The services read their files relative to ServiceManager.RootPath, which is set per test to
    // <temp>/bin; "../X" settings therefore land in <temp>/X.
    public class SpecificServicesTests : IDisposable
    {
        private readonly string _top = Path.Combine(Path.GetTempPath(), "spec" + Guid.NewGuid().ToString("N"));

        public SpecificServicesTests()
        {
            Directory.CreateDirectory(Path.Combine(_top, "bin"));
            ServiceManager.AssignRootPath(Path.Combine(_top, "bin"));
            TranslateHelper.Initialize("English", new[] { "English" });
        }

        public void Dispose() => Directory.Delete(_top, true);

        private string Write(string relative, string text)
        {
            var path = Path.Combine(_top, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private void WriteBaseToolBox()
        {
            Write("bin/AtomsGroup.xml", "<Root><G Name='Signal'><T Name='Trigger'/></G><G Name='Logic'><T Name='And'/></G><G Name='Blob'><T Name='Find'/></G></Root>");
            Write("bin/HMIToolGroup.xml", "<Root/>");
            Write("bin/AtomsAlgorithm.xml", "<Root/>");
            Write("bin/DeviceGroup.xml", "<Root><G Name='Camera'><T Name='Gige'/></G></Root>");
        }

        [Fact]
        public void ToolBoxListsAtomToolsByGroupWithTheirKind()
        {
            WriteBaseToolBox();
            var box = new ToolBoxService();

            // Without plugins the external-plugin group is still added, empty and unnamed.
            Assert.Equal(new[] { "Signal", "Logic", "Blob", null }, box.AtomTools.Select(g => g.Name));
            Assert.Equal(AtomToolType.Source, ((AtomToolInfo)box.GetToolInfo("Signal.Trigger")).ToolType);
            Assert.Equal(AtomToolType.Logic, ((AtomToolInfo)box.GetToolInfo("Logic.And")).ToolType);
            Assert.Equal(AtomToolType.Algorithm, ((AtomToolInfo)box.GetToolInfo("Blob.Find")).ToolType);
            Assert.Equal("Gige", box.GetToolInfo("Camera.Gige").Name);
            Assert.Null(box.GetToolInfo("Signal.Missing"));
        }

        [Fact]
        public void PluginToolsJoinTheExternalGroupAndKnownDeviceGroupsOnly()
        {
            WriteBaseToolBox();
            Write("ExternalPlugin/P1/ToolBoxConfig/AtomsGroup.xml", "<Root><G Name='ExternalPlugin'><T Name='Ocr'/></G><G Name='Other'><T Name='X'/></G></Root>");
            Write("ExternalPlugin/P1/ToolBoxConfig/DeviceGroup.xml", "<Root><G Name='Camera'><T Name='Usb'/><T Name='Gige'/></G><G Name='Robot'><T Name='Arm'/></G></Root>");
            var box = new ToolBoxService();

            var external = box.AtomTools.Last();
            Assert.Equal("ExternalPlugin", external.Name);
            Assert.Equal(new[] { "Ocr" }, external.Items.Select(t => t.Name));
            Assert.Null(box.GetToolInfo("Other.X"));
            Assert.Equal(new[] { "Gige", "Usb" }, box.DeviceTools.Single().Items.Select(t => t.Name));
            Assert.Null(box.GetToolInfo("Robot.Arm"));
        }

        [Fact]
        public void RecentSolutionsKeepTheNewestTwentyAndSkipTempSolutions()
        {
            var manager = new SolutionManagerService();
            ServiceManager.Instance.RegisterService(typeof(ISolutionManagerService), manager);
            var history = manager.SolutionHistory;
            var changes = 0;
            history.HistoryChanged += (s, e) => changes++;

            for (var i = 0; i <= 20; i++)
            {
                history.Add(Path.Combine(_top, "S" + i, "S" + i + ".vpsx"));
            }
            history.Add(Path.Combine(_top, "S5", "S5.vpsx"));
            history.Add(Path.Combine(manager.TempSolutionFolder, "Blank1", "Blank1.vpsx"));

            var names = history.LatestHistoryProjects.Select(p => p.Name).ToList();
            Assert.Equal(20, names.Count);
            Assert.DoesNotContain("S0", names);
            Assert.Contains("S20", names);
            Assert.Equal(22, changes);
        }

        [Fact]
        public void SavedHistoryIsReadBackWithoutVanishedFolders()
        {
            Write("Keep/Main.vpsx", "<Root/>");
            var keep = Path.Combine(_top, "Keep");
            Write("bin/UserDefined/History/Projects.xml",
                $"<Root><Item ZalnovioFolder='{keep}' ZalnovioFile='{keep}/Main.vpsx' LastDateTime='2024-05-06 07:08:09.010'/>" +
                $"<Item ZalnovioFolder='{_top}/Gone' ZalnovioFile='{_top}/Gone/Gone.vpsx' LastDateTime='2024-05-06 07:08:09.010'/></Root>");

            var project = new SolutionHistoryImpl().LatestHistoryProjects.Single();

            Assert.Equal("Keep", project.Name);
            // No Keep.png, so the image is named after the first solution file in the folder.
            Assert.Equal(Path.Combine(keep, "Main.png"), project.ImagePath);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 10), project.LastDateTime);
        }

        [Fact]
        public void TemplatesAndSamplesAreListedOnceServicesStart()
        {
            Write("TemplateProj/TemplateConfig.xml",
                "<Templates><Template Name='Standard' Type='Default'><Group Name='Glue'><Item Name='OneCam'/><Item Name='Gone'/></Group><Group Name='Missing'/></Template></Templates>");
            Write("TemplateProj/Standard/Glue/OneCam/OneCam.vpsx", "<Root/>");
            Write("TemplateProj/GlueWizard/TemplateConfig.xml", "<Templates/>");
            Write("Samples/SampleConfig.xml", "<Samples><Group Name='Basics'><Item Name='Blob'/></Group></Samples>");
            Directory.CreateDirectory(Path.Combine(_top, "Samples/Basics/Blob"));
            var manager = new SolutionManagerService();

            ((IPostInitialize)manager).PostInitialize();

            var group = manager.Templates.Single().ProjectGroups.Single();
            Assert.Equal("Glue", group.Name);
            Assert.Equal(Path.Combine(_top, "TemplateProj/Standard/Glue/OneCam/OneCam.vpsx"), Path.GetFullPath(group.Projects.Single().ZalnovioFilePath));
            // A sample without a .vpsx file falls back to the .zalnovio name.
            var sample = manager.SolutionSampleProvider.ProjectGroups.Single().Projects.Single();
            Assert.Equal(Path.Combine(_top, "Samples/Basics/Blob/Blob.zalnovio"), Path.GetFullPath(sample.ZalnovioFilePath));
        }

        [Fact]
        public void OpeningASolutionLockedElsewhereIsRefusedWithAMessage()
        {
            var file = Write("Sol/Sol.vpsx", "<Root/>");
            var zalnovio = new Mock<IZalnovioService>();
            zalnovio.Setup(z => z.ZalnovioFolder).Returns(string.Empty);
            var messageBox = new Mock<IMessageBoxService>();
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), zalnovio.Object);
            ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), messageBox.Object);
            var manager = new SolutionManagerService();
            var holder = new FileMutexLocker(file);
            Assert.True(holder.TryLockFile(out _));

            var opened = false;
            var other = new Thread(() => opened = manager.Open(file));
            other.Start();
            other.Join();
            holder.UnlockFile();

            Assert.False(opened);
            messageBox.Verify(m => m.ShowMessageBox("Error", It.Is<string>(s => s.Contains(file)),
                It.IsAny<MessageBoxButtonEnum>(), true, It.IsAny<IRootWindow>()), Times.Once);
            zalnovio.Verify(z => z.PreLoad(It.IsAny<string>()), Times.Never);
        }

        [Fact]
        public void ServiceToolsListOnlyToolsWhoseProgramIsPresent()
        {
            Write("ServiceTool/ToolConfig.xml",
                "<Tools><ThirdTool Name='Net' Exe='net.exe' Arguments='-a'/><ThirdTool Name='Gone' Exe='gone.exe'/><ThirdTool Name='NoExe'/></Tools>");
            Write("ServiceTool/net.exe", "");

            var tool = new ServiceToolServiceImpl().ThirdToolsProvider.GetTools().Single();

            Assert.Equal("Net", tool.Name);
            Assert.Equal(Path.Combine(_top, "bin", "../ServiceTool", "net.exe"), tool.ExeFilePath);
            Assert.Equal("-a", tool.Arguments);
        }

        [Fact]
        public void ServiceToolRunsItsProgramWithOnlyItsArguments()
        {
            Write("ServiceTool/ToolConfig.xml", "<Tools><ThirdTool Name='Echo' Exe='echo.sh' Arguments='-a'/></Tools>");
            var program = Write("ServiceTool/echo.sh", "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + program).WaitForExit();
            var service = new ServiceToolServiceImpl();

            service.Execute(service.ThirdToolsProvider.GetTools().Single());

            var args = Path.Combine(_top, "ServiceTool", "args.txt");
            for (int i = 0; i < 100 && !File.Exists(args); i++)
            {
                Thread.Sleep(50);
            }
            Thread.Sleep(50);
            Assert.Equal("-a", File.ReadAllText(args).Trim());
        }
    }
}
