using System;
using System.Collections.Generic;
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
    /// its plugins, each with its toolbox files in ToolBoxConfig/, in the external-plugin folder
    /// that the test's config file names (../Plugins).
    /// </summary>
    public class AppStartTests
    {
        internal static readonly string Top = Path.Combine(Path.GetTempPath(), "app" + Guid.NewGuid().ToString("N"));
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
            foreach (var plugin in Directory.GetDirectories(Path.Combine(app, "../ExternalPlugin")))
                Copy(plugin, Path.Combine(Top, "Plugins", Path.GetFileName(plugin)));
            ServiceManager.AssignRootPath(Path.Combine(Top, "bin"));

            // The program's UI thread: here each call runs at once.
            var dispatcher = new Mock<System.Windows.Threading.IDispatcher> { DefaultValue = DefaultValue.Mock };
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            dispatcher.Setup(d => d.BeginInvoke(It.IsAny<VDispatcherPriority>(), It.IsAny<Action>())).Callback<VDispatcherPriority, Action>((p, a) => a());
            ServiceManager.AssignDispatcherProvider(Mock.Of<System.Windows.Threading.IDispatcherProvider>(p => p.Main == dispatcher.Object));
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
            services.RegisterService(typeof(IScreenRecordService), Mock.Of<IScreenRecordService>());
            Start.InitializePerformanceService(services);
            Start.InitializeCoreServices(services);
            Start.InitializeVspService(services);
            Start.InitializePluginService(services);
            Start.InitializeCalcExpressionService(services);
            Start.InitialTaskManager(services);
            // InitThemeMananger is not run: it also creates the shell's window services, which
            // Mono can't load; the theme manager and screen recorder above stand for it.
            Start.InitializeAtomConfiguration();
            Start.InitializeHMIConfiguration();
            Start.InitializeDeviceConfiguration();
            Start.InitializePlugins();
            services.PostInitialize();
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

        internal static T Service<T>() where T : class => ServiceManager.Instance.GetService<T>();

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
        }

        [Fact]
        public void InitializePlugins_InitializesThePluginsOfTheExternalPluginFolder_PublicOrNot()
        {
            var atom = Service<IAtomFactoryManager>().Create(new ToolInfo { GroupName = "ExternalPlugin", Name = "AtomDataUnpack" });
            var camera = Service<IDeviceFactoryManager>().Create(new ToolInfo { GroupName = "3D", Name = "WonsorSL" });

            Assert.Equal("AtomDataUnpack", atom.GetType().Name);
            Assert.Equal("WonsorSLCamera3D", camera.GetType().Name);
            Assert.StartsWith(Path.Combine(Top, "Plugins"), Path.GetFullPath(atom.GetType().Assembly.Location));
            Assert.Subset(new HashSet<string>(Service<IVPPluginManagerService>().GetAllPlugins().Where(m => m.IsLoadSuccessFully).Select(m => m.Name)),
                new HashSet<string> { "DALMELIO.AtomDataUnpack", "DALMELIO.WonsorSL", "DALMELIO.AtomSaveImageDemo" });
        }

        [Fact]
        public void APluginsToolboxFiles_ListItsToolsInTheToolbox_UnderTheKeysItsFactoriesCreateThemBy()
        {
            var toolBox = Service<IToolBoxService>();
            var unpack = toolBox.AtomTools.Single(g => g.Name == "ExternalPlugin").Items.Single(t => t.Name == "AtomDataUnpack");
            var basler = toolBox.DeviceTools.Single(g => g.Name == "Camera").Items.Single(t => t.Name == "Basler");

            Assert.Equal("AtomDataUnpack", Service<IAtomFactoryManager>().Create(unpack).GetType().Name);
            Assert.Equal("BaslerCamera", Service<IDeviceFactoryManager>().Create(basler).GetType().Name);
            // A saved solution re-creates its atoms and devices by the keys they were saved under.
            Assert.Same(unpack, toolBox.GetToolInfo("ExternalPlugin.AtomDataUnpack"));
            Assert.Same(basler, toolBox.GetToolInfo("Camera.Basler"));
        }

        /// <summary>
        /// The plugins whose assembly the start can't read under Mono, and the tools the toolbox
        /// lists for them: their views derive from WPF's PresentationFramework, which Mono lacks,
        /// so reading the assembly's types fails and the start skips it (on Windows it reads them).
        /// </summary>
        private static readonly Dictionary<string, string[]> ToolsOfPluginsMonoCantRead = new Dictionary<string, string[]>
        {
            ["DALMELIO.Algorithm"] = new[] { "Algorithm.", "Algorithm2D_", "Algorithm3D_", "Guide.HandEye", "Result.VPRecord" },
            ["DALMELIO.Algorithm.FourSidesSeekCenter"] = new[] { "ExternalPlugin.FourSidesSeekCenter" },
            ["DALMELIO.PowerLine"] = new[] { "Algorithm2D_VPFixture.PowerLine" },
            ["DALMELIO.CSharpScript"] = new[] { "Utility.C#Script" },
            ["DALMELIO.PythonScript"] = new[] { "Utility.PythonScript" },
            ["DALMELIO.HalconTools"] = new[] { "Halcon.", "Result.HalconRecordDisplay" },
            ["DALMELIO.TelerikExt"] = new[] { "Chart.", "Result.Overviewmap" },
            ["DALMELIO.CognexExt"] = new[] { "Cognex.", "Glue.", "Connector.", "ELLEVEL.", "CommonIO.CognexCommCardNotify", "Guide.Calibration", "Guide.CalibForRunMode", "Guide.Feature", "Guide.Transform", "Result.CogRecordDisplay", "Advance.ToolBlockEditor", "Table.ConnectorReport", "Camera.Cognex", "Communication.CognexCC24" },
            ["DALMELIO.AlgorithmCntr"] = new[] { "Algorithm.AlgorithmGroup", "Module.AlgorithmGroup", "Logic.Algo", "Auto.FlowRoot", "Auto.ChildFlowRunner", "Auto.AlgoCase", "Utility.AlgoWriteVariable" },
        };

        [Fact]
        public void EveryToolInTheToolbox_AndInEveryPluginsToolboxFiles_HasACreatorAfterInitializePlugins_SaveThoseOfPluginsMonoCantRead()
        {
            var toolBox = Service<IToolBoxService>();
            bool MonoCantRead(ToolInfo tool) => ToolsOfPluginsMonoCantRead.Values.SelectMany(k => k).Any(k => tool.Key.StartsWith(k));
            var pluginTools = Directory.GetDirectories(Path.Combine(Top, "Plugins"), "ToolBoxConfig", SearchOption.AllDirectories)
                .SelectMany(folder => Directory.GetFiles(folder, "*.xml"))
                .SelectMany(file => System.Xml.Linq.XDocument.Load(file).Root.Elements().SelectMany(g => g.Elements().Select(t => g.Attribute("Name").Value + "." + t.Attribute("Name").Value)))
                .ToList();

            Assert.Empty(ToolsOfPluginsMonoCantRead.Keys.Intersect(Service<IVPPluginManagerService>().GetAllPlugins().Select(m => m.Name)));
            Assert.Empty(pluginTools.Where(key => toolBox.GetToolInfo(key) == null));
            Assert.Empty(toolBox.AtomTools.Concat(toolBox.AtomAlgorithmTools).SelectMany(g => g.Items).Where(t => !MonoCantRead(t) && !Service<IAtomFactoryManager>().IsRegistered(t.Key)));
            Assert.Empty(toolBox.DeviceTools.SelectMany(g => g.Items).Where(t => !MonoCantRead(t) && !Service<IDeviceFactoryManager>().IsRegistered(t.Key)));
            Assert.Empty(toolBox.HMITools.SelectMany(g => g.Items).Where(t => !MonoCantRead(t) && Service<IHMIFactoryManager>().Create(t) == null));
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
