/*
 * Hosts an HMI runtime inside a WPF application. VPServiceManager boots the global ServiceManager:
 * it writes app settings and sets up loggers, core and plugin services, exception handlers, themes
 * and UI services. Core then drives the runtime through ICore, and calls must come in order: set
 * ELLEVELLibraryRootPath, Initialize, Load a solution, then CreateDisplayUI, Login and
 * TurnOn/TurnOff. Load caches the HMI, Zalnovio, account and solution-manager services that the
 * later calls read. Dispose stops the Zalnovio service on a background task, then tears down the
 * remaining services in a continuation.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.App;
using DALMELIO.App.ServiceImpl;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.DevelopmentModulesMode;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.Shell.UserControls.HMI.Runtime;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.Dispatcher;
using DALMELIO.Windows.InputService;

namespace DALMELIO.DevelopmentModules
{
    /// <summary>
    /// Holds no state from a constructor; every service field below stays null until Load runs.
    /// </summary>
    public class Core : ICore
    {
        /// <summary>
        /// Assigned in Load; TurnOn, TurnOff and Dispose read it without a null check, so they need
        /// Load to have run first.
        /// </summary>
        private IZalnovioService _zalnovioService;

        private IHMIService _hMIService;

        /// <summary>
        /// Assigned in Load; Login and Logout use null-conditional calls, so before Load they do
        /// nothing rather than throw.
        /// </summary>
        private IAccountAuthorityService _accountAuthorityService;

        /// <summary>
        /// Assigned in Load; Close skips it while it is still null.
        /// </summary>
        private ISolutionManagerService _solutionManagerService;

        /// <summary>
        /// Passed to VPServiceManager.Initialize, so it only takes effect when set before
        /// Initialize.
        /// </summary>
        private string _ellevelLibraryRootPath = string.Empty;

        /// <summary>
        /// Keyed by window title through Dictionary.Add, which throws ArgumentException on a
        /// repeated key. Two HMI windows with the same title, or a second CreateDisplayUI without
        /// Close in between, therefore throw.
        /// </summary>
        private IDictionary<string, UserControl> _windowNameControlPairs 
            = new Dictionary<string, UserControl>();

        /// <summary>
        /// Created by Initialize and kept for the lifetime of this Core.
        /// </summary>
        private VPServiceManager _serviceManager = null;

        private bool? _enterRuntimeDirectly = null;
        private bool _productionUIFuncValid = false;
        private bool _hasCreatedDisplayUIContent = false;
        private bool _hasLoaded = false;
        private bool _loadResult = true;
        /// <summary>
        /// Dispose returns at once when this is false.
        /// </summary>
        private bool _disposeValid = true;
          

        #region ICore

        public event DisplayUIChangedEventHandler DisplayUIChanged;

        public event LoadFinishedEventHandler LoadFinishedEvent;

        /// <summary>
        /// Set ELLEVELLibraryRootPath before calling this, since the root path is handed to the
        /// service manager here; otherwise the empty default is used.
        /// </summary>
        public void Initialize()
        {
            _serviceManager = new VPServiceManager();
            // The root path must reach the service manager first. PostInitialize then casts
            // ServiceManager.Instance to ServiceManagerImpl, which holds because
            // VPServiceManager.Initialize installs a ServiceManagerImpl through SetServiceManager.
            _serviceManager.Initialize(_ellevelLibraryRootPath);
            ((ServiceManagerImpl)ServiceManager.Instance).PostInitialize();
        }

        public UserControl CreateDisplayUI()
        {
            // Returns null before Load, since _hMIService is only assigned there.
            if (_hMIService == null)
                return null;
            // Only the main window's control is returned; child window controls are reachable only
            // through WindowNameControlPairs by title.
            var mainWindow = this.CreateHMIWindowControl(this._hMIService.HMIWindowSet.MainWindow);
            foreach (var childControl in this._hMIService.HMIWindowSet.ChildWindows)
            {
                this.CreateHMIWindowControl(childControl);
            }
            return mainWindow;
        }

        public void Dispose()
        {
            if (!_disposeValid)
                return;
            // Asks the Zalnovio service to stop if it is running, then polls every 300 ms until
            // its status leaves Started. Exceptions are logged and not rethrown.
            System.Threading.Tasks.Task turnOffTask = new System.Threading.Tasks.Task(()=>
            {
                try
                {
                    if (_zalnovioService.Status == RunningStatus.Started)
                    {
                        _zalnovioService.Stop();
                    }
                    while (_zalnovioService.Status == RunningStatus.Started)
                        System.Threading.Thread.Sleep(300);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("Dispose error1: ", ex);
                }
            });

            // Dispose returns without waiting, so the whole teardown runs asynchronously after the
            // call.
            turnOffTask.Start();
            // Runs once the stop-and-poll task ends. The steps run in a fixed sequence, and the
            // first one that throws skips all later steps and is logged.
            turnOffTask.ContinueWith(t =>
            {
                try
                {
                    var screenRecordService =
                        ServiceManager.Instance.GetService<IScreenRecordService>();
                    screenRecordService.Dispose();

                    var pluginManager = ServiceManager.Instance.GetService<IVPPluginManagerService>();
                    pluginManager.UinitializePluginModules();
                    // Clears the window map and closes the solution after plugins are unloaded and
                    // before the task manager closes.
                    Close();
                    DALMELIO.Core.UtilityService.TaskManagerFactory.Instance.Close();
                    // The cast holds because RegisterExceptionHandle registers a
                    // DefaultExceptionHandler as IExceptionReporter. Passing false is the
                    // counterpart of the true passed there.
                    var exceptionReporter = (DefaultExceptionHandler)ServiceManager.Instance.GetService<IExceptionReporter>();
                    exceptionReporter.RegisterSEHExceptionHandler(false);

                    var systemVariableService = ServiceManager.Instance.GetService<ISystemVariableService>();
                    systemVariableService.Stop();
                    Logger.ForceWriteLine("SystemVariableService is stopped");
                    
                    Logger.ForceWriteLine("System closed.");
                    // Flushes so the final log lines are written before the process ends.
                    Logger.Flush();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("Dispose error2: ", ex);
                }
            });
        }

        /// <summary>
        /// OpenFromDoubleClick is set before Open is called. The services are fetched and cached
        /// whatever Open returns, so the later calls work even when loading fails.
        /// </summary>
        public Boolean Load(string solutionPath)
        {
            var solutionManager =
                ServiceManager.Instance.GetService<ISolutionManagerService>();

            var accountAuthority = ServiceManager.Instance
                .GetService<IAccountAuthorityService>();
            accountAuthority.OpenFromDoubleClick = true;
            bool loaded = solutionManager.Open(solutionPath);

            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            // Runtime mode is set here, before CreateDisplayUI builds any window controls.
            _hMIService.IsRuntime = true;
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _accountAuthorityService = 
                ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();

            return loaded;
        }

        public Boolean Login(string name, string password)
        {
            // Before Load the null-conditional call yields null, and null == LoginResult.Success
            // is false, so Login returns false.
            return _accountAuthorityService?.LogIn(
                new VPAccount() { Name = name, Password = password }) == LoginResult.Success;
        }

        public void  Logout()
        {
            _accountAuthorityService?.LogOut();
        }

        /// <summary>
        /// Write-only; the value is read only by Initialize.
        /// </summary>
        public string ELLEVELLibraryRootPath
        {
            set
            {
                _ellevelLibraryRootPath = value;
            }
        }

        public IDictionary<string, UserControl> WindowNameControlPairs
        {
            get
            {
                return this._windowNameControlPairs;
            }
        }

        public void SetDefaultGlobalOwner(ContentControl owner)
        {
            // Always throws; callers must not use it.
            throw new NotSupportedException();
        }

        public void SetProductionUIFuncValid(bool valid)
        {
            // Always throws; callers must not use it.
            throw new NotSupportedException();
        }

        public void TurnOff()
        {
            // Throws if Load has not run, because _zalnovioService is still null.
            if (_zalnovioService.Status == RunningStatus.Started)
            {
                _zalnovioService.Stop();
            }
        }

        public void TurnOn()
        {
            // Starts the service only from the NotRready status; any other status, such as
            // Started, leaves it unchanged.
            if (_zalnovioService.Status == RunningStatus.NotRready)
            {
                _zalnovioService.Start();
            }
        }
        #endregion // ICore

        public void Close()
        {
            _windowNameControlPairs.Clear();
            // Also called by the Dispose continuation; releases the locker and closes the main
            // window.
            _solutionManagerService?.Close(needReleaseLocker: true, closeMainWindow: true);
        }

        private UserControl CreateHMIWindowControl(IHMIWindow hMIWindow)
        {
            // Each control gets a RuntimeWindowViewModel that wraps an HMIWindowViewModel for the
            // given window.
            var view = new RuntimeWindowHost();
            view.DataContext = new RuntimeWindowViewModel(new HMIWindowViewModel(hMIWindow));
            this._windowNameControlPairs.Add(hMIWindow.Title, view);
            return view;
        }
    }

    /// <summary>
    /// Boots the process-wide ServiceManager and registers the services that Core later fetches
    /// from it.
    /// </summary>
    public class VPServiceManager
    {
        private AppViewModel _appViewModel;
        private DefaultExceptionHandler _defaultExceptionHandler;

        /// <summary>
        /// Written into the executable's configuration file before any service is created.
        /// </summary>
        private IDictionary<string, string> _appSettings = new Dictionary<string, string>()
        {
            { "logLevel", "Info" },
            { "MaxLogFiles", "1000" },
            { "logFileName", "c:\\vpLogs\\Log" },
            { "Revision", "4.2.1" },
            { "BuildNumber", "Info" },
            { "BuildDate", "2024.2.1" },
            { "debugPerformance", "1" },
            { "LoggingWindowEnabled", "1" },
            {"ClientSettingsProvider.ServiceUri", "" }
        };

        /// <summary>
        /// Must be called on the WPF UI thread. CurrentDispatcher binds to the calling thread, and
        /// RegisterExceptionHandle needs Application.Current to be non-null.
        /// </summary>
        public void Initialize(string rootPath)
        {
            foreach (var pair in _appSettings)
            {
                AddOrUpdateAppSetting(pair.Key, pair.Value);
            }

            ServiceManager.AssignRootPath(rootPath);
            ServiceManager.AssignMainThreadId(AppDomain.GetCurrentThreadId());
            DispatcherProviderImpl dispatcherProvider = new DispatcherProviderImpl(System.Windows.Threading.Dispatcher.CurrentDispatcher);

            ServiceManager.AssignDispatcherProvider(dispatcherProvider);


            _appViewModel = new AppViewModel();
            _appViewModel.InitializeLoggers();

            // Installed as the global instance before the later steps, which look services up
            // through ServiceManager.Instance.
            ServiceManagerImpl serviceManagerImpl = new ServiceManagerImpl();
            ServiceManager.SetServiceManager(serviceManagerImpl);

            _appViewModel.InitializeAppSettings(serviceManagerImpl);

            // If system settings fail to load, the error is logged and flushed and the process
            // exits with code 0; the return after Exit is never reached.
            try
            {
                _appViewModel.InitializeSystemSetting();
            }
            catch (Exception ex)
            {
                Logger.ForceWriteLine("InitializeSystemSetting Error : " + ex.ToString());
                Logger.Flush();
                Environment.Exit(0);
                return;
            }

            // When the license check fails, a translated message box is shown and then the process
            // exits with code 0.
            if (_appViewModel.LicenseError)
            {
                Logger.ForceWriteLine("LicenseError");
                Logger.Flush();
                MessageBox.Show(TranslateHelper.Translate("NoLicenseMessage"), TranslateHelper.Translate("Error"));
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

            // The handlers are hooked after the core services start and before configurations and
            // plugins load, so exceptions from those later steps reach them.
            RegisterExceptionHandle();

            _appViewModel.InitializeAtomConfiguration();
            _appViewModel.InitializeHMIConfiguration();
            _appViewModel.InitializeDeviceConfiguration();

            _appViewModel.InitializePlugins(false);

            // A FactoryDebug/ProcessRenderMode value of 1 switches WPF rendering to software for
            // the whole process; 0 is the default when unset.
            if (ResourceManager.GetValue("FactoryDebug", "ProcessRenderMode", 0) == 1)
            {
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            IconRepository.Initialize();

            // Runs after InitThemeMananger and fetches IThemeManager from the service manager,
            // skipping silently if none is registered.
            LoadResouces();
            DALMELIO.Windows.Infrastructure.ViewManager.Instance.Initialize();
            InitializeUIServices(serviceManagerImpl);
        }

        private void InitializeUIServices(ServiceManagerImpl serviceManagerImpl)
        {
            var hardkeyboardServiceImpl = new HardkeyboardServiceImpl();
            // The input manager helper is initialized before the hard keyboard service is
            // registered.
            DALMELIO.Services.InputServices.InputManagerHelper.Instance.Initialize();
            serviceManagerImpl.RegisterService(typeof(DALMELIO.Services.InputServices.IHardkeyboardService), hardkeyboardServiceImpl);
            serviceManagerImpl.RegisterService(typeof(IUiService), new UiServiceImpl_Win());
            serviceManagerImpl.RegisterService(typeof(IFileSupportService), new DALMELIO.Windows.Infrastructure.FileSupportService.FileSupportServiceImpl());
            serviceManagerImpl.RegisterService(typeof(IMainPageService), new App.SpecificService.MainPageService());
        }

        private void LoadResouces()
        {
            //Initializing color theme
            var themeManager = ServiceManager.Instance.GetService<IThemeManager>();

            if (themeManager == null)
                return;

            themeManager.LoadResouces();
        }

        private void RegisterExceptionHandle()
        {
            // The configured integer is cast to ShutdownLevel, with 0 passed as the default.
            ShutdownLevel shutDownLevel =
                (ShutdownLevel)ResourceManager.GetValue("Product", "ShutDownLevelOnException", 0);

            _defaultExceptionHandler = new DefaultExceptionHandler();
            // Static, so the level applies to every DefaultExceptionHandler instance.
            DefaultExceptionHandler.ShutdownLevel = shutDownLevel;
            _defaultExceptionHandler.RegisterSEHExceptionHandler(true);

            AppDomain.CurrentDomain.UnhandledException
                += _defaultExceptionHandler.OnDomainUnhandledException;

            // Throws NullReferenceException when no WPF Application exists.
            Application.Current.DispatcherUnhandledException
                += _defaultExceptionHandler.OnCurrentDispatcherUnhandledException;

            System.Threading.Tasks.TaskScheduler.UnobservedTaskException +=
                _defaultExceptionHandler.OnTaskSchedulerUnobservedTaskException;

            // Dispose later casts this IExceptionReporter back to DefaultExceptionHandler.
            ServiceManager.Instance.RegisterService(typeof(IExceptionReporter), _defaultExceptionHandler);
        }

        private void AddOrUpdateAppSetting(string key, string value)
        {
            // Opens the configuration file once per call. With the nine default settings, the file
            // is opened, saved and refreshed nine times.
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (configFile.AppSettings.Settings[key] == null)
            {
                configFile.AppSettings.Settings.Add(key, value);
            }
            else
            {
                configFile.AppSettings.Settings[key].Value = value;
            }
            configFile.Save(ConfigurationSaveMode.Modified);
            // Refreshes the section so that later reads of ConfigurationManager.AppSettings see
            // the saved values.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }


}
