/*
 * Lets an HMI log-view tool pick one log from the logger service and set how that log's table is
 * shown. InitializeSettingItems builds the choice list, with the operation log first and then the
 * user logs. It restores the saved choice from the tool's HMILogViewSetting and subscribes to
 * logger events that keep the list and the selection in step as logs are added, removed or
 * renamed. Choosing a log calls CreateLogSettingVM, which rebuilds LogTableVM and a group of
 * visibility checkboxes whose values are stored in the setting. OnClean undoes the subscriptions
 * and uses the services and list that InitializeSettingItems set up.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.Result;

namespace DALMELIO.Presentation.ViewModels.HMI.Result
{
    public class HMILogViewViewModel : HMIToolThumbnailViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the logs in the same order as the UserLog choice entries, so a choice index is
        /// also an index into this list: index 0 is the operation log and user logs follow.
        /// </summary>
        private IList<IZalnovioLog> _logList;
        private IRealTimeInteropService _realTimeInteropService;
        private IWindowPopupService _windowPopupService;
        private ILoggerService _loggerService;
        /// <summary>
        /// Holds the tool's saved choices: the selected log and every visibility flag. The
        /// checkboxes read from it, so they show the saved state again after a rebuild.
        /// </summary>
        private HMILogViewSetting _setting;
        private LogTableViewModel _logTableVM;
        /// <summary>
        /// Starts true; OnPopupCommandExecuted sets it to false when the popup window is opened.
        /// </summary>
        private bool _popupValid = true;
        #endregion


        #region Constructors
        public HMILogViewViewModel(IHMITool tool) : base(tool)
        {
            // The command is created here, not in InitializeSettingItems, so it exists as soon as
            // the object is built.
            PopupCommand = new ButtonCommand("Popup", OnPopupCommandExecuted);
        }
        #endregion

        #region Properties

        public LogTableViewModel LogTableVM
        {
            get => _logTableVM;
            set
            {
                if(value != _logTableVM)
                {
                    _logTableVM = value;
                    RaisePropertyChanged(nameof(LogTableVM));
                }
            }
        }

        public CheckBoxHeaderViewModel OpenFolderVM
        {
            get => _openFolderVM;
            set
            {
                if(value != _openFolderVM)
                {
                    _openFolderVM = value;
                    RaisePropertyChanged(nameof(OpenFolderVM));
                }
            }
        }

        public CheckBoxHeaderViewModel ClearVM
        {
            get => _clearVM;
            set
            {
                if(value != _clearVM)
                {
                    _clearVM = value;
                    RaisePropertyChanged(nameof(ClearVM));
                }
            }
        }

        public bool PopupValid
        {
            get => _popupValid;
            set
            {
                if(value != _popupValid)
                {
                    _popupValid = value;
                    RaisePropertyChanged(nameof(PopupValid));
                }
            }
        }

        public ButtonCommand PopupCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the reverse of InitializeSettingItems: it detaches the three handlers so the logger
        /// service no longer calls into this object, then empties the list and cleans the child
        /// view models.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            UserLog.SelectItemChanged -= UserLog_SelectItemChanged;
            _loggerService.ZalnovioLogChanged -= _loggerService_ZalnovioLogChanged;
            _loggerService.RenameLogEvent -= _loggerService_RenameLogEvent;
            _logList.Clear();

            if(LogTableVM != null)
            {
                LogTableVM.Clean();
                LogTableVM = null;
            }

            // These fields stay null until CreateLogSettingVM has run once, hence the
            // null-conditional calls.
            _openFolderVM?.Clean();
            _clearVM?.Clean();

        }

        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();
                // Services are resolved here rather than in the constructor, so the log list and
                // the handlers below always use these instances.
                _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
                _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

                // The operation log is put at index 0 before the user logs are added; the choice
                // entries and the saved index depend on this order.
                _logList = new List<IZalnovioLog> { _loggerService.OperationLog };
                _logList.AddRange(_loggerService.UserLogs);

                _loggerService.ZalnovioLogChanged += _loggerService_ZalnovioLogChanged;
                _loggerService.RenameLogEvent += _loggerService_RenameLogEvent;

                // Fails with an exception further down if the input setting is not an
                // HMILogViewSetting; the catch below logs that and rethrows.
                _setting = HMITool.InputSetting as HMILogViewSetting;
                DislplayGroupVM = new GroupHeaderControlViewModel("HMI.Button.Show") { IsExpanded = true };

                // If the saved log is not in the list, IndexOf returns -1 and the log is treated
                // as not chosen.
                int selectdex = _setting.ZalnovioLog != null ? _logList.IndexOf(_setting.ZalnovioLog) : -1;
                if (selectdex >= 0)
                {
                    // Stores the list's own instance in the setting, so later comparisons by == in
                    // the change handler match the objects that the logger service raises.
                    _setting.ZalnovioLog = _logList[selectdex];
                    CreateLogSettingVM(_setting.ZalnovioLog);
                    DislplayGroupVM.IsVisible = true;
                }
                else
                {
                    DislplayGroupVM.IsVisible = false;
                }

                // The initial index passed here matches the restored choice, or -1 when nothing is
                // chosen.
                UserLog = new StringChoiceHeaderViewModel("Log.UserLog", selectdex, _logList.Select(p => p.DisplayName));
                UserLog.SelectItemChanged += UserLog_SelectItemChanged;
                Items.Add(UserLog);

                // Reads and writes the logger service's LogConfig directly, not this tool's
                // setting, and accepts only 1 to 999999.
                var displayCount = new IntTextBoxHeaderViewModel("Log.DisplayCount",
                    obj => _loggerService.LogConfig.DisplayCount = obj,
                    () => _loggerService.LogConfig.DisplayCount)
                { MaxValue = 999999, MinValue = 1, InputControl = NumbericInputControlEnum.NumbericInput };

                Items.Add(displayCount);

                Items.Add(DislplayGroupVM);
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteError(VPModule.Presentation, "HMILogView", "0x00820007", ex.ToString());
                // Rethrows after logging, so a failure stops setting up the tool instead of
                // leaving it half built.
                throw;
            }
        }

        /// <summary>
        /// Names are read back from the logs' DisplayName, so the handler does not use its
        /// arguments. The index is saved before the refresh and put back after it, so the chosen
        /// log stays selected.
        /// </summary>
        private void _loggerService_RenameLogEvent(IZalnovioLog log, string newName, string oldName)
        {
            var index = UserLog.SelectedIndex;
            UserLog.UpdateItems(_logList.Select(p => p.DisplayName));
            UserLog.SelectedIndex = index;
        }

        private void _loggerService_ZalnovioLogChanged(object sender, Core.Collections.CollectionChangedArgs<IUserLog> e)
        {
            try
            {
                // Added logs go to the end of the list, so the existing indices do not move. When
                // no log is chosen, IndexOf(null) gives -1 and the selection stays empty.
                if(e.AddedItems.Any())
                {
                    _logList.AddRange(e.AddedItems);
                    UserLog.UpdateItems(_logList.Select(p => p.DisplayName));
                    UserLog.SelectedIndex = _logList.IndexOf(_setting.ZalnovioLog);
                }

                if(e.RemovedItems.Any())
                {
                    // Removing shifts later indices. Example: with [Operation, A, B, C] and B
                    // chosen at index 2, removing A gives [Operation, B, C], and the index is
                    // worked out again as 1 below.
                    _logList.RemoveRange(e.RemovedItems);
                    UserLog.UpdateItems(_logList.Select(p => p.DisplayName));

                    foreach(var log in e.RemovedItems)
                    {
                        // If the chosen log itself was removed, the setting forgets it and the
                        // selection is cleared; the loop stops at the first match.
                        if(log == _setting.ZalnovioLog)
                        {
                            _setting.ZalnovioLog = null;
                            UserLog.SelectedIndex = -1;
                            break;
                        }
                    }

                    if(_setting.ZalnovioLog != null)
                    {
                        UserLog.SelectedIndex = _logList.IndexOf(_setting.ZalnovioLog);
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and not rethrown, so a failure here does not reach the logger
                // service that raised the event.
                RunningLog.WriteError(VPModule.Presentation, "HMILogView", "0x00820008", ex.ToString());
            }
           
        }

        private void UserLog_SelectItemChanged(object sender, System.EventArgs e)
        {
            // A negative index, meaning nothing is selected, is ignored, so the current table is
            // kept.
            if(UserLog.SelectedIndex >= 0)
            {
                _setting.ZalnovioLog = _logList[UserLog.SelectedIndex];
                CreateLogSettingVM(_setting.ZalnovioLog);
            }
        }

        #region Command actions
        private void OnPopupCommandExecuted(object obj)
        {
            // Disables the popup command, then gives this view model to the interop service before
            // opening the window that shows it.
            PopupValid = false;
            _realTimeInteropService.HMILogViewViewModel = this;
            _windowPopupService.ShowWindow(Models.Base.Specific.Enums.WindowType.RunHMILogViewWindow);
        }

        #endregion


        /// <summary>
        /// 用户LOG选项
        /// </summary>
        private StringChoiceHeaderViewModel UserLog { get; set; }

        private GroupHeaderControlViewModel DislplayGroupVM { get; set; }
        private  CheckBoxHeaderViewModel _openFolderVM;
        private  CheckBoxHeaderViewModel _clearVM;

        /// <summary>
        /// 创建日志展示控制模型
        /// </summary>
        /// <param name="zalnovioLog"></param>
        private void CreateLogSettingVM(IZalnovioLog zalnovioLog)
        {
            // Old checkboxes are cleaned before the group is emptied, so their bindings are
            // released. A null log returns with the group left empty.
            DislplayGroupVM.Items.Foreach(p => p.Clean());
            DislplayGroupVM.Items.Clear();

            if (zalnovioLog == null)
                return;


            if (LogTableVM != null)
            {
                LogTableVM.Clean();
                LogTableVM = null;
            }
            var viewmodel = new LogTableViewModel(zalnovioLog);

            // The operation log is checked first, so its headers win. A log of neither type keeps
            // the table's default headers.
            if (zalnovioLog is IOperationLog)
            {
                viewmodel.Title1Header = "Log.UserName".Translate();
                viewmodel.Title2Header = "Log.Event".Translate();

            }
            else if (zalnovioLog is IUserLog)
            {
                viewmodel.Title1Header = "Log.Title1".Translate();
                viewmodel.Title2Header = "Log.Title2".Translate();

            }

            viewmodel.ExportCommand.IsVisible = _setting.OpenFolderIsVisible;
            viewmodel.ClearCommand.IsVisible = _setting.ClearIsVisible;
            viewmodel.FilterVisible = _setting.SearchIsVisible;
            viewmodel.Title1Visible = _setting.Title1IsVisible;
            viewmodel.Title2Visible = _setting.Title2IsVisible;
            viewmodel.GridLinesVisible = _setting.GridLineIsVisible;
            viewmodel.TimeStampVisible = _setting.TimeStampIsVisible;
            viewmodel.LogLevelVisible = _setting.LogLevelIsVisible;

            OpenFolderVM = new
            CheckBoxHeaderViewModel("HMI.LogView.OpenFolder", v =>
                {
                        viewmodel.ExportCommand.IsVisible = v;
                        _setting.OpenFolderIsVisible = v;
                },
               () => _setting.OpenFolderIsVisible);
            DislplayGroupVM.Add(OpenFolderVM);

            ClearVM = new
            CheckBoxHeaderViewModel("Clear", v =>
            {
                _setting.ClearIsVisible = v;
                viewmodel.ClearCommand.IsVisible = v;

            },
               () => _setting.ClearIsVisible);
            DislplayGroupVM.Add(ClearVM);

            DislplayGroupVM.Add(new CheckBoxHeaderViewModel("Search", v =>
            {
                _setting.SearchIsVisible = v;
                viewmodel.FilterVisible = v;
            },
             () => _setting.SearchIsVisible));

            // Uses the translated header set above as the checkbox label, so the headers must be
            // set before these checkboxes are created.
            DislplayGroupVM.Add(new CheckBoxHeaderViewModel(viewmodel.Title1Header, v =>
            {
                _setting.Title1IsVisible = v;
                viewmodel.Title1Visible = v;

            },
               () => _setting.Title1IsVisible));

            DislplayGroupVM.Add(new CheckBoxHeaderViewModel(viewmodel.Title2Header, v =>
            {
                _setting.Title2IsVisible = v;
                viewmodel.Title2Visible = v;
            },
               () => _setting.Title2IsVisible));

            DislplayGroupVM.Add(new CheckBoxHeaderViewModel("HMI.LogView.GridLine", v => 
            {
                _setting.GridLineIsVisible = v;
                viewmodel.GridLinesVisible = v;
            },  
            () => _setting.GridLineIsVisible));

            DislplayGroupVM.Add(new CheckBoxHeaderViewModel("Log.TimeStamp", v =>
            {
                _setting.TimeStampIsVisible = v;
                viewmodel.TimeStampVisible = v;
            },
               () => _setting.TimeStampIsVisible));

            // This checkbox drives the log-level column, through LogLevelIsVisible.
            DislplayGroupVM.Add(new CheckBoxHeaderViewModel("Log.Image", v =>
            {
                _setting.LogLevelIsVisible = v;
                viewmodel.LogLevelVisible = v;
            },
              () => _setting.LogLevelIsVisible));

            DislplayGroupVM.IsVisible = true;
            // Assigned last, so a view bound to LogTableVM receives the table only once it is
            // fully set up.
            LogTableVM = viewmodel;
        }

        #endregion
    }
}
