/*
 * Builds the setting editor for a logging atom: a user-log choice, a log-level choice and three
 * reference editors for the two titles and the content. Selections are written straight back into
 * the shared setting object. The logger service's collection-change and rename events keep the
 * user-log choice in step with the service's current logs. The user-log choice list is built in
 * the same order as the service's UserLogs, so a choice index is also an index into that list.
 * OnClean detaches every handler attached during initialization and uses the fields set there, so
 * it relies on InitializeSettingItems having run first.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingLogViewModel : AtomSettingViewModelBase
    {
        #region Fields

        private AtomLogSetting _setting;
        private ILoggerService _loggerService;

        #endregion

        public AtomSettingLogViewModel(IAtom atom) : base(atom)
        {
        }

        #region Properties

        private ElementChoiceHeaderViewModel UserLog { get; set; }
        public ElementChoiceHeaderViewModel LogLevelVM { get; set; }

        private RefItemControlViewModel RefTitle1 { get; set; }
        private RefItemControlViewModel RefTitle2 { get; set; }
        private RefItemControlViewModel RefContent { get; set; }

        #endregion

        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomLogSetting;
            _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            _loggerService.ZalnovioLogChanged += _loggerService_ZalnovioLogChanged;
            // Both service subscriptions outlive this view model unless OnClean removes them.
            _loggerService.RenameLogEvent += LoggerService_RenameLogEvent;
            #region USER LOG

            // -1 means no selection, both when the setting has no user log and when IndexOf cannot
            // find it among the service's logs.
            var selectedIndex = -1;
            if (_setting.UserLog != null)
            {
                selectedIndex = _loggerService.UserLogs.IndexOf(_setting.UserLog);
            }

            UserLog = new ElementChoiceHeaderViewModel("Log.UserLog",
                selectedIndex,
                GetLogItems());
            UserLog.SelectItemChanged += UserLog_SelectItemChanged;
            this.Items.Add(UserLog);
            #endregion

            #region LOG LEVEL

            // Falls back to the first level when the saved level is not in the list, for example
            // list {"Info","Warn"} with saved "Debug" selects index 0.
            var selectedLogLevelIndex = 0;
            if (_setting.LogLevelList.Contains(_setting.SelectedLogLevel))
            {
                selectedLogLevelIndex = _setting.LogLevelList.IndexOf(_setting.SelectedLogLevel);
            }
            LogLevelVM = new ElementChoiceHeaderViewModel("Log.LogLevel",
                selectedLogLevelIndex,
                GetLogLevelItems());
            LogLevelVM.SelectItemChanged += LogLevelVM_SelectItemChanged;
            this.Items.Add(LogLevelVM);
            #endregion

            #region REF - TITLE 1
            // Each reference editor is bound to its own reference on the setting, and directory
            // browsing is turned off.
            RefTitle1 = new AtomRefItemControlViewModel(this.Atom, this._setting, _setting.RefTitle1)
            {
                Description = "Log.Title1",
                DirectoryMode = DirectoryMode.None,
            };
            this.Items.Add(RefTitle1);
            #endregion

            #region REF - TITLE 2
            RefTitle2 = new AtomRefItemControlViewModel(this.Atom, this._setting, _setting.RefTitle2)
            {
                Description = "Log.Title2",
                DirectoryMode = DirectoryMode.None,
            };
            this.Items.Add(RefTitle2);
            #endregion

            #region REF - CONTENT
            RefContent = new AtomRefItemControlViewModel(this.Atom, this._setting, _setting.RefContent)
            {
                Description = "Log.Content",
                DirectoryMode = DirectoryMode.None,
                CompatibleTypes = _setting.CompatibleTypes
            };
            this.Items.Add(RefContent);
            #endregion
        }

        private void LogLevelVM_SelectItemChanged(object sender, EventArgs e)
        {
            // Item values are the level strings themselves, because GetLogLevelItems sets Value
            // and Description to the same entry.
            this._setting.SelectedLogLevel = LogLevelVM.SelectedItem.GetValue() as string;
        }

        private void LoggerService_RenameLogEvent(IZalnovioLog log, string newName, string oldName)
        {
            // Only the displayed name of the selected entry is updated, matched by log ID; other
            // entries keep their old names until the list is rebuilt.
            var selectedItem = this.UserLog.SelectedItem;
            var selectLogId = selectedItem?.GetValue() as string;
            if (selectLogId != null && log.ID == selectLogId)
            {
                selectedItem.Description = newName;
            }
        }

        private void UserLog_SelectItemChanged(object sender, EventArgs e)
        {
            if (UserLog.SelectedIndex >= 0)
            {
                // Valid because GetLogItems lists the logs in UserLogs order, so the choice index
                // maps directly to the log.
                _setting.UserLog = _loggerService.UserLogs[UserLog.SelectedIndex];
            }
            else
            {
                _setting.UserLog = null;
            }
        }

        private void _loggerService_ZalnovioLogChanged(object sender, Core.Collections.CollectionChangedArgs<IUserLog> e)
        {
            // Additions can shift positions, so the list is rebuilt and the saved log is looked up
            // again; a log inserted ahead of the selected one moves it, for example, from index 2
            // to 3.
            if (e.AddedItems.Any())
            {
                UserLog.UpdateItems(GetLogItems());
                UserLog.SelectedIndex = _loggerService.UserLogs.IndexOf(_setting.UserLog);
            }
            if(e.RemovedItems.Any())
            {
                UserLog.UpdateItems(GetLogItems());
                // If the configured log is among the removed ones, the setting and the selection
                // are both cleared; otherwise its new index is looked up below.
                foreach (var item in e.RemovedItems)
                {
                    if (item == _setting.UserLog)
                    {
                        _setting.UserLog = null;
                        UserLog.SelectedIndex = -1;
                        break;
                    }
                }
                if (_setting.UserLog != null)
                {
                    UserLog.SelectedIndex = _loggerService.UserLogs.IndexOf(_setting.UserLog);
                }
            }
        }


        /// <summary>
        /// One entry per user log, with the display name shown and the log ID as the value that the
        /// rename handler matches on.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ElementStringVM> GetLogItems()
        {
            var items = new System.Collections.ObjectModel.ObservableCollection<ElementStringVM>();
            foreach (var userLog in this._loggerService.UserLogs)
            {
                items.Add(new ElementStringVM()
                {
                    Description = userLog.DisplayName,
                    Value = userLog.ID
                });
            }
            return items;
        }

        private System.Collections.ObjectModel.ObservableCollection<ElementStringVM> GetLogLevelItems()
        {
            var items = new System.Collections.ObjectModel.ObservableCollection<ElementStringVM>();
            foreach (var logItem in this._setting.LogLevelList)
            {
                items.Add(new ElementStringVM()
                {
                    Description = logItem,
                    Value = logItem
                });
            }
            return items;
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detaching keeps the service from calling back into this instance after cleanup.
            _loggerService.ZalnovioLogChanged -= _loggerService_ZalnovioLogChanged;
            _loggerService.RenameLogEvent -= LoggerService_RenameLogEvent;
            this.UserLog.SelectItemChanged -= UserLog_SelectItemChanged;
            this.LogLevelVM.SelectItemChanged -= LogLevelVM_SelectItemChanged;
            foreach (var item in this.Items)
            {
                item.Clean();
            }
        }
    }

}
