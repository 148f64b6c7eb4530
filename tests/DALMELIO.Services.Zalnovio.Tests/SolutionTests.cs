using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Algorithm.License;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Serilogger;
using DALMELIO.Services.Specific.SolutionManager;
using DALMELIO.Services.SystemService;
using DALMELIO.Services.SystemServices;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Specific.ToolBox;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using DALMELIO.Services.Zalnovio.DBManager;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Response;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// A procedure is saved to a folder and loaded back: its page through FlowPageSet, with the
    /// atoms made by the atom factory from the toolbox's tool infos.
    /// </summary>
    public class SolutionTests : IDisposable
    {
        private static readonly string Top = Path.Combine(Path.GetTempPath(), "sol" + Guid.NewGuid().ToString("N"));
        private readonly string _folder = Path.Combine(Top, "S" + Guid.NewGuid().ToString("N"));

        static SolutionTests()
        {
            Directory.CreateDirectory(Path.Combine(Top, "bin"));
            File.WriteAllText(Path.Combine(Top, "bin", "AtomsGroup.xml"), "<Root><G Name='Setting'><T Name='NumericExpression'/></G></Root>");
            foreach (var file in new[] { "AtomsAlgorithm.xml", "HMIToolGroup.xml", "DeviceGroup.xml" })
                File.WriteAllText(Path.Combine(Top, "bin", file), "<Root/>");
            ServiceManager.AssignRootPath(Path.Combine(Top, "bin"));
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);

            var atoms = new AtomFactoryManager();
            atoms.RegisterCreator("Setting.NumericExpression", key => new AtomNumericExpression());
            ServiceManager.Instance.RegisterService(typeof(IAtomFactoryManager), atoms);
            ServiceManager.Instance.RegisterService(typeof(IWizardManager), new WizardManager());
            ServiceManager.Instance.RegisterService(typeof(IToolBoxService), new ToolBoxService());
            ServiceManager.Instance.RegisterService(typeof(IBuildResultService), new BuildResultService());
            ServiceManager.Instance.RegisterService(typeof(ICalcExpressionService), new CalcExpressionService());
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new ZalnovioService());
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private static AtomNumericExpression AddExpression(IFlowPage page, string expression)
        {
            var tool = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Setting.NumericExpression");
            page.AddAtom(tool, 40, 60 * page.Atoms.Count);
            var atom = (AtomNumericExpression)page.Atoms.Last();
            atom.CalculatorSetting.CalcExpression = expression;
            return atom;
        }

        [Fact]
        public void PageWithTwoAtoms_SavesAndLoadsBack_WithTheReferenceBetweenThem()
        {
            var set = new FlowPageSet();
            var four = AddExpression(set.MainPage, "3+1");
            var twice = AddExpression(set.MainPage, "@arg1*2");
            twice.CalculatorSetting.AddRefParameter();
            var arg = twice.CalculatorSetting.RefParameters[0].RefSource;
            twice.Setting.SetReference(arg, four.OutputItems.GetItemByName("Value").Id, "Value");
            arg.IsReferenceMode = true;

            var element = set.Save(_folder);
            var loaded = new FlowPageSet();
            loaded.Load(_folder, element);

            var atoms = loaded.MainPage.Atoms.Cast<AtomNumericExpression>().ToList();
            Assert.Equal(new[] { four.Id, twice.Id }, atoms.Select(a => a.Id));
            Assert.Equal("Setting.NumericExpression", atoms[1].Key);
            Assert.True(atoms[0].Run(false));
            Assert.True(atoms[1].Run(false));
            Assert.Equal(8.0, atoms[1].OutputItems.GetValueByName("Value"));
        }
        /// <summary>
        /// The engine's services as the program's start registers them, with a settings file
        /// holding the backup settings that saving reads. The user-interface services (message
        /// box, mouse hook, screen record) answer nothing, and the wizard window's part, running
        /// the wizard's task once it opens, is played here.
        /// </summary>
        private static ZalnovioService StartEngine()
        {
            var services = ServiceManager.Instance;
            var settings = Path.Combine(Top, "etc", "systemsetting");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "systemsetting.tbl"), "[Solution]\nQuestionBackupBeforSave = boolean\nBackUpSavePath = string\nBackUpKeepCount = [0:100]\n");
            File.WriteAllText(Path.Combine(settings, "systemsetting.ini"), "[Solution]\nQuestionBackupBeforSave = false\nBackUpSavePath = Backup\nBackUpKeepCount = 5\n");
            services.RegisterService(typeof(ISystemSettingManager), new SystemSettingManagerImpl());
            services.RegisterService(typeof(IMessageBoxService), new Mock<IMessageBoxService>().Object);
            services.RegisterService(typeof(IUiService), new Mock<IUiService>().Object);
            services.RegisterService(typeof(IScreenRecordService), new Mock<IScreenRecordService>().Object);
            services.RegisterService(typeof(ITaskManager), new TaskManager("Engine"));
            services.RegisterService(typeof(IPerformanceService), new PerformanceService());
            services.RegisterService(typeof(ILicenseService), LicenseService.Instance);
            services.RegisterService(typeof(IImageInUseService), new ImageInUseService());
            services.RegisterService(typeof(IImageStorageService), new ImageStorageService());
            services.RegisterService(typeof(IDeviceFactoryManager), new DeviceFactoryManager());
            var zalnovio = new ZalnovioService();
            services.RegisterService(typeof(IZalnovioService), zalnovio);
            services.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            services.RegisterService(typeof(IAlgoCntrFlowService), new AlgoCntrFlowService());
            services.RegisterService(typeof(IFlowPageService), new FlowPageService());
            services.RegisterService(typeof(IHMIService), new HMIService());
            services.RegisterService(typeof(IVariableService), new VariableService());
            services.RegisterService(typeof(IRecipeService), new RecipeService());
            services.RegisterService(typeof(IMonitorService), new MonitorService());
            services.RegisterService(typeof(ISystemVariableService), new SytemVariableService());
            services.RegisterService(typeof(IGlobalSignalService), new GlobalSignalService());
            services.RegisterService(typeof(IMPAService), new MPAService());
            services.RegisterService(typeof(IDeviceService), new DeviceService());
            services.RegisterService(typeof(IResponseService), new ResponseService());
            services.RegisterService(typeof(IDBManagerService), new DBManagerService());
            services.RegisterService(typeof(IAccountAuthorityService), new AccountAuthorityService());
            services.RegisterService(typeof(ILoggerService), new LoggerService());
            services.RegisterService(typeof(ISolutionManagerService), new SolutionManagerService());
            var wizard = (WizardManager)services.GetService<IWizardManager>();
            wizard.IsOpenChanged += (s, e) =>
            {
                var task = wizard.Task;
                if (wizard.IsOpen && task != null)
                    Task.Run(task);
            };
            return zalnovio;
        }

        private static void WaitForTheWizard()
        {
            var wizard = ServiceManager.Instance.GetService<IWizardManager>();
            for (var i = 0; i < 600 && wizard.IsOpen; i++)
                Thread.Sleep(100);
            Assert.False(wizard.IsOpen);
        }

        [Fact]
        public void Solution_SavedThroughTheEngine_OpensAgainWithItsProcedure()
        {
            var zalnovio = StartEngine();
            var solutions = ServiceManager.Instance.GetService<ISolutionManagerService>();
            solutions.OpenBlankProject();
            var page = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage;
            var four = AddExpression(page, "3+1");
            var file = Path.Combine(_folder, "Line.vpsx");

            zalnovio.Save(file);
            WaitForTheWizard();
            Assert.True(File.Exists(file));

            Assert.True(zalnovio.PreLoad(file));
            zalnovio.Load();
            var atom = (AtomNumericExpression)ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms.Single();
            Assert.NotSame(four, atom);
            Assert.Equal(four.Id, atom.Id);
            Assert.True(atom.Run(false));
            Assert.Equal(4.0, atom.OutputItems.GetValueByName("Value"));
        }
    }
}
