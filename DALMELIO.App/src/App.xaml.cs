using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using DALMELIO.App.ServiceImpl;
using DALMELIO.App.SpecificService;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Communication;
using DALMELIO.Services.InputServices;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.Dispatcher;
using DALMELIO.Windows.Infrastructure.FileSupportService;
using DALMELIO.Windows.Infrastructure.WPFContainers;
using DALMELIO.Windows.InputService;

namespace DALMELIO.App
{
    /// <summary>
    /// VP.App.exe ["solution file"] [-Embedding]: creates the services, checks the licence (and
    /// ends without one), loads the plugins and shows the main window; a solution file given on
    /// the command line is opened, and with -Embedding the development API's client drives the
    /// program over the process bridge.
    /// </summary>
    public partial class App : Application
    {
        private const string EmbeddingArgument = "-Embedding";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ServiceManager.AssignMainThreadId(AppDomain.GetCurrentThreadId());
            ServiceManager.AssignDispatcherProvider(new DispatcherProviderImpl(Dispatcher));

            var appViewModel = new AppViewModel();
            appViewModel.InitializeLoggers();
            var serviceManagerImpl = new ServiceManagerImpl();
            ServiceManager.SetServiceManager(serviceManagerImpl);
            appViewModel.InitializeAppSettings(serviceManagerImpl);
            appViewModel.InitializeSystemSetting();
            if (appViewModel.LicenseError)
            {
                Logger.ForceWriteLine("LicenseError");
                Logger.Flush();
                MessageBox.Show(TranslateHelper.Translate("NoLicenseMessage"), TranslateHelper.Translate("Error"));
                Shutdown();
                return;
            }

            appViewModel.InitializePerformanceService(serviceManagerImpl);
            appViewModel.InitializeCoreServices(serviceManagerImpl);
            appViewModel.InitializeVspService(serviceManagerImpl);
            appViewModel.InitializePluginService(serviceManagerImpl);
            appViewModel.InitializeCalcExpressionService(serviceManagerImpl);
            appViewModel.InitialTaskManager(serviceManagerImpl);
            appViewModel.InitThemeMananger();
            RegisterExceptionHandle();
            appViewModel.InitializeAtomConfiguration();
            appViewModel.InitializeHMIConfiguration();
            appViewModel.InitializeDeviceConfiguration();
            appViewModel.InitializePlugins();

            if (ResourceManager.GetValue("FactoryDebug", "ProcessRenderMode", 0) == 1)
            {
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            }
            IconRepository.Initialize();
            ServiceManager.Instance.GetService<IThemeManager>()?.LoadResouces();
            ViewManager.Instance.Initialize();
            InitializeUIServices(serviceManagerImpl);
            serviceManagerImpl.PostInitialize();

            var mainWindow = new MainWindow { DataContext = new MainWindowViewModel() };
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            uiService.MainWindowViewModel = mainWindow.DataContext;
            uiService.RegisterWindow(WindowContainer.Create(mainWindow, nameof(MainWindow)));
            MainWindow = mainWindow;
            mainWindow.Show();

            var solutionFile = e.Args.FirstOrDefault(a => a != EmbeddingArgument);
            if (solutionFile != null && ServiceManager.Instance.GetService<ISolutionManagerService>().Open(solutionFile))
            {
                ServiceManager.Instance.GetService<IMainPageService>().SwitchToMianPage();
            }
            if (e.Args.Contains(EmbeddingArgument))
            {
                var communicationService = new CommunicationService();
                var mainWindowHandle = new WindowInteropHelper(mainWindow).Handle;
                communicationService.GetDesignerWindowEvent += () => mainWindowHandle;
                serviceManagerImpl.RegisterService(typeof(ICommunicationService), communicationService);
            }
        }

        private static void RegisterExceptionHandle()
        {
            var exceptionHandler = new DefaultExceptionHandler();
            DefaultExceptionHandler.ShutdownLevel = (ShutdownLevel)ResourceManager.GetValue("Product", "ShutDownLevelOnException", 0);
            exceptionHandler.RegisterSEHExceptionHandler();
            AppDomain.CurrentDomain.UnhandledException += exceptionHandler.OnDomainUnhandledException;
            Current.DispatcherUnhandledException += exceptionHandler.OnCurrentDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += exceptionHandler.OnTaskSchedulerUnobservedTaskException;
            ServiceManager.Instance.RegisterService(typeof(IExceptionReporter), exceptionHandler);
        }

        private static void InitializeUIServices(ServiceManagerImpl serviceManagerImpl)
        {
            var hardkeyboardService = new HardkeyboardServiceImpl();
            InputManagerHelper.Instance.Initialize();
            serviceManagerImpl.RegisterService(typeof(IHardkeyboardService), hardkeyboardService);
            serviceManagerImpl.RegisterService(typeof(IUiService), new UiServiceImpl_Win());
            serviceManagerImpl.RegisterService(typeof(IFileSupportService), new FileSupportServiceImpl());
            serviceManagerImpl.RegisterService(typeof(IMainPageService), new MainPageService());
        }
    }
}
