/*
 * Backs the main page toolbar. It builds the toolbar and menu commands, opens popup windows, and
 * drives solution new/open/save/close and run start/stop through services fetched from
 * ServiceManager. Whether a command can be used comes from two places: can-execute callbacks, most
 * of which refuse unless the run status is exactly Stop, and IsEnabled/IsVisible flags set by
 * event handlers. Run status changes re-query those callbacks, account changes reset IsEnabled
 * from the account's authorities, designer page changes toggle undo/redo visibility, and undo/redo
 * state changes re-query those two commands. SolutionClosed is raised after an explicit close and
 * after a failed open.
 */
using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.SolutionManager;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.Presentation.ViewModels.MainPageToolbar
{
    public class MainPageToolBarViewModel : ViewModel
    {
        /// <summary>
        /// Raised with EventArgs.Empty after the close command has closed the solution, and when
        /// opening a chosen file returns false.
        /// </summary>
        public event EventHandler SolutionClosed;
        public ButtonCommand NewSolutionCommand { get; private set; }
        public ButtonCommand OpenSolutionCommand { get; private set; }
        public ButtonCommand SaveSolutionCommand { get; private set; }
        public ButtonCommand StartRunCommand { get; private set; }
        public ButtonCommand StopRunCommand { get; private set; }
        public ButtonCommand OpenVariableCommand { get; private set; }
        public ButtonCommand OpenRecipeCommand { get; private set; }
        public ButtonCommand OpenHMICommand { get; private set; }
        public ButtonCommand OpenDBManagerCommand { get; private set; }
        public ButtonCommand OpenDeviceCommand { get; private set; }
        public ButtonCommand OpenLogCommand { get; private set; }
        public ButtonCommand UndoCommand { get; }
        public ButtonCommand RedoCommand { get; }
        public ButtonCommand OpenReferencedDataCommand { get; }
        public ToggleCommand MenuCommand { get; private set; }
        public ButtonCommand CloseSolutionCommand { get; private set; }
        public ButtonCommand SaveAsCommand { get; private set; }
        public ButtonCommand AppSmartCombineCommand { get; private set; }
        public ButtonCommand SearchCommand { get; private set; }
        public ButtonCommand OpenAccountSettingCommand { get; private set; }
        public ButtonCommand OpenCTAnalysisCommand { get; private set; }
        public ButtonCommand OpenAdjustImageCommand { get; private set; }
        public ButtonCommand OpenImageManager { get; private set; }
        public ButtonCommand OpenResponseManagerCommand { get; private set; }

        /// <summary>
        /// Menu view model, created last in the constructor and handed this instance once every
        /// command property has been assigned.
        /// </summary>
        public MainPageMenuViewModel MainMenuVm { get; private set; }

        private readonly IZalnovioService _zalnovioService;
        private readonly ISolutionManagerService _solutionManagerService;
        private readonly IFlowPageService _flowPageService;
        private readonly IWindowPopupService _windowPopupService;
        private readonly IAccountAuthorityService _accountService;
        /// <summary>
        /// Not readonly, but assigned only in the constructor; its CurrentFlowPage decides
        /// undo/redo visibility.
        /// </summary>
        private IDiagramDesignerService _diagramDesignerService;
        /// <summary>
        /// The flow page whose UndoRedoManager the Undo and Redo commands act on. It stays the one
        /// passed to the constructor even when the designer's current flow page changes.
        /// </summary>
        private IFlowPage _flowPage;

        /// <summary>
        /// Services are resolved and their events subscribed first. Every command is then created
        /// with its name, label key and icon, and license and configuration visibility rules are
        /// applied. flowPage must not be null, because its UndoRedoManager is subscribed at the
        /// end.
        /// </summary>
        public MainPageToolBarViewModel(IFlowPage flowPage)
        {
            _flowPage = flowPage;
             _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            _zalnovioService.StatusChanged += OnStatusChanged;
            _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

            _accountService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _accountService.AccountChanged += AccountService_AccountChanged;

            _diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
            _diagramDesignerService.CurrentFlowPageChanged += DiagramDesignerService_OnCurrentFlowPageChanged;
            // Commands given a fourth argument get a can-execute callback from this class; those
            // created with two arguments get none here, so only IsEnabled and IsVisible shape
            // them.
            NewSolutionCommand = new ButtonCommand("NewSolution", OnNewSolutionCommandExecuted, null, OnCanNewSolutionCommandExecuted)
            { Icon = IconEnum.New, Description = "Toolbar.NewSolution", IsShowText = true };
            OpenSolutionCommand = new ButtonCommand("OpenSolution", OnOpenSolutionCommandExecuted, null, OnCanOpenSolutionCommandExecuted) { Icon = IconEnum.Open, Description = "Toolbar.OpenSolution", IsShowText = true };
            SaveSolutionCommand = new ButtonCommand("SaveSolution", OnSaveSolutionCommandExecuted, null, OnCanSaveSolutionCommandExecuted) { Icon = IconEnum.Save, Description = "Toolbar.SaveSolution", IsShowText = true };
            StartRunCommand = new ButtonCommand("StartRun", OnStartRunCommandExecuted) { Icon = IconEnum.Start, Description = "Toolbar.StartRun", IsShowText = true };
            // Starts hidden; OnStatusChanged shows it while the status is Running or Pause.
            StopRunCommand = new ButtonCommand("StopRun", OnStopRunCommandExecuted) { Icon = IconEnum.Stop, Description = "Toolbar.StopRun", IsVisible = false, IsShowText = true };
            OpenVariableCommand = new ButtonCommand("OpenVariable", OnOpenVariableCommandExecuted) { Icon = IconEnum.Variable, Description = "Toolbar.OpenVariable", IsShowText = true };
            OpenRecipeCommand = new ButtonCommand("OpenRecipe", OnOpenRecipeCommandExecuted) { Icon = IconEnum.Recipe, Description = "Toolbar.OpenRecipe", IsShowText = true };
            OpenHMICommand = new ButtonCommand("OpenHMI", OnOpenHMICommandExecuted, null, OnCanOpenHMICommandExecuted) { Icon = IconEnum.HMI, Description = "Toolbar.OpenHMI", IsShowText = true };
            OpenDBManagerCommand = new ButtonCommand("OpenDBManager", OnOpenDBManagerCommandExecuted, null, OnCanOpenDBManagerCommandExecuted) { Icon = IconEnum.DB, Description = "Toolbar.OpenDBManager", IsShowText = true };
            OpenDeviceCommand = new ButtonCommand("OpenDevice", OnOpenDeviceCommandExecuted) { Icon = IconEnum.Dev, Description = "Toolbar.OpenDevice", IsShowText = true };
            OpenLogCommand = new ButtonCommand("OpenLog", OnOpenLogCommandExecuted) { Icon = IconEnum.Log, Description = "Toolbar.OpenLog", IsShowText = true };
            OpenAccountSettingCommand = new ButtonCommand("OpenAccountSetting", OpenAccountSettingExecuted) { Icon = IconEnum.Account, Description = "Toolbar.OpenAccountSetting", IsShowText = true };
            UndoCommand = new ButtonCommand("Undo", OnUndoCommandExecuted, null, OnCanUndoCommandExecuted) { Icon = IconEnum.Back, Description = "Toolbar.Undo", IsShowText = true };
            RedoCommand = new ButtonCommand("Redo", OnRedoCommandExecuted, null, OnCanRedoCommandExecuted) { Icon = IconEnum.Forward, Description = "Toolbar.Redo", IsShowText = true };
            // Visible only if ServiceManager.IsDebugMode is set at construction time; it is not
            // re-evaluated afterwards.
            OpenReferencedDataCommand = new ButtonCommand("OpenReferencedData", OnOpenReferencedDataCommandExecuted) { Icon = IconEnum.Debug, Description = "Toolbar.Debug", IsVisible = ServiceManager.IsDebugMode, IsShowText = true };
            MenuCommand = new ToggleCommand("Menu", OnMenuCommandExecuted) { Icon = IconEnum.TemplateList, Description = "Toolbar.Menu", IsShowText = true };
            CloseSolutionCommand = new ButtonCommand("CloseSolution", OnCloseSolutionExecuted);
            SaveAsCommand = new ButtonCommand("SaveAs", OnSaveAsCommandExecuted, null, OnCanSaveAsCommandExecuted);
            AppSmartCombineCommand = new ButtonCommand("AppSmartCombine", OnAppSmartCombineCommandExecuted, null, OnCanAppSmartCombineCommandExecuted)
            { Description = "MainMenu.AppSmartCombine" };
            SearchCommand = new ButtonCommand("Search", OnSearchCommandExecuted) { Icon = IconEnum.Search, Description = "Toolbar.Search", IsShowText = true };
            OpenAdjustImageCommand = new ButtonCommand("AdjustImage", OnOpenAdjustImageCommandExecuted) { Icon = IconEnum.AdjustImage, Description = "Toolbar.AdjustImage", IsShowText = true };
            var licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            // The license is read once here. A feature value of 0 hides the adjust image button,
            // and any other value leaves it visible.
            if (licenseService.GetFeatureData(FeatureCodeType.ADJUST_IMAGE) == 0)
            {
                OpenAdjustImageCommand.IsVisible = false;
            }
            OpenCTAnalysisCommand = new ButtonCommand("CTAnalysis", OnOpenCTAnalysisCommandExecuted) { Icon = IconEnum.CTAnalysis, Description = "Toolbar.CTAnalysis" , IsShowText=true};
            OpenImageManager = new ButtonCommand("OpenImageManager", OnOpenImageManagerCommandExecuted) { Icon = IconEnum.Image, Description = "Toolbar.OpenImageManager" , IsShowText=true};
            OpenResponseManagerCommand = new ButtonCommand("ResponseManager", OnOpenResponseManagerCommandExecuted) { Icon = IconEnum.Response, Description = "Toolbar.ResponseManager" , IsShowText=true};

            // Visible only when the FactoryDebug/CTAnalysisEnable setting reads exactly 1, with 0
            // passed as the default. So a missing entry, 0, 2 or any other number hides it.
            OpenCTAnalysisCommand.IsVisible = ResourceManager.GetValue<int>("FactoryDebug", "CTAnalysisEnable", 0) == 1;

            MainMenuVm = new MainPageMenuViewModel(this);
            // Subscribed last, so UndoRedoManager_StateChanged only ever runs after UndoCommand
            // and RedoCommand exist.
            _flowPage.UndoRedoManager.StateChanged += UndoRedoManager_StateChanged;
        }

        /// <summary>
        /// Three outcomes. If the MPA setting already has data templates, the adjust image window
        /// opens. If it has none and the account may create image templates, a Yes/No box offers to
        /// open the template creation window instead. Otherwise a no-permission message is shown.
        /// For example, with zero templates and no CreateImageTemplate authority, only the OK
        /// message appears.
        /// </summary>
        private void OnOpenAdjustImageCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            var mtpImage = ServiceManager.Instance.GetService<IMPAService>();
            if (mtpImage.Setting.DataTemplates.Count > 0)
            {
                popupService.ShowWindow(WindowType.ADJUST_IMAGE);
            }
            else
            {
                var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                if (_accountService.GetSystemAuthorityEnable(SystemAuthorities.CreateImageTemplate))
                {
                    var result = messageBoxService.ShowMessageBox(TranslateHelper.Translate("Toolbar.AdjustImage"), TranslateHelper.Translate("MPA.IfCreateTemplate"), MessageBoxButtonEnum.YesNo, true);
                    if (result == MessageBoxResultExtend.Yes)
                    {
                        popupService.ShowWindow(WindowType.CREATE_IMAGE_TEMPLATE);
                    }
                }
                else
                {
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("Toolbar.AdjustImage"), TranslateHelper.Translate("MPA.NoPermission"), MessageBoxButtonEnum.OK, true);
                }
            }
        }

        private void OnOpenImageManagerCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.IMAGE_MANAGER);
        }

        private void OnOpenResponseManagerCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.RESPONSE_MODEL_MANAGER);
        }

        /// <summary>
        /// Runs on the main dispatcher, because the event may arrive from another thread. Undo and
        /// Redo are hidden while the designer's current page is a group flow page. They are shown
        /// for any other page, including null, since the is-check is false for null.
        /// </summary>
        private void DiagramDesignerService_OnCurrentFlowPageChanged(object sender, ValueChangedEventArgs<IFlowPage> e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
             {
                 UndoCommand.IsVisible = !(_diagramDesignerService.CurrentFlowPage is IGroupFlowPage);
                 RedoCommand.IsVisible = !(_diagramDesignerService.CurrentFlowPage is IGroupFlowPage);
             }));
        }
        /// <summary>
        /// Re-reads every authority on the main dispatcher when the account changes. The account
        /// passed in the event is not used; authorities come from _accountService. StartRun and
        /// StopRun IsEnabled are also written by OnStatusChanged, which also checks the status, so
        /// whichever of the two runs last decides.
        /// </summary>
        private void AccountService_AccountChanged(object sender, IVPAccount e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
             {
                 MenuCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.EnableDisableMenu);
                 SearchCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Search);
                 NewSolutionCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.NewSolution);
                 OpenSolutionCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.OpenSolution);
                 SaveSolutionCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.SaveSolution);
                 StartRunCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Run);
                 StopRunCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Run);
                 OpenVariableCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Variable);
                 OpenRecipeCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Recipe);
                 OpenHMICommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.OpenHMI);
                 OpenDeviceCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Device);
                 OpenLogCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.Log);
                 OpenAccountSettingCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.EnableDisableUMLM);
                 OpenDBManagerCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.OpenDatabaseManager);
                 UndoCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.EditFlow);
                 RedoCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.EditFlow);
                 OpenImageManager.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.ImageManager);
                 OpenResponseManagerCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.ResponseManager);
                 OpenAdjustImageCommand.IsEnabled = _accountService.GetSystemAuthorityEnable(SystemAuthorities.AdjustImage);
             }));
        }

        /// <summary>
        /// Asks for the template's name and description in a dialog bound to a fresh ProjectInfo,
        /// and continues only on OK. The save helper then decides the result.
        /// </summary>
        private void OnSaveAsTemplateExecuted(object obj)
        {
            ProjectInfo info = new ProjectInfo();

            var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (messageService.ShowMessageBoxEx(TranslateHelper.Translate("Template.Creator.Title"), info, "MainPage.ToolBar.SaveAsTemplate.DataTemplate", MessageBoxButtonEnum.OKCancel, null) == MessageBoxResultExtend.OK)
            {
                var result = ZalnovioSaveHelper.SaveAsCustomTemplateDialog(info.Description, info.Name);
                // No means a template with that description and name already exists, and both are
                // shown in the message. Yes registers the template with the solution manager and
                // confirms. Any other result, such as Cancel, ends silently.
                if (result == SaveResultEnum.No)
                {
                    messageService.ShowMessageBox(TranslateHelper.Translate("Template.Creator.Title"), TranslateHelper.Translate("Template.Creator.Exists") + " : " + info.Description + "," + info.Name, MessageBoxButtonEnum.OK, true);
                }
                else if (result == SaveResultEnum.Yes)
                {
                    var solutionService = ServiceManager.Instance.GetService<ISolutionManagerService>();
                    solutionService.AddTemplate(info);
                    messageService.ShowMessageBox(TranslateHelper.Translate("Template.Creator.Title"), TranslateHelper.Translate("Template.Creator.Content"), MessageBoxButtonEnum.OK, true);
                }
            }
        }
        /// <summary>
        /// Like the other can-execute checks below that return !IsZalnovioStarted(), it allows the
        /// action only while the status is exactly Stop.
        /// </summary>
        private bool OnCanSaveAsTemplateCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnAppSmartCombineCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.APPSMARTCOMBINE);
        }
        private bool OnCanAppSmartCombineCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnSearchCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.SEARCH);
        }

        private void OnOpenCTAnalysisCommandExecuted(object obj)
        {
            var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            popupService.ShowWindow(WindowType.CTANALYSIS);
        }

        private void OnSaveAsCommandExecuted(object obj)
        {
            // Lets the user pick a target folder through the save helper; the can-execute check
            // keeps this unavailable while a run is in progress.
            ZalnovioSaveHelper.SaveWithSelectFolderDialog();
        }
        private bool OnCanSaveAsCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnCloseSolutionExecuted(object obj)
        {
            // An empty ZalnovioFolder means no solution is loaded, so there is nothing to save and
            // closing goes ahead without asking.
            if (!string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder))
            {
                // Cancel in the save question aborts the close, and the loaded solution stays
                // untouched. Yes or No both fall through to closing.
                if (ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }
            }

            // The performance markers bracket both the close and the SolutionClosed notification.
            // A cancelled save returns before Start is submitted, so no Start is left without its
            // End.
            var perService = ServiceManager.Instance.GetService<IPerformanceService>();
            perService.Submit("CloseSolution", StartEndType.Start);
            _solutionManagerService.Close(true, false);
            OnSolutionClosed();
            perService.Submit("CloseSolution", StartEndType.End);
        }

        /// <summary>
        /// Protected virtual so a subclass can extend the notification. The null-conditional call
        /// makes it harmless when nothing is subscribed.
        /// </summary>
        protected virtual void OnSolutionClosed()
        {
            this.SolutionClosed?.Invoke(this, EventArgs.Empty);
        }

        private bool OnCanOpenSolutionCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnOpenSolutionCommandExecuted(object obj)
        {
            // The filter offers both extensions in one entry, and the dialog starts on the user's
            // desktop.
            var openZalnovioFileFilter = "Zalnovio files (*.zalnovio,*.vpsx)|*.zalnovio;*.vpsx";
            var initDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string filePath;
            // Nothing happens if the file dialog is dismissed without a choice.
            if (DialogUtilities.OpenFile(openZalnovioFileFilter, initDir, out filePath))
            {
                if (!string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder))
                {
                    // Plain string equality: a path that differs only in letter case or separator
                    // style counts as a different file and goes on to the save question.
                    if (_zalnovioService.ZalnovioFilePath == filePath)
                    {
                        ISimpleMessage messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                        messageService.ShowMessageBox("Tips", "NotSupportOpenZalnovioRepeatly", MessageBoxButtonEnum.OK);
                        return;
                    }

                    if (ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                    {
                        return;
                    }
                }
                // A false result from Open raises SolutionClosed, the same notification the close
                // command sends. A solution closed by the save question above has already been
                // left behind at that point.
                if (!_solutionManagerService.Open(filePath))
                {
                    OnSolutionClosed();
                }
            }
        }

        /// <summary>
        /// Example by status. Stop shows Start, enabled if the account has Run, and hides Stop.
        /// Stopped shows Start but disables it. Running shows Stop, enabled with Run. Pause shows
        /// Stop disabled and hides Start. Any other status hides both. Unlike the account and page
        /// handlers, this one does not go through MainDispatcher.
        /// </summary>
        private void OnStatusChanged(object sender, EventArgs e)
        {
            StartRunCommand.IsVisible = _zalnovioService.Status == RunningStatus.Stop || _zalnovioService.Status == RunningStatus.Stopped;
            StartRunCommand.IsEnabled = _zalnovioService.Status == RunningStatus.Stop && _accountService.GetSystemAuthorityEnable(SystemAuthorities.Run);
            StopRunCommand.IsVisible = _zalnovioService.Status == RunningStatus.Running || _zalnovioService.Status == RunningStatus.Pause;
            StopRunCommand.IsEnabled = _zalnovioService.Status == RunningStatus.Running && _accountService.GetSystemAuthorityEnable(SystemAuthorities.Run);

            // These commands depend on IsZalnovioStarted in their can-execute checks, so WPF must be
            // told to re-query them whenever the running status changes or the buttons keep their
            // old enabled state.
            OpenHMICommand.RaiseCanExecuteChanged();
            NewSolutionCommand.RaiseCanExecuteChanged();
            OpenSolutionCommand.RaiseCanExecuteChanged();
            SaveSolutionCommand.RaiseCanExecuteChanged();
            SaveAsCommand.RaiseCanExecuteChanged();
            AppSmartCombineCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            OpenImageManager.RaiseCanExecuteChanged();
            OpenResponseManagerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-queries only Undo and Redo; their callbacks read CanUndo and CanRedo from the same
        /// manager.
        /// </summary>
        private void UndoRedoManager_StateChanged(object sender, EventArgs e)
        {
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// False when there is no current account. Otherwise true only when all three hold: the
        /// status is exactly Stop, the manager can redo, and the role's authorities contain
        /// EditFlow. For example, while Running it returns false even with redo history and
        /// EditFlow.
        /// </summary>
        private bool OnCanRedoCommandExecuted(object arg)
        {
            var account = ServiceManager.Instance.GetService<IAccountAuthorityService>().CurrentAccount;
            if (account is null)
                return false;
            return !(IsZalnovioStarted() || !_flowPage.UndoRedoManager.CanRedo || !(account.AccountRole.RoleAuthorities.Contains(SystemAuthorities.EditFlow)));
        }
        private void OnRedoCommandExecuted(object obj)
        {
            _flowPage.UndoRedoManager.Redo();
        }
        /// <summary>
        /// Same rule as the redo check, with CanUndo in place of CanRedo.
        /// </summary>
        private bool OnCanUndoCommandExecuted(object arg)
        {
            var account = ServiceManager.Instance.GetService<IAccountAuthorityService>().CurrentAccount;
            if (account is null)
                return false;
            return !(IsZalnovioStarted() || !_flowPage.UndoRedoManager.CanUndo || !(account.AccountRole.RoleAuthorities.Contains(SystemAuthorities.EditFlow)));
        }
        private void OnUndoCommandExecuted(object obj)
        {
            _flowPage.UndoRedoManager.Undo();
        }

        /// <summary>
        /// Only Stop counts as not started. Stopped, Running and Pause all count as started, so
        /// after the status moves to Stopped, new, open, save and undo/redo stay refused until it
        /// reaches Stop.
        /// </summary>
        private bool IsZalnovioStarted()
        {
            return !(_zalnovioService.Status == RunningStatus.Stop);
        }


        private bool OnCanNewSolutionCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnNewSolutionCommandExecuted(object obj)
        {
            // Read before the dialog, so the comparison after it can tell whether a different,
            // non-empty folder got loaded. Going from empty to a path or from one path to another
            // switches pages. An unchanged or empty folder leaves the page as it is.
            var folder = _zalnovioService.ZalnovioFolder;
            _windowPopupService.ShowDialogWindow(WindowType.CREATE_SOLUTION, null);
            // A solution created there replaces this one (its save question cleared the main
            // page); it is shown on the main page.
            if (_zalnovioService.ZalnovioFolder != folder && !string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder))
            {
                ServiceManager.Instance.GetService<Infrastructure.IMainPageService>().SwitchToMianPage();
            }
        }

        private bool OnCanSaveSolutionCommandExecuted(object obj)
        {
            return !IsZalnovioStarted();
        }

        private void OnSaveSolutionCommandExecuted(object obj)
        {
            ZalnovioSaveHelper.Save();
        }

        /// <summary>
        /// Anything but Running passes the guard, so Pause, Stopped and Stop all proceed to the
        /// license check and Start.
        /// </summary>
        private void OnStartRunCommandExecuted(object obj)
        {
            if (_zalnovioService.Status != RunningStatus.Running)
            {
                var licenseService = ServiceManager.Instance.GetService<ILicenseService>();
                // A zero ONLINE feature value stops the run before any save question. The warning
                // is logged only when warning logging is enabled, but the message box is always
                // shown.
                if (licenseService.GetFeatureData(FeatureCodeType.ONLINE) == 0)
                {
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.VP_STUDIO, string.Empty, TranslateHelper.Translate("FreeLicense"));
                    }
                    var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    messageService.ShowMessageBox(TranslateHelper.Translate("Warning"), TranslateHelper.Translate("FreeLicense"), MessageBoxButtonEnum.OK, true);
                    return;
                }

                // If the save question says to save, the solution is saved before Start. Otherwise
                // the run starts with the unsaved state.
                if (ZalnovioSaveHelper.DoQuestionSaveBeforRun())
                {
                    ZalnovioSaveHelper.Save();
                }

                _zalnovioService.Start();
            }
        }

        private void OnStopRunCommandExecuted(object obj)
        {
            // Calls Stop without checking the status; OnStatusChanged enables this button only
            // while the status is Running.
            _zalnovioService.Stop();
        }

        private void OnOpenVariableCommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.VARIABLE);
        }

        private void OnOpenRecipeCommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.RECIPE);
        }

        private bool OnCanOpenHMICommandExecuted(object arg)
        {
            return !IsZalnovioStarted();
        }

        /// <summary>
        /// Always true, so only IsEnabled from the account's OpenDatabaseManager authority governs
        /// this button.
        /// </summary>
        private bool OnCanOpenDBManagerCommandExecuted(object arg)
        {

            return true;
        }

        private void OnOpenHMICommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.HMI);
        }

        private void OnOpenDeviceCommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.DEVICE);
        }

        private void OnOpenDBManagerCommandExecuted(object obj)
        {
            // Unlike the other popups here, the database manager is opened with ShowDialogWindow
            // rather than ShowWindow.
            _windowPopupService.ShowDialogWindow(WindowType.DBMANAGER, null);
        }

        private void OnOpenLogCommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.LogManager);
        }

        private void OpenAccountSettingExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.USER_MANAGER);
        }

        private void OnOpenReferencedDataCommandExecuted(object obj)
        {
            _windowPopupService.ShowWindow(WindowType.REFENCEDCALLSTACK);
        }
        private void OnMenuCommandExecuted(object obj)
        {
        }
    }
}
