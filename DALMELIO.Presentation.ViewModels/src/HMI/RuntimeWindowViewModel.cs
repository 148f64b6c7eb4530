/*
 * Backs the runtime window of an HMI project. It shows the online state, the license mask, message
 * alerts and the project folder, and places the window using the runtime size and position stored
 * on its IHMIWindow. The constructor resolves the services and subscribes to the global signal
 * service for every instance. Mount adds the other service handlers only when the window is the
 * main HMI window. Closing, whether from the command or from the HMI service's close event, goes
 * through an authority check and then raises SwitchToDesignerCommand. OnClean removes all
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio.GlobalSignal;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// 运行窗体的ViewModel类
    /// </summary>
    public class RuntimeWindowViewModel : ViewModel
    {
        #region Fields

        private IGlobalSignalService _globalSignalService;

        private IHMIService _hMIService;
        private ILicenseService _licenseService;
        private IZalnovioService _zalnovioService;
        private IMessengerService _messengerService;
        private Visibility _alertVisibility = Visibility.Collapsed;
        private bool _isOnline = true;
        private bool _windowValid;
        private string _solutionFolderPath;

        private IHMIWindow _hMIWindow;



        /// <summary>
        /// 是否能够启用蒙层
        /// </summary>
        private bool _maskValid;

        /// <summary>
        /// 窗口信息
        /// </summary>
        private HMIWindowViewModel _windowViewModel;

        #endregion

        #region Constructors
        public RuntimeWindowViewModel(HMIWindowViewModel window)
        {
            _globalSignalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            // Removing before adding means this instance can never be subscribed twice; removing a
            // handler that is not attached does nothing.
            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
            _globalSignalService.SignalTriggered += GlobalSignalService_SignalTriggered;
            _isOnline = _globalSignalService.OnLineStatus == OnLineStatus.OnLine;

            _licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            // The mask state is read once here; LicenseService_LicenseChangedEvent keeps it
            // current only after Mount has subscribed.
            MaskValid = LicenceValid;

            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            LicenseDetailViewModel = License.LicenseDetailViewModel.Instance;

            _messengerService = ServiceManager.Instance.GetService<IMessengerService>();
            _alertVisibility = _messengerService.MessageCount > 0 ? Visibility.Visible : Visibility.Collapsed;

            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            SolutionFolderPath = _zalnovioService.ZalnovioFolder ?? string.Empty;

            CloseWindowCommand = new ButtonCommand("CloseWindow", OnCloseWindowCommandExecuter);

            OpenSolutionLocation = new ButtonCommand("MainPage.OpenSolutionLocation", OnOpenSolutionLocationExecuted) { IsShowText = false, Icon = IconEnum.MainOpenFolderIcon };

            AccountMainwindowBarViewModel = new AccountAuthority.AccountAuthorityMainwindowBarViewModel(AccountAuthority.AccountBarMode.RunwindowTitleBar);

            _windowViewModel = window;
            _hMIWindow = window.HMIWindow;
            // Mount is called last, because it needs _hMIWindow and all the services assigned
            // above.
            Mount();
        }


        /// <summary>
        /// Only OnlineSignal instances change IsOnline; other global signals are ignored.
        /// </summary>
        private void GlobalSignalService_SignalTriggered(object sender, Core.CustomEventArgs.NotifyEventArgs<IGlobalSignal> e)
        {
            if (e.Instance is OnlineSignal onlineSignal)
            {
                IsOnline = onlineSignal.Status == OnLineStatus.OnLine;
            }
        }


        /// <summary>
        /// 更新解决方案文件夹触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _zalnovioService_ZalnovioFolderChanged(object sender, EventArgs e)
        {
            SolutionFolderPath = _zalnovioService.ZalnovioFolder ?? string.Empty;
        }

        private void OnOpenSolutionLocationExecuted(object obj)
        {
            // With an empty path, Process.Start has nothing to open and can throw, so the command
            // does nothing in that case.
            if (string.IsNullOrEmpty(SolutionFolderPath))
                return;
            System.Diagnostics.Process.Start(SolutionFolderPath);
        }
        #endregion

        #region Events
        public event EventHandler SwitchToDesignerCommand;
        #endregion

        #region Properties

        /// <summary>
        /// 获取或设置窗口模型
        /// </summary>
        public HMIWindowViewModel WindowViewModel
        {
            get => _windowViewModel;
            set
            {
                if (_windowViewModel != value)
                {
                    _windowViewModel = value;
                    RaisePropertyChanged(nameof(WindowViewModel));
                }
            }
        }

        public AccountAuthority.AccountAuthorityMainwindowBarViewModel AccountMainwindowBarViewModel { get; set; }

        /// <summary>
        /// Read from the system settings on every access; there is no cache and no change
        /// notification.
        /// </summary>
        public bool IsShowOnline => ServiceManager.Instance.GetService<ISystemSettingManager>()
                                                                .Parameters
                                                                .GetItem<BoolParameter>("ShowOnline")
                                                                .Value;

        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                // This guard also ends the loop with the signal service: the setter broadcasts an
                // OnlineSignal, the handler above receives it and sets the same value, and nothing
                // further happens.
                if (_isOnline != value)
                {
                    _isOnline = value;
                    RaisePropertyChanged(nameof(IsOnline));
                    _globalSignalService.SignalTrigger(new Services.Zalnovio.GlobalSignal.OnlineSignal(value ? OnLineStatus.OnLine : OnLineStatus.OffLine));
                }
            }
        }

        /// <summary>
        /// Subscribes only when this window is the HMI main window, so secondary runtime windows
        /// get no close, license, folder or message handlers.
        /// </summary>
        public void Mount()
        {
            if(_hMIWindow != null && _hMIWindow.Id == _hMIService.HMIWindowSet.MainWindow.Id)
            {
                // Clearing first keeps the handlers from being added twice when Mount is called
                // again.
                UnMount();
                _hMIService.CloseRuntimeEventHandler += HMIService_CloseRuntimeEventHandler;
                _licenseService.LicenseChangedEvent += LicenseService_LicenseChangedEvent;
                _zalnovioService.ZalnovioFolderChanged += _zalnovioService_ZalnovioFolderChanged;
                _messengerService.MessagesChanged += MessengerService_OnMessagesChanged;

                // Calls the handler once with null arguments to set the alert from the current
                // message count; the handler does not read its arguments.
                MessengerService_OnMessagesChanged(null,null);
            }

           

        }

        /// <summary>
        /// Leaves the global signal handler attached; only OnClean removes it.
        /// </summary>
        public void UnMount()
        {
            _hMIService.CloseRuntimeEventHandler -= HMIService_CloseRuntimeEventHandler;
            _licenseService.LicenseChangedEvent -= LicenseService_LicenseChangedEvent;
            _zalnovioService.ZalnovioFolderChanged -= _zalnovioService_ZalnovioFolderChanged;
            _messengerService.MessagesChanged -= MessengerService_OnMessagesChanged;
        }

        /// <summary>
        /// 关闭窗体命令
        /// </summary>
        public ICommand CloseWindowCommand { get; }

        /// <summary>
        /// 从资源管理器打开解决方案命令
        /// </summary>
        public ButtonCommand OpenSolutionLocation { get; private set; }

        public ButtonCommand FullScreenCommand { get; private set; }

        public string SolutionFolderPath
        {
            get => _solutionFolderPath;
            set
            {
                // Raises a change notification on every set, even when the value is unchanged.
                _solutionFolderPath = value;
                RaisePropertyChanged(() => SolutionFolderPath);
            }
        }

        /// <summary>
        /// 实时运行界面的布局
        /// </summary>
        public bool WindowValid
        {
            get => _windowValid;
            set
            {
                if (value != _windowValid)
                {
                    _windowValid = value;
                    RaisePropertyChanged(nameof(WindowValid));
                }
            }
        }




        public License.LicenseDetailViewModel LicenseDetailViewModel { get; }

        /// <summary>
        /// 窗口的宽度
        /// </summary>
        public double DisplayWidth
        {
            // A runtime width below 1 means none is stored, so the design width is used. Example:
            // runtime width 0 and design width 800 give 800. The setter compares with the runtime
            // width only.
            get => _hMIWindow.HMIRuntime.Width < 1 ? _hMIWindow.Width : _hMIWindow.HMIRuntime.Width;
            set
            {
                if (_hMIWindow.HMIRuntime.Width != value)
                {
                    _hMIWindow.HMIRuntime.Width = value;
                    RaisePropertyChanged(nameof(DisplayWidth));
                }
            }
        }

        /// <summary>
        /// 窗口的高度
        /// </summary>
        public double DisplayHeight
        {
            // Uses the same fallback as DisplayWidth: a runtime height below 1 gives the design
            // height.
            get => _hMIWindow.HMIRuntime.Height < 1 ? _hMIWindow.Height : _hMIWindow.HMIRuntime.Height;
            set
            {
                if (_hMIWindow.HMIRuntime.Height != value)
                {
                    _hMIWindow.HMIRuntime.Height = value;
                    RaisePropertyChanged(nameof(DisplayHeight));
                }
            }
        }

        /// <summary>
        /// 窗口面板距离左侧的距离
        /// </summary>
        public double Left
        {
            get => _hMIWindow.HMIRuntime.Left;
            set
            {
                if (_hMIWindow.HMIRuntime.Left != value)
                {
                    _hMIWindow.HMIRuntime.Left = value;
                    RaisePropertyChanged(nameof(Left));
                }
            }
        }

        /// <summary>
        /// 窗口面板距离顶部的距离
        /// </summary>
        public double Top
        {
            get => _hMIWindow.HMIRuntime.Top;
            set
            {
                if (_hMIWindow.HMIRuntime.Top != value)
                {
                    _hMIWindow.HMIRuntime.Top = value;
                    RaisePropertyChanged(nameof(Top));
                }
            }
        }

        /// <summary>
        /// 是否能启用蒙层窗体
        /// </summary>
        public bool MaskValid
        {
            get => _maskValid;
            set
            {
                if (value != _maskValid)
                {
                    _maskValid = value;
                    RaisePropertyChanged(nameof(MaskValid));
                }
            }
        }

        public Visibility AlertVisibility
        {
            get => _alertVisibility;
            set
            {
                if (_alertVisibility != value)
                {
                    _alertVisibility = value;
                    RaisePropertyChanged(nameof(AlertVisibility));
                }
            }
        }

        public int WindowState
        {
            // Stored as an int on the runtime data, not as a WPF WindowState value.
            get => _hMIWindow.HMIRuntime.WindowState;
            set
            {
                if (_hMIWindow.HMIRuntime.WindowState != value)
                {
                    _hMIWindow.HMIRuntime.WindowState = value;
                    RaisePropertyChanged(nameof(WindowState));
                }
            }
        }

        #endregion

        #region Methods

        protected override void OnClean()
        {
            // Removes both the Mount handlers and the constructor's global signal handler before
            // the base cleanup runs.
            _hMIService.CloseRuntimeEventHandler -= HMIService_CloseRuntimeEventHandler;
            _licenseService.LicenseChangedEvent -= LicenseService_LicenseChangedEvent;
            _zalnovioService.ZalnovioFolderChanged -= _zalnovioService_ZalnovioFolderChanged;
            _messengerService.MessagesChanged -= MessengerService_OnMessagesChanged;
            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
            AccountMainwindowBarViewModel.Clean();

            base.OnClean();
        }


        /// <summary>
        /// 关闭运行时事件处理器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HMIService_CloseRuntimeEventHandler(object sender, EventArgs e)
        {
            // Logs the close request, then takes the same path as the close command, so the
            // authority check still applies.
            RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Presentation, LogKeyWords.Runtime, LogKeyWords.Close);
            OnCloseWindowCommandExecuter(null);
        }

        private void LicenseService_LicenseChangedEvent(object sender, EventArgs e)
        {
            MaskValid = LicenceValid;
        }

        /// <summary>
        /// 消息信息变化的事件
        /// </summary>
        private void MessengerService_OnMessagesChanged(object sender, Core.Collections.CollectionChangedArgs<IMessage> e)
        {
            // The alert is shown whenever at least one message exists; the count is read from the
            // service each time.
            AlertVisibility = _messengerService.MessageCount > 0 ? Visibility.Visible : Visibility.Collapsed;

        }


        #region Command actions

        /// <summary>
        /// license是否有效
        /// </summary>
        private bool LicenceValid => 1 == _licenseService.GetFeatureData(FeatureCodeType.FreeRun);

        private void OnCloseWindowCommandExecuter(object obj)
        {
            try
            {
                // If the authority window returns false, the method returns and no switch happens.
                if (!ServiceManager.Instance.GetService<IAccountAuthorityService>().ShowAuthorityEnableWindow(SystemAuthorities.DesignerEntry, "Runtime.IfSwitchAccount"))
                    return;

                RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Presentation, LogKeyWords.Runtime, "SwitchToDesigner Start");
                // Raised only when a subscriber exists; the two log lines record the start and the
                // end of the switch.
                SwitchToDesignerCommand?.Invoke(this, EventArgs.Empty);
                RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Presentation, LogKeyWords.Runtime, "SwitchToDesigner End");
            }
            catch (Exception ex)
            {
                // Errors are logged with their code and swallowed, so a failed switch does not
                // reach the caller or the event source.
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Presentation, "SwitchToDesigner", "0x00800004", ex.ToString());
            }
        }
        #endregion

        #endregion
    }
}
