using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DALMELIO.App;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Services.SystemServices;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// The start's non-UI steps, run in the order the program runs them, in a folder laid out as
    /// the build lays out the program: its toolbox files beside it, its settings in ../etc, and
    /// two of its plugins (006, and 004 whose plugin class is internal) in the external-plugin
    /// folder that the test's config file names (../Plugins).
    /// </summary>
    public class AppStartTests
    {
        private static readonly string Top = Path.Combine(Path.GetTempPath(), "app" + Guid.NewGuid().ToString("N"));
        private static readonly AppViewModel Start = new AppViewModel();
        private static readonly bool LicenseErrorAtStart;

        static AppStartTests()
        {
            var app = typeof(AppStartTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "AppFolder").Value;
            Directory.CreateDirectory(Path.Combine(Top, "bin"));
            foreach (var file in Directory.GetFiles(app, "*.xml"))
                File.Copy(file, Path.Combine(Top, "bin", Path.GetFileName(file)));
            foreach (var folder in new[] { "etc", "TemplateProj" })
                Copy(Path.Combine(app, "..", folder), Path.Combine(Top, folder));
            foreach (var plugin in new[] { "DALMELIO.AtomDataUnpack", "DALMELIO.WonsorSL" })
                Copy(Path.Combine(app, "../ExternalPlugin", plugin), Path.Combine(Top, "Plugins", plugin));
            ServiceManager.AssignRootPath(Path.Combine(Top, "bin"));

            Start.InitializeLoggers();
            var services = new ServiceManagerImpl();
            ServiceManager.SetServiceManager(services);
            Start.InitializeAppSettings(services);
            Start.InitializeSystemSetting();
            LicenseErrorAtStart = Start.LicenseError;

            // Behind the licence check: the tests run the later steps themselves. The WPF
            // application registers the pack: scheme that plugins' resource URIs use.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            services.RegisterService(typeof(IThemeManager), Mock.Of<IThemeManager>(t => t.SupportedThemes == new ITheme[0] && t.CurrentTheme == Mock.Of<ITheme>()));
            Start.InitializePerformanceService(services);
            Start.InitializeCoreServices(services);
            Start.InitializeVspService(services);
            Start.InitializePluginService(services);
            Start.InitializeCalcExpressionService(services);
            Start.InitialTaskManager(services);
            // InitThemeMananger is not run: it also creates the shell's window services, which
            // Mono can't load; the theme manager above stands for it.
            Start.InitializeAtomConfiguration();
            Start.InitializeHMIConfiguration();
            Start.InitializeDeviceConfiguration();
            Start.InitializePlugins();
            services.PostInitialize();
            services.RegisterService(typeof(IDiagramDesignerService), new Mock<IDiagramDesignerService>().Object);
            services.RegisterService(typeof(IUiService), new DALMELIO.App.ServiceImpl.UiServiceImpl_Win());
            services.RegisterService(typeof(IMainPageService), new DALMELIO.App.SpecificService.MainPageService());
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        private static T Service<T>() where T : class => ServiceManager.Instance.GetService<T>();

        [Fact]
        public void WithoutLicence_TheStartStopsAtLicenseError_AfterTheShippedSystemSettingsLoaded()
        {
            Assert.True(LicenseErrorAtStart);
            Assert.Equal("English", TranslateHelper.CurrentLanguage);
            Assert.Equal(5f, Service<ISystemSettingManager>().Parameters.GetItem<Models.Base.Parameters.FloatParameter>("BackUpKeepCount").Value);
        }

        [Fact]
        public void StepsBehindTheLicenceCheck_RegisterTheServicesTheirUsersAskFor()
        {
            var wanted = new[]
            {
                typeof(ILicenseService), typeof(IPerformanceService), typeof(ITypeService), typeof(IWizardManager), typeof(IToolBoxService),
                typeof(IZalnovioService), typeof(IFlowPageService), typeof(IVariableService), typeof(IDeviceService), typeof(IHMIService),
                typeof(ISolutionManagerService), typeof(ILoggerService), typeof(IVPPluginManagerService), typeof(ICalcExpressionService),
                typeof(Core.UtilityService.ITaskManager), typeof(Models.Base.Specific.DBManager.IDBManagerService)
            };
            Assert.Empty(wanted.Where(t => !t.IsInstanceOfType(ServiceManager.Instance.GetService(t))));
        }

        [Fact]
        public void TheEnginesOwnAtomsDevicesAndOperatorTools_AreCreatedFromTheirToolboxEntries()
        {
            var toolBox = Service<IToolBoxService>();
            var atom = Service<IAtomFactoryManager>().Create(toolBox.GetToolInfo("Setting.NumericExpression"));
            var device = Service<IDeviceFactoryManager>().Create(toolBox.GetToolInfo("PLC.Siemens"));
            var tool = Service<IHMIFactoryManager>().Create(toolBox.GetToolInfo("Basic.Button"));

            Assert.Equal("AtomNumericExpression", atom.GetType().Name);
            Assert.Equal("Setting.NumericExpression", atom.Tool.Key);
            Assert.Equal("PLCSiemens", device.GetType().Name);
            Assert.Equal("HMIButton", tool.GetType().Name);
            Assert.Empty(toolBox.AtomTools.SelectMany(g => g.Items).Where(t => !Service<IAtomFactoryManager>().IsRegistered(t.Key)));
            Assert.Empty(toolBox.HMITools.SelectMany(g => g.Items).Where(t => Service<IHMIFactoryManager>().Create(t) == null));
        }

        [Fact]
        public void InitializePlugins_InitializesThePluginsOfTheExternalPluginFolder_PublicOrNot()
        {
            var atom = Service<IAtomFactoryManager>().Create(new ToolInfo { GroupName = "ExternalPlugin", Name = "AtomDataUnpack" });
            var camera = Service<IDeviceFactoryManager>().Create(new ToolInfo { GroupName = "3D", Name = "WonsorSL" });

            Assert.Equal("AtomDataUnpack", atom.GetType().Name);
            Assert.Equal("WonsorSLCamera3D", camera.GetType().Name);
            Assert.StartsWith(Path.Combine(Top, "Plugins"), Path.GetFullPath(atom.GetType().Assembly.Location));
            Assert.Equal(new[] { "DALMELIO.AtomDataUnpack", "DALMELIO.WonsorSL" },
                Service<IVPPluginManagerService>().GetAllPlugins().Where(m => m.IsLoadSuccessFully).Select(m => m.Name));
        }

        [Fact]
        public void MainPageService_SwitchesTheMainWindowFromTheStartPageToTheMainPage_AndBack()
        {
            var mainWindow = new MainWindowViewModel();
            Service<IUiService>().MainWindowViewModel = mainWindow;
            Assert.True(mainWindow.StartPage.IsVisible);

            Service<IMainPageService>().SwitchToMianPage();
            Assert.False(mainWindow.StartPage.IsVisible);
            Assert.NotNull(mainWindow.MainPage.MainMenuVm);

            Service<IMainPageService>().ClearZalnovioDatas();
            Assert.True(mainWindow.StartPage.IsVisible);
            Assert.Null(mainWindow.MainPage);
        }
    }
}
