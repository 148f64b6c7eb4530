/*
 * Builds the platform's service layer for Core.Initialize in a fixed sequence. It writes the
 * defaults in _appSettings into the executable's configuration file, assigns the root path, main
 * thread id and a dispatcher provider, and installs a ServiceManagerImpl. It then has AppViewModel
 * initialize settings, services, configurations and plugins into that manager before exception
 * handlers, resources and UI services are added. A license error ends the process partway through.
 * Everything is registered into the same manager that Core later queries.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DALMELIO.App;
using DALMELIO.App.ServiceImpl;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.InputServices;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.Dispatcher;
using DALMELIO.Windows.InputService;

namespace ELLEVEL.DevelopmentModules
{
    public class ELLEVELServiceManager
    {
        private AppViewModel _appViewModel;
        private DefaultExceptionHandler _defaultExceptionHandler;

        /// <summary>
        /// Each entry is written into the executable's configuration file on every Initialize,
        /// overwriting any value already stored under that key.
        /// </summary>
        private IDictionary<string, string> _appSettings = new Dictionary<string, string>()
        {
            {"logLevel", "Info" },
            {"MaxLogFiles", "1000" },
            {"logFileName", @"c:\vpLogs\Log" },
            {"Revision", "4.2.1" },
            {"BuildNumber", "Info" },
            {"BuildDate", "2024.2.1" },
            {"debugPerformance", "1" },
            {"LoggingWindowEnabled","1" },
            { "ClientSettingsProvider.ServiceUri", "" }
        };       
 

        /// <summary>
        /// Must run on the thread that will own the UI, because Dispatcher.CurrentDispatcher and
        /// the recorded thread id both come from the calling thread.
        /// </summary>
        public void Initialize(string rootPath)
        {           
            foreach (var item in _appSettings)
            {
                AddOrUpdateAppSetting(item.Key, item.Value);
            }

            ServiceManager.AssignRootPath(rootPath);
            ServiceManager.AssignMainThreadId(AppDomain.GetCurrentThreadId());
            ServiceManager.AssignDispatcherProvider(new DispatcherProviderImpl(System.Windows.Threading.Dispatcher.CurrentDispatcher));
            _appViewModel = new AppViewModel();
            _appViewModel.InitializeLoggers();

            var serviceManagerImpl = new ServiceManagerImpl();
            // Installed as the global manager before any AppViewModel initializer runs; the same
            // instance is passed to each initializer and to InitializeUIServices to register into.
            ServiceManager.SetServiceManager(serviceManagerImpl);

            _appViewModel.InitializeAppSettings(serviceManagerImpl);
            _appViewModel.InitializeSystemSetting();

            // On a license error the user sees a translated message and the process exits with
            // code 0, so no later step runs.
            if (_appViewModel.LicenseError)
            {
                string message = TranslateHelper.Translate("NoLicenseMessage");
                string caption = TranslateHelper.Translate("Error");
                System.Windows.MessageBox.Show(message, caption);
                Environment.Exit(0);
                return;
            }

            _appViewModel.InitializePerformanceService(serviceManagerImpl);
            _appViewModel.InitializeCoreServices(serviceManagerImpl);
            _appViewModel.InitializeVspService(serviceManagerImpl);
            _appViewModel.InitializePluginService(serviceManagerImpl);
            _appViewModel.InitializeCalcExpressionService(serviceManagerImpl);
            _appViewModel.InitialTaskManager(serviceManagerImpl);
            _appViewModel.InitThemeMananger();

            // Register UI application level unhandle exception
            RegisterExceptionHandle();

            _appViewModel.InitializeAtomConfiguration();
            _appViewModel.InitializeHMIConfiguration();
            _appViewModel.InitializeDeviceConfiguration();
            _appViewModel.InitializePlugins();

            // A FactoryDebug/ProcessRenderMode value of 1 switches the whole process to software
            // rendering; the default 0 and any other value keep the normal mode.
            if (ResourceManager.GetValue<int>("FactoryDebug", "ProcessRenderMode", 0) == 1)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            IconRepository.Initialize();
            LoadResouces();

            ViewManager.Instance.Initialize();

            InitializeUIServices(serviceManagerImpl);
        }

        /// <summary>
        /// InputManagerHelper is initialized before the four UI-facing services are registered into
        /// the manager passed in.
        /// </summary>
        private void InitializeUIServices(ServiceManagerImpl serviceManagerImpl)
        {
            var hardkeyboardService = new HardkeyboardServiceImpl();
            InputManagerHelper.Instance.Initialize();          

            serviceManagerImpl.RegisterService(typeof(IHardkeyboardService), hardkeyboardService);
            serviceManagerImpl.RegisterService(typeof(IUiService), new DALMELIO.App.ServiceImpl.UiServiceImpl_Win());
            serviceManagerImpl.RegisterService(typeof(IFileSupportService), new DALMELIO.Windows.Infrastructure.FileSupportService.FileSupportServiceImpl());
            serviceManagerImpl.RegisterService(typeof(IMainPageService), new DALMELIO.App.SpecificService.MainPageService());
        }

        private void LoadResouces()
        {
            IThemeManager themeManager = ServiceManager.Instance.GetService<IThemeManager>();
            // If no theme manager has been registered, resource loading is skipped without error.
            themeManager?.LoadResouces();
        }

        private void RegisterExceptionHandle()
        {
            // The configured integer is cast straight to ShutdownLevel, with 0 when the setting is
            // absent.
            int value = ResourceManager.GetValue<int>("Product", "ShutDownLevelOnException", 0);
            _defaultExceptionHandler = new DefaultExceptionHandler();
            DefaultExceptionHandler.ShutdownLevel = (ShutdownLevel)value;
            _defaultExceptionHandler.RegisterSEHExceptionHandler();
            // The handler is hooked to AppDomain, dispatcher and unobserved-task exceptions; the
            // dispatcher hook needs a WPF Application to exist, since Application.Current is
            // dereferenced.
            AppDomain.CurrentDomain.UnhandledException += _defaultExceptionHandler.OnDomainUnhandledException;
            Application.Current.DispatcherUnhandledException += _defaultExceptionHandler.OnCurrentDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += _defaultExceptionHandler.OnTaskSchedulerUnobservedTaskException;
            // Registered as IExceptionReporter so Core.Dispose can fetch it, cast it back to
            // DefaultExceptionHandler and unregister the SEH handler.
            ServiceManager.Instance.RegisterService(typeof(IExceptionReporter), _defaultExceptionHandler);
        }      

        private void AddOrUpdateAppSetting(string key, string value)
        {
            // Opens and saves the configuration once per key, so the nine defaults cost nine save
            // cycles; RefreshSection makes later ConfigurationManager.AppSettings reads see the
            // saved values.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] is null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
