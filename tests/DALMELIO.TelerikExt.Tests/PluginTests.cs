using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.TelerikExt.Models.HMI;
using DALMELIO.TelerikExt.ViewModels.HMI;
using Moq;
using Xunit;

namespace DALMELIO.TelerikExt.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The plugin's Initialize adds its templates to the theme and registers its tools; an
        /// operator window then creates each tool from its key, and the factory gives the charts
        /// their view models and every tool the display and settings templates of Specific.xaml.
        /// </summary>
        [Fact]
        public void Initialize_RegistersTheToolsThatAWindowCreatesFromTheirKeys()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var theme = new Mock<IThemeManager>();
            ServiceManager.Instance.RegisterService(typeof(IThemeManager), theme.Object);
            var factory = new HMIFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IHMIFactoryManager), factory);
            // The operator windows of the solution, whose undo history a window records its additions in.
            ServiceManager.Instance.RegisterService(typeof(IHMIService), new Mock<IHMIService> { DefaultValue = DefaultValue.Mock }.Object);
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
            ServiceManager.Instance.RegisterService(typeof(IDBManagerService), new Mock<IDBManagerService>().Object);

            // The WPF application registers the pack: scheme that the plugin's resource URIs use.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            var plugin = new TelerikExtPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            const string resources = "pack://application:,,,/DALMELIO.TelerikExt;component/Resources/Specific.xaml";
            theme.Verify(t => t.AddPluginResources("TelerikExt", It.Is<IEnumerable<Uri>>(u => u.Single().OriginalString == resources)));
            // The compiled dictionary that the pack URI names, holding the templates keyed as registered.
            var baml = new System.Resources.ResourceManager("DALMELIO.TelerikExt.g", typeof(TelerikExtPlugin).Assembly).GetStream("resources/specific.baml");
            var templates = Encoding.UTF8.GetString(new System.IO.BinaryReader(baml).ReadBytes((int)baml.Length));

            var window = new HMIWindow();
            var expected = new[]
            {
                ("BarChart", typeof(HMIDBBarChart), typeof(HMIDBBarChartViewModel), "DBBarChartDisplayUI", "DBChartSettingUI"),
                ("LineChart", typeof(HMIDBLineChart), typeof(HMIDBLineChartViewModel), "DBLineChartDisplayUI", "DBChartSettingUI"),
                ("AnalysisLineChart", typeof(HMIDBAnalysisLineChart), typeof(HMIDBAnalysisLineChartViewModel), "DBAnalysisLineChartDisplayUI", "DBAnalysisLineChartSettingUI"),
                ("Overviewmap", typeof(HMIOverviewmap), null, "OverviewmapDisplayUI", "OverviewmapSettingUI"),
            };
            foreach (var (name, toolType, vmType, display, setting) in expected)
            {
                var info = new ToolInfo { GroupName = name == "Overviewmap" ? "Result" : "Chart", Name = name };
                window.AddTool(info);
                var tool = window.HMIToolList.Last();
                Assert.IsType(toolType, tool);
                Assert.Same(info, tool.ToolInfo);

                var vmFactory = (HMIViewModelCreatorFactory)factory.HMIVMCreatorFactory;
                Assert.True(vmFactory.IsRegister(tool));
                // The map's view model fills its image on the UI thread, which Mono lacks.
                if (vmType != null)
                {
                    Assert.IsType(vmType, vmFactory.CreateViewModel(tool));
                }
                Assert.Equal($"DALMELIO.TelerikExt.{display}.DataTemplate", vmFactory.SelectTemplate(tool));
                Assert.Equal($"DALMELIO.TelerikExt.{setting}.DataTemplate", vmFactory.SelectSettingTemplate(tool));
                Assert.Contains(vmFactory.SelectTemplate(tool), templates);
                Assert.Contains(vmFactory.SelectSettingTemplate(tool), templates);
            }
        }
    }
}
