/*
 * Hosts a runtime of the platform behind ICore. Initialize builds the service layer through
 * ELLEVELServiceManager, and Load opens a solution and caches the HMI, Zalnovio, account and
 * solution-manager services that the other methods then act on. CreateDisplayUI fills
 * _windowNameControlPairs with one RuntimeWindowHost per HMI window, and Close empties it. Calls
 * must come in order: set ELLEVELLibraryRootPath, Initialize, Load, then the UI, login and on/off
 * methods. Dispose tears everything down on background tasks.
 */
using ELLEVEL.DevelopmentModulesMode;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DALMELIO.App;
using DALMELIO.App.ServiceImpl;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.Shell.UserControls.HMI.Runtime;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using DALMELIO.Windows.InputService;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.Dispatcher;
using System.Threading;
using ELLEVEL.DevelopmentModulesMode;
using DALMELIO.Services.InputServices;
using DALMELIO.Core.Interfaces;
using System.Threading.Tasks;
using DALMELIO.Core.UtilityService;
using System.Xml.Serialization;
using System.Windows;

namespace ELLEVEL.DevelopmentModules
{
    public class Core : ICore
    {
        public event DisplayUIChangedEventHandler DisplayUIChanged;
        public event LoadFinishedEventHandler LoadFinishedEvent;

        private ELLEVELServiceManager _serviceManager;
        private string _ellevelLibraryRootPath = string.Empty;
        private IZalnovioService _zalnovioService;
        private IHMIService _hMIService;
        private IAccountAuthorityService _accountAuthorityService;
        private ISolutionManagerService _solutionManagerService;
        private bool? _enterRuntimeDirectly;
        private bool _productionUIFuncValid = false;
        private bool _hasCreatedDisplayUIContent = false;
        private bool _hasLoaded = false;

        /// <summary>
        ///  The Hmi Control Dictionary
        /// </summary>
        private IDictionary<string, UserControl> _windowNameControlPairs = new Dictionary<string, UserControl>();

        bool _loadResult = true;
        bool _disposeValid = true;

        #region pulbic method
        /// <summary>
        /// Must run before Load, since Load resolves every service from ServiceManager.Instance,
        /// which is set up here; the cast to ServiceManagerImpl relies on
        /// ELLEVELServiceManager.Initialize having installed that type as the global manager.
        /// </summary>
        public void Initialize()
        {
            _serviceManager = new ELLEVELServiceManager();
            // The root path must be set through ELLEVELLibraryRootPath before this call, or an
            // empty string is passed.
            _serviceManager.Initialize(_ellevelLibraryRootPath);

            ((ServiceManagerImpl)ServiceManager.Instance).PostInitialize();
        }
        
        public UserControl CreateDisplayUI()
        {
            // Before Load has cached the HMI service there is nothing to build, so null is
            // returned.
            if (_hMIService is null) return null;
            // Only the main window's control is returned; child window controls are reached
            // through WindowNameControlPairs by title.
            UserControl result = CreateHMIWindowControl(_hMIService.HMIWindowSet.MainWindow);
            foreach (IHMIWindow hmiWindow in _hMIService.HMIWindowSet.ChildWindows)
            {
                CreateHMIWindowControl(hmiWindow);
            }
            return result;
        }

