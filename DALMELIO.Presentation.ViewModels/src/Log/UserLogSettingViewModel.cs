/*
 * Lists the user logs held by the ILoggerService, lets the user add, remove and rename them, and
 * exposes the table of the selected log. After construction the list follows the service in one
 * direction only. Commands ask the service to create or remove a log, and only the
 * ZalnovioLogChanged handler adds or removes the wrapping view models and moves the selection to
 * the last entry. Renaming goes through an edit buffer on each item, filled by the Rename command
 * and committed when the edit field loses focus. ZalnovioLogViewModelBase wraps one log and owns
 * its table view model.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Windows.Infrastructure.Behaviors;
using DALMELIO.Presentation.ViewModels.Log;
using System.Windows.Input;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.Log
{
    /// <summary>
    /// 用户日志管理 ViewModel
    /// </summary>
    public class UserLogSettingViewModel : CollectionViewModel<ZalnovioLogViewModelBase>
    {
        private const string LOGO_NAME = "UserLogSetting";
        private ILoggerService _loggerService;

        public UserLogSettingViewModel()
            : base(LOGO_NAME)
        {
            _loggerService = ServiceManager.Instance.GetService<ILoggerService>();

            // Loads the logs that already exist before subscribing, so later additions arrive only
            // through ZalnovioLogChanged.
            AddUserLog(_loggerService.UserLogs.ToList());
            if (Items.Count > 0)
            {
                SelectedItem = Items[0];
            }
         
            // The handler is subscribed after the initial load, and OnClean removes it, so the
            // service stops calling into this view model after clean-up.
            _loggerService.ZalnovioLogChanged += ZalnovioLogChanged;

            AddUserLogCommand = new ButtonCommand("Add", OnAddUserLogCommandExecuted)
            {
                Icon = IconEnum.Add,
                Description = "Add",
                IsShowText = true
            };

            // Each command receives the bound parameter. Rename and Remove expect the item view
            // model itself, while LostFocus expects CommandParameterArgs wrapping it.
            RemoveCommand = new Command("RemoveLog", p => OnRemoveCommandExecuted(p), null);
            RenameCommand = new Command("Rename", p => OnRenameCommandExecuted(p), null);
            KeyDownCommand = new Command("KeyDown", p => OnRenameKeyDownCommandExecuted(p), null);
            LostFocusCommand = new Command("LostFocusCommand", p => OnLostFocusCommandCommandExecuted(p), null);
        }

        private LogTableViewModel _logTableVM;
        public LogTableViewModel LogTableVM
        {
            get { return _logTableVM; }
            set
            {
                if (_logTableVM != value)
                {
                    _logTableVM = value;
                    this.RaisePropertyChanged("LogTableVM");
                }
            }
        }

        public ICommand AddUserLogCommand { get; }
        public ICommand RemoveCommand { get; }

        public ICommand RenameCommand { get; }
        public ICommand KeyDownCommand { get; }
        public ICommand LostFocusCommand { get; }

        protected override void OnClean()
        {
            // Unsubscribing before the base clean-up stops the service from raising changes into a
            // cleaned list.
            _loggerService.ZalnovioLogChanged -= ZalnovioLogChanged;

            base.OnClean();
        }

        protected override void OnSelectedItemChanged()
        {
            // LogTableVM follows the selection and becomes null when nothing is selected.
            LogTableVM = SelectedItem?.TableViewModel;

            base.OnSelectedItemChanged();
        }

        private void OnAddUserLogCommandExecuted(object obj)
        {
            // The new log reaches the list only through the ZalnovioLogChanged event, which also
            // selects it.
            _loggerService.CreateUserLog(null);
        }

        private void OnRemoveCommandExecuted(object obj)
        {
            var vm = obj as ZalnovioLogViewModelBase;
            if (vm != null)
            {
                // The item is taken out of Items later, when the service raises ZalnovioLogChanged.
                _loggerService.RemoveUserLog(vm.ZalnovioLog as IUserLog);
            }
        }

        private void OnRenameCommandExecuted(object obj)
        {
            var vm = obj as ZalnovioLogViewModelBase;
            if (vm != null)
            {
                // The edit buffer starts from the current name, so committing without typing keeps
                // the same name.
                vm.RenameDisplayName = vm.DisplayName;
                vm.CanRename = true;
            }
        }

        private void OnLostFocusCommandCommandExecuted(object obj)
        {
            // Any parameter that is not CommandParameterArgs carrying an item view model is
            // ignored, and editing stays on.
            CommandParameterArgs args = obj as CommandParameterArgs;
            if(args!=null)
            {
                ZalnovioLogViewModelBase zalnovioViewModel = args.Parameter as ZalnovioLogViewModelBase;
                if(zalnovioViewModel!=null)
                {
                 
                    // The edit is committed on focus loss, and editing is then turned off for that
                    // item.
                    RenameLog(zalnovioViewModel);
                    zalnovioViewModel.CanRename = false;
                }
               
            }
        }
        private void OnRenameKeyDownCommandExecuted(object obj)
        {
           
        }

        private void ZalnovioLogChanged(object sender, CollectionChangedArgs<IUserLog> e)
        {
            if (e.AddedItems.Any())
            {
                // After additions and after removals alike, the selection moves to the last list
                // entry; with an empty list it becomes null.
                AddUserLog(e.AddedItems);
                SelectedItem = Items.LastOrDefault();
            }

            if (e.RemovedItems.Any())
            {
                RemoveUserLog(e.RemovedItems);
                SelectedItem = Items.LastOrDefault();
            }
        }

        private void AddUserLog(IList<IUserLog> userLogs)
        {
            foreach (var userLog in userLogs)
            {
                ZalnovioLogViewModelBase vm = new ZalnovioLogViewModelBase(userLog);
                Add(vm);
            }
        }

        private void RemoveUserLog(IList<IUserLog> userLogs)
        {
            foreach (var userLog in userLogs)
            {
                // Items are matched to removed logs by ID, and each removed view model is cleaned,
                // which also cleans its log table.
                var vm = Items.FirstOrDefault(p => p.ID == userLog.ID);
                Remove(vm);
                vm.Clean();
            }
        }

        private void RenameLog(ZalnovioLogViewModelBase vm)
        {
            // The old name is captured before DisplayName writes the new one through to the log,
            // so the service receives both. For example, renaming Log1 to Glue passes Glue as the
            // new name and Log1 as the previous one.
            string prevName = vm.DisplayName;
            vm.DisplayName = vm.RenameDisplayName;
            _loggerService.RenameLog(vm.ZalnovioLog, vm.RenameDisplayName, prevName);
        }
    }
    public class ZalnovioLogViewModelBase : ViewModel
    {
        private IZalnovioLog _zalnovioLog;
        private string _renameDisplayName;
        private bool _canRename;

        /// <summary>
        /// The table view model is created once per log with translated column headers and is
        /// cleaned together with this wrapper.
        /// </summary>
        public ZalnovioLogViewModelBase(IZalnovioLog zalnovioLog)
        {
            _zalnovioLog = zalnovioLog;
            TableViewModel = new LogTableViewModel(zalnovioLog)
            {
                Title1Header = TranslateHelper.Translate("Log.Title1"),
                Title2Header = TranslateHelper.Translate("Log.Title2")
            };
        }

        public IZalnovioLog ZalnovioLog
        {
            get { return _zalnovioLog; }
        }

        /// <summary>
        /// ID is the key that RemoveUserLog uses to find the wrapper of a removed log.
        /// </summary>
        public string ID { get { return _zalnovioLog.ID; } }

        public LogTableViewModel TableViewModel { get; }

        /// <summary>
        /// Reads and writes go straight to the wrapped log, so this class keeps no separate copy of
        /// the name.
        /// </summary>
        public string DisplayName
        {
            get { return _zalnovioLog.DisplayName; }
            set
            {
                if (value != _zalnovioLog.DisplayName)
                {
                    _zalnovioLog.DisplayName = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        /// <summary>
        /// This holds the name being edited; DisplayName changes only when RenameLog commits it.
        /// </summary>
        public string RenameDisplayName
        {
            get { return _renameDisplayName; }
            set
            {
                if (value != _renameDisplayName)
                {
                    _renameDisplayName = value;
                    this.RaisePropertyChanged("RenameDisplayName");
                }
            }
        }
        public bool CanRename
        {
            get { return _canRename; }
            set
            {
                if (value != _canRename)
                {
                    _canRename = value;
                    this.RaisePropertyChanged("CanRename");
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            TableViewModel.Clean();
        }
    }

}
