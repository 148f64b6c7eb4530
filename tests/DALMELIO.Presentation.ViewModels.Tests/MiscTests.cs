using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.SolutionManager;
using DALMELIO.Presentation.ViewModels.MPA;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Services.Zalnovio.MPA;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Start page history, the solution folder copy used by save-as and smart merge, the toolbox
    /// entries and the MPA items.
    /// </summary>
    public class MiscTests
    {
        private static ProjectInfo Project(string name, DateTime last)
        {
            return new ProjectInfo { Name = name, LastDateTime = last };
        }

        private static string[] Names(ProjectGroupInfoViewModelBase group)
        {
            return ((ProjectGroupInfoViewModel)group).ProjectInfos.Cast<ProjectInfoViewModel>().Select(p => p.Name).ToArray();
        }

        [Fact]
        public void StartPageHistory_GroupsProjectsByLastUse_NewestFirst()
        {
            var now = DateTime.Now;
            var history = new HistoryInfoViewModel(null);

            history.Initialize(new[]
            {
                Project("older", now.AddYears(-1)),
                Project("earlyToday", now.Date.AddTicks(1)),
                Project("latest", now),
                Project("midnight", now.Date),
            });

            Assert.Equal(new[] { "Today", "ThisWeek", "Earlier" }, history.Projects.Cast<ProjectGroupInfoViewModel>().Select(g => g.Name));
            Assert.Equal(new[] { "latest", "earlyToday" }, Names(history.Projects[0]));
            // Exactly midnight belongs to an older group, not to today.
            Assert.Contains("midnight", Names(history.Projects[1]).Concat(Names(history.Projects[2])));
            Assert.Contains("older", Names(history.Projects[2]));
        }

        [Fact]
        public void SolutionCopy_CopiesFilesAndSubfoldersIntoTheNewFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), "misc030_" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(root, "Line1");
            var target = Path.Combine(root, "Line1_copy");
            Directory.CreateDirectory(Path.Combine(source, ".pages", "p1"));
            File.WriteAllText(Path.Combine(source, "Line1.vpsx"), "solution");
            File.WriteAllText(Path.Combine(source, ".pages", "p1", "page.xml"), "page");
            try
            {
                ZalnovioSaveHelper.CopyAllToNewFolder(source, target);

                Assert.Equal("solution", File.ReadAllText(Path.Combine(target, "Line1.vpsx")));
                Assert.Equal("page", File.ReadAllText(Path.Combine(target, ".pages", "p1", "page.xml")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ToolboxEntry_ShowsTheToolsName()
        {
            var tool = new ToolViewModel(new ToolInfo { Name = "Delay", GroupName = "Logic", Icon = "None" });

            Assert.Equal("Delay", tool.Name);
        }

        [Fact]
        public void MPAItem_UpdateTimeIsTheItemsTimeAndLeavesItsNameAlone()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var deviceService = new Mock<IDeviceService>();
                deviceService.SetupGet(s => s.Devices).Returns(new NotificationList<IDevice>());
                ServiceManager.Instance.RegisterService(typeof(IDeviceService), deviceService.Object);
                var recipeService = new Mock<IRecipeService>();
                recipeService.SetupGet(s => s.Templates).Returns(new List<IRecipeTemplate>());
                ServiceManager.Instance.RegisterService(typeof(IRecipeService), recipeService.Object);
                var data = new MPAData { DisplayName = "Line1", UpdateTime = "2024-05-06 07:08:09" };
                var item = new MPADataViewModel(null, data, true);

                Assert.Equal("2024-05-06 07:08:09", item.UpdateTime);
                item.UpdateTime = "2024-05-07 08:00:00";

                Assert.Equal("2024-05-07 08:00:00", data.UpdateTime);
                Assert.Equal("Line1", item.DisplayName);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