        public void Dispose()
        {
            if (!_disposeValid)
                return;

            // Stopping the Zalnovio service and polling its status run on a separate task, so
            // Dispose returns right after scheduling and shutdown finishes later.
            Task task = new Task(() =>
            {
                try
                {
                    // Throws if Load never ran, since _zalnovioService is still null; the catch logs it
                    // and the continuation still runs.
                    if (_zalnovioService.Status == RunningStatus.Running)
                    {
                        _zalnovioService.Stop();
                    }
                    // Polls every 300 ms until the status leaves Running; while it stays Running
                    // this task does not complete and the cleanup continuation does not start.
                    while (_zalnovioService.Status == RunningStatus.Running)
                    {
                        System.Threading.Thread.Sleep(300);
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLineError("Dispose error1: ", e);
                }

            });
            task.Start();
            // The continuation runs after the stop task whatever its outcome, and its steps share
            // one try block, so an exception in an early step skips every later one, including the
            // final log flush.
            task.ContinueWith(t =>
            {
                try
                {
                    ServiceManager.Instance.GetService<IScreenRecordService>().Dispose();

                    ServiceManager.Instance.GetService<IVPPluginManagerService>().UinitializePluginModules();

                    Close();

                    TaskManagerFactory.Instance.Close();

                    ((DefaultExceptionHandler)ServiceManager.Instance.GetService<IExceptionReporter>()).RegisterSEHExceptionHandler(m_registering: false);

                    ServiceManager.Instance.GetService<ISystemVariableService>().Stop();
                    Logger.ForceWriteLine("SystemVariableService is stopped");

                    Logger.ForceWriteLine("System closed.");

                    Logger.Flush();

                }
                catch (Exception e)
                {
                    Logger.WriteLineError("Dispose error2: ", e);
                }
            });
        }        

        /// <summary>
        /// Returns the result of Open, but the services below are cached even when Open fails, so
        /// later calls act on them either way.
        /// </summary>
        public bool Load(string solutionPath)
        {       
            ISolutionManagerService solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            ServiceManager.Instance.GetService<IAccountAuthorityService>().OpenFromDoubleClick = true;
            var result = solutionManagerService.Open(solutionPath);
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            _hMIService.IsRuntime = true;
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            return result;
        }

        /// <summary>
        /// Returns false before Load has cached the account service; otherwise true only for
        /// LoginResult.Success.
        /// </summary>
        public bool Login(string name, string password)
        {
            IAccountAuthorityService accountAuthorityService = _accountAuthorityService;
            if (accountAuthorityService == null)
                return false;
            IVPAccount account = new VPAccount()
            {
                Name = name,
                Password = password
            };
            return accountAuthorityService.LogIn(account) == LoginResult.Success;
        }

        /// <summary>
        /// Does nothing before Load has cached the account service.
        /// </summary>
        public void Logout()
        {
            IAccountAuthorityService accountAuthorityService = _accountAuthorityService;
            if (accountAuthorityService == null)
                return;
            accountAuthorityService.LogOut();
        }

        /// <summary>
        /// Write-only and read only by Initialize, so a value set after Initialize has no effect.
        /// </summary>
        public string ELLEVELLibraryRootPath { set => _ellevelLibraryRootPath = value; }
    

        /// <summary>
        /// Exposes the live dictionary, so holders see it emptied by Close and refilled by
        /// CreateDisplayUI.
        /// </summary>
        public IDictionary<string, UserControl> WindowNameControlPairs => _windowNameControlPairs;

        public void SetDefaultGlobalOwner(ContentControl owner)
        {
            throw new NotSupportedException();
        }

        public void SetProductionUIFuncValid(bool valid)
        {
            throw new NotSupportedException();
        }

        public void TurnOff()
        {
            if (_zalnovioService.Status == RunningStatus.Running)
            {
                _zalnovioService.Stop();
            }
        }

        /// <summary>
        /// Starts only from Stopped and leaves any other status alone; both TurnOn and TurnOff need
        /// Load to have cached the Zalnovio service.
        /// </summary>
        public void TurnOn()
        {
            if (_zalnovioService.Status == RunningStatus.Stopped)
            {
                _zalnovioService.Start();
            }
        }

        #endregion

        #region private method    
        /// <summary>
        /// The window is wrapped in an HMIWindowViewModel, then a RuntimeWindowViewModel, as the
        /// host's DataContext, and the host is stored under the window title; Dictionary.Add throws
        /// ArgumentException on a title already present, such as two windows sharing a Title or a
        /// second CreateDisplayUI without Close between.
        /// </summary>
        private UserControl CreateHMIWindowControl(IHMIWindow hMIWindow)
        {
            RuntimeWindowHost runtimeHost = new RuntimeWindowHost();
            runtimeHost.DataContext = new RuntimeWindowViewModel(new HMIWindowViewModel(hMIWindow));

            _windowNameControlPairs.Add(hMIWindow.Title, runtimeHost);

            return runtimeHost;
        }

        /// <summary>
        /// Clears the window dictionary first, then closes the solution only if Load has cached the
        /// solution-manager service; Dispose calls this from its cleanup continuation.
        /// </summary>
        public void Close()
        {
            _windowNameControlPairs.Clear();
            _solutionManagerService?.Close(needReleaseLocker: true, closeMainWindow: true);
        }
        #endregion
    }
}
