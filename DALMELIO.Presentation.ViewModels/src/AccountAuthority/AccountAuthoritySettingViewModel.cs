/*
 * Backs a settings screen for accounts, roles and per-role system authorities. It keeps its own
 * observable lists, fills them from IAccountAuthorityService and moves between pages by setting
 * SelectedIndex. Commands built in the constructor call private handlers, and most of these end by
 * calling UpdateItemsource to rebuild the lists. The current account controls which accounts are
 * listed and which rows are enabled, and the name "admin" gets extra rights. The auto-logout and
 * authority-management flags are read and written straight through to the shared IZalnovioService
 * ExternConfig. The service's AccountChanged event is subscribed in the constructor, handled on
 * the main dispatcher and removed in OnClean.
 */
namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Windows.Threading;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.Enums;
    using DALMELIO.Infrastructure.Interfaces;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Log;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Log;
    using DALMELIO.Models.Base.ViewModels;
    using DALMELIO.Services.Zalnovio.AccountAuthority;

    /// <summary>
    /// The collections here belong to the view model; the service's own collections are only read
    /// when a refresh rebuilds them.
    /// </summary>
    public class AccountAuthoritySettingViewModel : ViewModel
    {
        /// <summary>
        /// Undoes what the constructor and the authority page set up. Each authority item is
        /// cleaned and detached from Item_PropertyChanged before the list is emptied, and
        /// AccountChanged is unsubscribed so the service stops calling into this instance.
        /// RoleLevels is emptied as well, and nothing in this class puts its 1 to 9 values back
        /// afterwards.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.VPAccounts.Clear();
            this.VPRoles.Clear();
            foreach (var tempItem in this.AuthorityItems)
            {
                tempItem.Clean();
                tempItem.PropertyChanged -= this.Item_PropertyChanged;
            }

            this.AuthorityItems.Clear();
            this.RoleNames.Clear();
            this.RoleLevels.Clear();
            this.accountService.AccountChanged -= this.AccountService_AccountChanged;
        }

        #region 各种属性

        /// <summary>
        /// Filled only by UpdataAccountItemsSource, with the accounts the current account may see;
        /// Save and ClearUserAccount loop over it.
        /// </summary>
        public ObservableCollection<VPAccount> VPAccounts { get; set; } = new ObservableCollection<VPAccount>();

        /// <summary>
        /// Holds wrappers that UpdataRoleItemsSource creates anew on every refresh, so wrappers
        /// from an earlier refresh are no longer in the list.
        /// </summary>
        public ObservableCollection<VPRoleViewModel> VPRoles { get; set; } = new ObservableCollection<VPRoleViewModel>();

        /// <summary>
        /// Form state for the create page: AddUserAccount initializes it and DoCreate validates it
        /// and converts it with ToVPAccount.
        /// </summary>
        public CreateableAccountViewModel CreateAccount { get; set; } = new CreateableAccountViewModel();

        /// <summary>
        /// Form state for the edit page, initialized from the selected or the current account.
        /// DoEdit reads its WarnningText, Name and ChangedProperties and converts it with
        /// ToVPAccount.
        /// </summary>
        public EditableAccountViewModel SelectedEditAccount { get; set; } = new EditableAccountViewModel();

        private VPAccount _selectedVPAccount;

        public VPAccount SelectedVPAccount
        {
            get
            {
                return this._selectedVPAccount;
            }

            set
            {
                this._selectedVPAccount = value;
                this.RaisePropertyChanged("SelectedVPAccount");
            }
        }

        private VPRoleViewModel _selectedVPRole;

        public VPRoleViewModel SelectedVPRole
        {
            get
            {
                return this._selectedVPRole;
            }

            set
            {
                this._selectedVPRole = value;
                this.RaisePropertyChanged("SelectedVPRole");
            }
        }

        /// <summary>
        /// Holds one entry per SystemAuthorities name for the selected role, rebuilt by
        /// UpdateRoleSystemAuthoriesSetting. Each entry has Item_PropertyChanged attached while it
        /// is in the list.
        /// </summary>
        public ObservableCollection<SystemAuthorityItemViewModel> AuthorityItems { get; set; } = new ObservableCollection<SystemAuthorityItemViewModel>();

        /// <summary>
        /// Cleared by UpdateRoleNames and then filled by the service; which names it holds depends
        /// on the RoleNamesGetState passed.
        /// </summary>
        public ObservableCollection<string> RoleNames { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// A fixed set of the levels 1 through 9; nothing here adds to it, and OnClean empties it.
        /// </summary>
        public ObservableCollection<int> RoleLevels { get; set; } = new ObservableCollection<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        #endregion

        #region 绑定属性

        /// <summary>
        /// Has no local backing field: every get and set looks up IZalnovioService and goes to its
        /// ExternConfig, so the value always reflects the shared configuration object.
        /// </summary>
        public bool AuthorityManagementEnable
        {
            get => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AuthorityManagementEnable;
            set
            {
                ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AuthorityManagementEnable = value;
                this.RaisePropertyChanged("AuthorityManagementEnable");
            }
        }

        public bool AutoLogoutEnable
        {
            get => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutEnable;
            set
            {
                ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutEnable = value;
                this.RaisePropertyChanged("AutoLogoutEnable");
            }
        }

        /// <summary>
        /// Passes through to ExternConfig like the flags above, but this setter and the one of
        /// AutoLogoutFactory raise no PropertyChanged, so other bindings are not told of a change.
        /// </summary>
        public int AutoLogoutInterval
        {
            get => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutInterval;
            set => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutInterval = value;
        }

        public string AutoLogoutFactory
        {
            get => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutFactory;
            set => ServiceManager.Instance.GetService<IZalnovioService>().ExternConfig.AutoLogoutFactory = value;
        }

        public List<string> AutoLogoutFactoryList { get; set; } = new List<string>() { "AutoLogoutFactory.Minute", "AutoLogoutFactory.Hour", "AutoLogoutFactory.Day" };

        /// <summary>
        /// Set once in the constructor, where it is dereferenced at once; most later methods still
        /// check it for null before using it.
        /// </summary>
        private IAccountAuthorityService accountService { get; set; }

        /// <summary>
        /// Starts true and is changed only by the AccountChanged handler, EditAccount and
        /// AccountEditMode. When it is false, a successful DoEdit returns to the account list.
        /// </summary>
        private bool notAdminMode = true;
        public bool NotAdminMode
        {
            get
            {
                return this.notAdminMode;
            }

            set
            {
                this.notAdminMode = value;
                this.RaisePropertyChanged("NotAdminMode");
            }
        }

        /// <summary>
        /// Its initial true is overwritten in the constructor by comparing the current account's
        /// name with "admin".
        /// </summary>
        private bool isAdminMode = true;
        public bool ISAdminMode
        {
            get
            {
                return this.isAdminMode;
            }

            set
            {
                this.isAdminMode = value;
                this.RaisePropertyChanged("ISAdminMode");
            }
        }

        private bool isAccountEditMode;

        public bool ISAccountEditMode
        {
            get
            {
                return this.isAccountEditMode;
            }

            set
            {
                this.isAccountEditMode = value;
                this.RaisePropertyChanged("ISAccountEditMode");
            }
        }

        /// <summary>
        /// When true, UpdataRoleItemsSource also lists disabled roles. UpdataRoleViews toggles it
        /// and the constructor resets it to false.
        /// </summary>
        private bool advanceMode;
        public bool AdvanceMode
        {
            get
            {
                return this.advanceMode;
            }

            set
            {
                this.advanceMode = value;
                this.RaisePropertyChanged("AdvanceMode");
            }
        }

        /// <summary>
        /// The getter is true when no item is unselected, which includes an empty AuthorityItems.
        /// The setter pushes the value into every item; each change an item reports comes back
        /// through Item_PropertyChanged, which raises IsSelectedAll again.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                return !this.AuthorityItems.Where(x => !x.IsSelected).Any();
            }

            set
            {
                if (value)
                {
                    foreach (var item in this.AuthorityItems)
                    {
                        item.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var item in this.AuthorityItems)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the highest ID among the enabled roles and allows adding only when the current
        /// account's role ID is below it. Example: enabled role IDs 0, 1 and 2 give a maximum of 2,
        /// so role ID 1 gives true and role ID 2 gives false. Max throws if no role is enabled.
        /// </summary>
        public bool CanAddAccount
        {
            get
            {
                if (this.accountService != null)
                {
                    int maxLevel = this.accountService.VPRoles.Where(x => x.Enabled).Select(x => x.ID).Max();
                    return this.accountService.CurrentAccount.AccountRole.ID < maxLevel;
                }

                return false;
            }
        }

        /// <summary>
        /// Selects the visible page. Save branches on it, so it must still hold the page being left
        /// when Save runs.
        /// </summary>
        private SelectedPage _selectedIndex;

        public SelectedPage SelectedIndex
        {
            get
            {
                return this._selectedIndex;
            }

            set
            {
                this._selectedIndex = value;
                this.RaisePropertyChanged("SelectedIndex");
            }
        }
        #endregion

        #region Commands
        public ButtonCommand OpenSystemAuthoritySettingCommand { get; set; }

        public ButtonCommand OpenRolesCommand { get; set; }

        public ButtonCommand BackToUsersCommand { get; set; }

        public ButtonCommand BackToRolesCommand { get; set; }

        /// <summary>
        /// 编辑用户
        /// </summary>
        public ButtonCommand EditAccountCommand { get; set; }

        /// <summary>
        /// 删除用户
        /// </summary>
        public ButtonCommand DeleteAccountCommand { get; set; }

        /// <summary>
        /// 开始创建用户
        /// </summary>
        public ButtonCommand AddUserAccountCommand { get; set; }

        /// <summary>
        /// 清空用户
        /// </summary>
        public ButtonCommand ClearUserAccountCommand { get; set; }

        /// <summary>
        /// 执行新建用户的命令
        /// </summary>
        public ButtonCommand DoCreateCommand { get; set; }

        /// <summary>
        /// 取消新建用户的命令
        /// </summary>
        public ButtonCommand CancleCreateCommand { get; set; }

        /// <summary>
        /// 执行编辑的命令
        /// </summary>
        public ButtonCommand DoEditCommand { get; set; }

        /// <summary>
        /// 取消编辑的命令
        /// </summary>
        public ButtonCommand CancleEditCommand { get; set; }

        /// <summary>
        /// 刷新列表的命令
        /// </summary>
        public ButtonCommand UpdataRoleViewsCommand { get; set; }

        /// <summary>
        /// 导出数据的命令
        /// </summary>
        public ButtonCommand ExportAccountCommand { get; set; }

        /// <summary>
        /// 导入数据的命令
        /// </summary>
        public ButtonCommand ImportAccountCommand { get; set; }

        /// <summary>
        /// 密码修改
        /// </summary>
        public ButtonCommand OpenPasswordChangeWindowCommand { get; set; }
        #endregion

        /// <summary>
        /// Builds every command first, then gets the account service and subscribes to
        /// AccountChanged. Each command is given a string key, the handler it runs and, for most of
        /// them, an icon.
        /// </summary>
        public AccountAuthoritySettingViewModel()
        {
            this.OpenSystemAuthoritySettingCommand = new ButtonCommand("AccountAuthoritySetting.OpenSystemAuthoritySetting", this.OpenSystemAuthoritySetting)
            {
                Icon = IconEnum.EditInformation
            };

            this.OpenRolesCommand = new ButtonCommand("AccountAuthoritySetting.OpenRoles", this.OpenRoles)
            {
                Icon = IconEnum.EditInformation
            };
            this.BackToUsersCommand = new ButtonCommand("AccountAuthoritySetting.BackToUsers", this.BackToUsers)
            {
                Icon = IconEnum.EditClose
            };

            this.BackToRolesCommand = new ButtonCommand("AccountAuthoritySetting.BackToRoles", this.BackToRoles)
            {
                Icon = IconEnum.EditClose
            };

            this.AddUserAccountCommand = new ButtonCommand("AccountAuthoritySetting.AddUserAccount", this.AddUserAccount)
            {
                Icon = IconEnum.Add
            };
            this.ClearUserAccountCommand = new ButtonCommand("AccountAuthoritySetting.ClearUserAccount", this.ClearUserAccount)
            {
                Icon = IconEnum.Clear
            };

            this.DoCreateCommand = new ButtonCommand("AccountAuthoritySetting.DoCreate", this.CreateCommandExcuted)
            {
                Icon = IconEnum.OperationDo
            };

            this.CancleCreateCommand = new ButtonCommand("AccountAuthoritySetting.CancleCreate", this.CancleCreate)
            {
                Icon = IconEnum.None
            };

            this.EditAccountCommand = new ButtonCommand("AccountAuthoritySetting.EditAccount", this.EditAccount)
            {
                Icon = IconEnum.Edit
            };

            this.DeleteAccountCommand = new ButtonCommand("AccountAuthoritySetting.DeleteAccount", this.DeleteAccount)
            {
                Icon = IconEnum.Delete
            };

            this.DoEditCommand = new ButtonCommand("AccountAuthoritySetting.DoEdit", this.EditCommandExcuted)
            {
                Icon = IconEnum.OperationDo
            };

            this.CancleEditCommand = new ButtonCommand("AccountAuthoritySetting.CancleEdit", this.CancleEdit)
            {
                Icon = IconEnum.Delete
            };

            this.UpdataRoleViewsCommand = new ButtonCommand("UpdataRoleViews", this.UpdataRoleViews);

            this.ExportAccountCommand = new ButtonCommand("AccountAuthoritySetting.ExportAccount", this.ExportAccount)
            {
                Icon = IconEnum.ExportParams
            };

            this.ImportAccountCommand = new ButtonCommand("AccountAuthoritySetting.ImportAccount", this.ImportAccount)
            {
                Icon = IconEnum.ImportParams
            };

            // 修改密码
            this.OpenPasswordChangeWindowCommand = new ButtonCommand("AccountBar.ChangePassword", this.OpenPasswordChangeWindow)
            {
                Icon = IconEnum.Edit
            };

            this.accountService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            this.accountService.AccountChanged += this.AccountService_AccountChanged;
            // Expects the service to already have a current account, because its Name is read here
            // without a null check.
            this.ISAdminMode = this.accountService.CurrentAccount.Name == "admin";
            this.AdvanceMode = false;
        }

        private void OpenPasswordChangeWindow(object obj)
        {
        }

        /// <summary>
        /// Asks for an XML file, starting in the desktop folder, and then asks for a Yes/No
        /// confirmation. The file is loaded as an XDocument and its root element is handed to the
        /// service's ImportAccount. After the finish message, UpdateItemsource rebuilds the lists
        /// so imported accounts and roles appear.
        /// </summary>
        private void ImportAccount(object obj)
        {
            IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            try
            {
                var exportFilter = "VP 配置文件";
                string xmlIndicator = ".xml";
                string downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string fileFullName = string.Empty;
                // Builds a filter such as "VP 配置文件(*.xml)|*.xml". The path must be neither empty
                // nor null before the confirmation is shown.
                if (DialogUtilities.OpenFile(exportFilter + "(*" + xmlIndicator + ")|*" + xmlIndicator, downloadsPath, out fileFullName)
                    && (string.Empty != fileFullName) && (null != fileFullName))
                {
                    if (MessageBoxResultExtend.Yes == msgService.ShowMessageBox(
                        TranslateHelper.Translate("AccountAuthoritySetting.Import.Title"),
                        TranslateHelper.Translate("AccountAuthoritySetting.Import.Content"),
                        MessageBoxButtonEnum.YesNo,
                        true,
                        null))
                    {
                        XDocument doc = XDocument.Load(fileFullName);
                        this.accountService.ImportAccount(doc.Root);
                        msgService.ShowMessageBox(
                            TranslateHelper.Translate("AccountAuthoritySetting.Import.Title"),
                            TranslateHelper.Translate("AccountAuthoritySetting.Import.Finish"),
                            MessageBoxButtonEnum.OK,
                            true,
                            null);
                        this.UpdateItemsource();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog, the XML parse or the service lands here, and only
                // its message is shown; the lists are not refreshed in this case.
                msgService.ShowMessageBox("Import ERROR", ex.Message, MessageBoxButtonEnum.OKCancel, true, null);
            }
        }

        /// <summary>
        /// Offers AccountExported.xml on the desktop as the default. SaveFile updates fileFullName
        /// through ref to the path the user chose, and the service's exported XML is written there.
        /// Errors are caught and shown the same way as on import.
        /// </summary>
        private void ExportAccount(object obj)
        {
            IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            try
            {
                string downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string indicator = ".xml";
                string fileFullName = Path.Combine(downloadsPath, "AccountExported" + indicator);
                if (DialogUtilities.SaveFile(ref fileFullName, "(*" + indicator + ")|*" + indicator)
                    && (string.Empty != fileFullName))
                {
                    XmlHelper.SaveToDiskDirectly(this.accountService.ExportAccount(), fileFullName);
                    msgService.ShowMessageBox(
                        TranslateHelper.Translate("AccountAuthoritySetting.Import.Title"),
                        TranslateHelper.Translate("AccountAuthoritySetting.Export.Finish"),
                        MessageBoxButtonEnum.OK,
                        true,
                        null);
                }
            }
            catch (Exception ex)
            {
                msgService.ShowMessageBox("Export ERROR", ex.Message, MessageBoxButtonEnum.OKCancel, true, null);
            }
        }

        /// <summary>
        /// Runs when the service reports a change of account. It recomputes the admin flags, sends
        /// the view back to the account list and rebuilds both lists; if there is no current
        /// account, neither admin mode applies.
        /// </summary>
        private void AccountService_AccountChanged(object sender, IVPAccount e)
        {
            // The event may come from outside the UI thread, so the work is queued on the main
            // dispatcher at Send priority. BeginInvoke returns before the lambda has run.
            ServiceManager.MainDispatcher.BeginInvoke(
                VDispatcherPriority.Send,
                new Action(() =>
                {
                    if (this.accountService.CurrentAccount == null)
                    {
                        this.ISAdminMode = false;
                    }
                    else
                    {
                        this.ISAdminMode = this.accountService.CurrentAccount.Name == "admin";
                    }

                    this.NotAdminMode = !this.ISAdminMode;
                    this.SelectedIndex = SelectedPage.AccountListPage;
                    this.UpdateItemsource();
                }));
        }

        /// <summary>
        /// Switches between listing only enabled roles and listing all roles, then rebuilds the
        /// lists so the change shows.
        /// </summary>
        private void UpdataRoleViews(object obj)
        {
            this.AdvanceMode = !this.AdvanceMode;
            this.UpdateItemsource();
        }

        /// <summary>
        /// Decides whether a role row can be edited. That needs a service, a non-null role and a
        /// current account whose role ID is 0, and the role may not be named "管理员". Any other case
        /// gives false.
        /// </summary>
        public bool UpdateRoleRowEnable(VPRole role)
        {
            if (this.accountService != null)
            {
                if (role == null)
                {
                    return false;
                }

                if (this.accountService.CurrentAccount.AccountRole.ID != 0)
                {
                    return false;
                }

                if (role.Name == "管理员")
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// A lower Level number ranks higher here. Example: a current level of 2 against an account
        /// level of 1 gives false; a current level of 1 against 3 falls through to the account
        /// role's Enabled flag.
        /// </summary>
        public bool UpdateAccountRowEnable(VPAccount account)
        {
            if (this.accountService != null)
            {
                if (account == null)
                {
                    return false;
                }

                // 只有level大等于这个用户的角色时才能试用
                if (this.accountService.CurrentAccount.AccountRole.Level > account.AccountRole.Level)
                {
                    return false;
                }

                // At equal level, only the user's own account (same name) stays enabled, for
                // example a level-3 user cannot edit another level-3 user.
                if ((this.accountService.CurrentAccount.AccountRole.Level == account.AccountRole.Level) && (this.accountService.CurrentAccount.Name != account.Name))
                {
                    return false;
                }

                return account.AccountRole.Enabled;
            }

            return false;
        }

        private void CancleEdit(object obj)
        {
            this.SelectedIndex = SelectedPage.AccountListPage;
        }

        /// <summary>
        /// Validates the edit form, writes an operation log entry and asks the service to update
        /// the account, showing its result in a message box. It returns false only when validation
        /// fails; once the form passes it returns true, even if the update result is not OK.
        /// </summary>
        public bool DoEdit()
        {
            IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            // The comparison is with string.Empty, so a null WarnningText also counts as a warning
            // and stops the edit.
            if (this.SelectedEditAccount.WarnningText != string.Empty)
            {
                RunningLog.ShowError("0x00B00003");
                return false;
            }

            if ((this.SelectedEditAccount.Name == string.Empty) || (this.SelectedEditAccount.Name == null))
            {
                RunningLog.ShowError("0x00B00004");
                return false;
            }

            var newAccount = this.SelectedEditAccount.ToVPAccount();

            if (this.accountService != null)
            {
                string OperationLogText = "已修改用户信息, 包括 : ";
                // Adds every key whose flag is true to the log text, each followed by a space.
                // Example: {Name: true, Password: false} appends only "Name ". The entry is
                // written before the update, whatever its result.
                this.SelectedEditAccount.ChangedProperties.Foreach(x =>
                {
                    if (x.Value)
                    {
                        OperationLogText += x.Key + " ";
                    }
                });
                ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(OperationLogText);

                var res = this.accountService.UpdateAccount(newAccount);
                msgService.ShowMessageBox(
                        TranslateHelper.Translate("AccountAuthoritySetting.Info"),
                        "EditAccountResult." + TranslateHelper.Translate(res.ToString()),
                        MessageBoxButtonEnum.OKCancel,
                        true,
                        null);
                // Only a successful update refreshes the lists. The page returns to the list only
                // when NotAdminMode is false; otherwise the edit page stays open.
                if (res == UpdateResult.OK)
                {
                    this.UpdateItemsource();
                    if (!this.NotAdminMode)
                    {
                        this.SelectedIndex = SelectedPage.AccountListPage;
                    }
                }
            }

            return true;
        }

        private void EditCommandExcuted(object obj)
        {
            this.DoEdit();
        }

        /// <summary>
        /// Needs a selected account and an OK confirmation. The lists are refreshed only on
        /// DeleteResult.Success, but the result is shown in every case.
        /// </summary>
        private void DeleteAccount(object obj)
        {
            if (this.accountService != null && this.SelectedVPAccount != null)
            {
                IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var msgResult = msgService.ShowMessageBox(
                            TranslateHelper.Translate("AccountAuthoritySetting.DeleteAccountCheck"),
                            TranslateHelper.Translate("AccountAuthoritySetting.DeleteAccountWarnning"),
                            MessageBoxButtonEnum.OKCancel,
                            true,
                            null);

                if (MessageBoxResultExtend.OK == msgResult)
                {
                    var res = this.accountService.DeleteAccount(this.SelectedVPAccount);
                    if (res == DeleteResult.Success)
                    {
                        this.UpdateItemsource();
                    }

                    // The enum name of the result is appended after the translated prefix instead
                    // of being translated with it.
                    msgService.ShowMessageBox(
                        TranslateHelper.Translate("AccountAuthoritySetting.DeleteResult"),
                        TranslateHelper.Translate("AccountAuthoritySetting.DeleteResult.") + res.ToString(),
                        MessageBoxButtonEnum.OK,
                        true,
                        null);
                }
            }
        }

        /// <summary>
        /// Editing one's own account loads role names with the CurrentAccount state; editing any
        /// other account, or having no selection, uses VIPAccount.
        /// </summary>
        private void PrepareEdit()
        {
            if (this.accountService.CurrentAccount != null &&
                                        this.SelectedVPAccount != null &&
                                        this.SelectedVPAccount.ID == this.accountService.CurrentAccount.ID)
            {
                this.UpdateRoleNames(RoleNamesGetState.CurrentAccount);
            }
            else
            {
                this.UpdateRoleNames(RoleNamesGetState.VIPAccount);
            }
        }

        /// <summary>
        /// Role names are loaded even when nothing is selected; the edit page opens only with a
        /// selection, and NotAdminMode is false only for the account named "admin".
        /// </summary>
        private void EditAccount(object obj)
        {
            this.PrepareEdit();

            if (this.SelectedVPAccount != null)
            {
                this.SelectedEditAccount.Initialize(this.SelectedVPAccount);
                this.SelectedIndex = SelectedPage.EditAccountPage;
                this.NotAdminMode = this.SelectedVPAccount.Name != "admin";
            }
        }

        /// <summary>
        /// A public entry point that opens the edit page on the current account instead of a
        /// selection. It refreshes the lists first so they match the account being edited.
        /// </summary>
        public void AccountEditMode()
        {
            this.UpdateItemsource();
            if ((this.accountService != null) && (null != this.accountService.CurrentAccount))
            {
                this.UpdateRoleNames(RoleNamesGetState.CurrentAccount);
                this.SelectedEditAccount.Initialize(this.accountService.CurrentAccount as VPAccount);
                this.SelectedIndex = SelectedPage.EditAccountPage;
                this.NotAdminMode = this.accountService.CurrentAccount.Name != "admin";
                // Disables the cancel command, so the cancel button cannot leave this edit.
                this.CancleEditCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// Deletes every listed account except "admin", after an OK confirmation. Only the account
        /// named "admin" may do this; anyone else gets an error code and nothing is deleted or
        /// refreshed.
        /// </summary>
        private void ClearUserAccount(object obj)
        {
            if (this.accountService != null)
            {
                IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var msgResult = msgService.ShowMessageBox(
                            TranslateHelper.Translate("AccountAuthoritySetting.ClearAccountCheck"),
                            TranslateHelper.Translate("AccountAuthoritySetting.ClearAccountWarnning"),
                            MessageBoxButtonEnum.OKCancel,
                            true,
                            null);

                if (MessageBoxResultExtend.OK == msgResult)
                {
                    DeleteResult res = DeleteResult.Success;
                    if (this.accountService.CurrentAccount.Name != "admin")
                    {
                        RunningLog.ShowError("0x00B00007");
                        return;
                    }

                    // This loops over the view model's own list, which this method does not
                    // rebuild until after the loop. res keeps only the last result and stays
                    // Success if nothing was deleted.
                    foreach (var item in this.VPAccounts)
                    {
                        if (item.Name != "admin")
                        {
                            res = this.accountService.DeleteAccount(item);
                            // Stops at the first result of Self and leaves the remaining accounts
                            // in place.
                            if (res == DeleteResult.Self)
                            {
                                break;
                            }
                        }
                    }

                    this.UpdateItemsource();
                    msgService.ShowMessageBox(
                        TranslateHelper.Translate("AccountAuthoritySetting.DeleteResult"),
                        TranslateHelper.Translate("AccountAuthoritySetting.DeleteResult.") + res.ToString(),
                        MessageBoxButtonEnum.OK,
                        true,
                        null);
                }
            }
        }

        private void CancleCreate(object obj)
        {
            this.SelectedIndex = SelectedPage.AccountListPage;
        }

        /// <summary>
        /// Checks, in order: no form warning, a name, a password, and a confirmation that matches
        /// the password. Each failure shows its own error code and returns false. If the service
        /// accepts the account, the lists are refreshed and the account list is shown.
        /// </summary>
        public bool DoCreate()
        {
            IMessageBoxService msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (this.CreateAccount.WarnningText != string.Empty)
            {
                RunningLog.ShowError("0x00B00003", this.GetType().Name, this.CreateAccount.WarnningText);
                return false;
            }

            if ((this.CreateAccount.Name == string.Empty) || (this.CreateAccount.Name == null))
            {
                RunningLog.ShowError("0x00B00004");
                return false;
            }

            if ((this.CreateAccount.Password == string.Empty) || (this.CreateAccount.Password == null))
            {
                RunningLog.ShowError("0x00B00005");
                return false;
            }
            else if (this.CreateAccount.Password != this.CreateAccount.CheckPassword)
            {
                RunningLog.ShowError("0x00B00006");
                return false;
            }

            var newAccount = this.CreateAccount.ToVPAccount();
            if (this.accountService != null)
            {
                // The form only holds a role name, so the role object is looked up by that name
                // before the account is created.
                newAccount.AccountRole = this.accountService.GetRoleByName(this.CreateAccount.RoleName);

                var createResult = this.accountService.CreateAccount(newAccount, out string reason);
                if (createResult == CreateAccountResult.Success)
                {
                    this.UpdateItemsource();
                    this.SelectedIndex = SelectedPage.AccountListPage;
                }
                else
                {
                    // On failure, the title is the translated result and the text is the reason
                    // given by the service; the create page stays open.
                    msgService.ShowMessageBox(
                        "CreateAccountResult." + TranslateHelper.Translate(
                        createResult.ToString()),
                        reason,
                        MessageBoxButtonEnum.OKCancel,
                        true,
                        null);

                    return false;
                }
            }

            // Also reached when the service is null, in which case nothing was created.
            return true;
        }

        private void CreateCommandExcuted(object obj)
        {
            this.DoCreate();
        }

        /// <summary>
        /// Clears first, so the list is empty if there is no service; otherwise the service fills
        /// the same collection for the given state.
        /// </summary>
        private void UpdateRoleNames(RoleNamesGetState state)
        {
            this.RoleNames.Clear();
            if (this.accountService != null)
            {
                this.accountService.GetRoleNames(this.RoleNames, state);
            }
        }

        /// <summary>
        /// Loads role names for a new account before Initialize, so the create form starts from the
        /// current list.
        /// </summary>
        private void AddUserAccount(object obj)
        {
            this.UpdateRoleNames(RoleNamesGetState.DefaultCreate);
            this.CreateAccount.Initialize(this.RoleNames);
            this.SelectedIndex = SelectedPage.CreateAccountPage;
        }

        /// <summary>
        /// Save runs before the page change because it branches on SelectedIndex. Leaving the
        /// authority page this way, for example, saves the selected role.
        /// </summary>
        private void BackToRoles(object obj)
        {
            this.Save();
            this.SelectedIndex = SelectedPage.RolesListPage;
        }

        /// <summary>
        /// Saves for the page being left, then rebuilds the lists so the account list shows the
        /// saved state.
        /// </summary>
        private void BackToUsers(object obj)
        {
            this.Save();
            this.UpdateItemsource();
            this.SelectedIndex = SelectedPage.AccountListPage;
        }

        private void OpenRoles(object obj)
        {
            this.SelectedIndex = SelectedPage.RolesListPage;
        }

        /// <summary>
        /// Rebuilds the authority items for SelectedVPRole after switching to the authority page.
        /// </summary>
        private void OpenSystemAuthoritySetting(object obj)
        {
            this.SelectedIndex = SelectedPage.SystemAuthoritiesPage;
            this.UpdateRoleSystemAuthoriesSetting();
        }

        /// <summary>
        /// Detaches and cleans the old items so they no longer raise IsSelectedAll, then creates
        /// one item per SystemAuthorities name for the selected role. With no selected role the
        /// list stays empty and IsSelectedAll is not raised.
        /// </summary>
        private void UpdateRoleSystemAuthoriesSetting()
        {
            string[] authoritys = Enum.GetNames(typeof(SystemAuthorities));
            foreach (var tempItem in this.AuthorityItems)
            {
                tempItem.Clean();
                tempItem.PropertyChanged -= this.Item_PropertyChanged;
            }

            this.AuthorityItems.Clear();

            if (this.SelectedVPRole != null)
            {
                foreach (string authority in authoritys)
                {
                    // Each name from Enum.GetNames is parsed back into its SystemAuthorities value
                    // for the item.
                    var item = new SystemAuthorityItemViewModel(this.SelectedVPRole.Role, (SystemAuthorities)Enum.Parse(typeof(SystemAuthorities), authority));
                    this.AuthorityItems.Add(item);
                    item.PropertyChanged += this.Item_PropertyChanged;
                }

                this.RaisePropertyChanged("IsSelectedAll");
            }
        }

        /// <summary>
        /// Re-raises IsSelectedAll for any property change of an item, so a "select all" box
        /// follows single-item edits.
        /// </summary>
        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("IsSelectedAll");
        }

        /// <summary>
        /// Rebuilds roles first and then accounts.
        /// </summary>
        public void UpdateItemsource()
        {
            this.UpdataRoleItemsSource();
            this.UpdataAccountItemsSource();
        }

        /// <summary>
        /// Clears the list before the null check on the current account, so having no current
        /// account leaves it empty.
        /// </summary>
        public void UpdataAccountItemsSource()
        {
            if (this.accountService != null)
            {
                var currentAccount = this.accountService.CurrentAccount;
                this.VPAccounts.Clear();
                if (currentAccount == null)
                {
                    return;
                }

                foreach (var item in this.accountService.VPAccounts)
                {
                    // An account is shown if it is the current account or was created by it; the
                    // account named "admin" sees every account.
                    if (item.ID == currentAccount.ID || item.CreatorID == currentAccount.ID || currentAccount.Name == "admin")
                    {
                        this.VPAccounts.Add(item as VPAccount);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps each role in a new VPRoleViewModel; disabled roles are added only when AdvanceMode
        /// is true.
        /// </summary>
        public void UpdataRoleItemsSource()
        {
            if (this.accountService != null)
            {
                this.VPRoles.Clear();
                foreach (var role in this.accountService.VPRoles)
                {
                    if (this.AdvanceMode || role.Enabled)
                    {
                        this.VPRoles.Add(new VPRoleViewModel() { Role = role as VPRole });
                    }
                }
            }
        }

        /// <summary>
        /// Saves only the roles currently listed, so disabled roles hidden outside AdvanceMode are
        /// not saved here.
        /// </summary>
        public void SaveAllRoles()
        {
            if (this.accountService != null)
            {
                foreach (var role in this.VPRoles)
                {
                    this.accountService.SaveRole(role.Role);
                }
            }
        }

        /// <summary>
        /// Saves according to the page in SelectedIndex: all listed accounts on the account list,
        /// all listed roles on the role list, and only the selected role on the authority page. On
        /// the authority page the wrapper's UpdateProperty is also called after saving.
        /// </summary>
        public void Save()
        {
            switch (this.SelectedIndex)
            {
                case SelectedPage.AccountListPage:
                    foreach (var tempItem in this.VPAccounts)
                    {
                        this.accountService.UpdateAccount(tempItem);
                    }

                    break;
                case SelectedPage.RolesListPage:
                    if (this.accountService == null)
                    {
                        break;
                    }

                    foreach (var role in this.VPRoles)
                    {
                        this.accountService.SaveRole(role.Role);
                    }

                    break;
                case SelectedPage.SystemAuthoritiesPage:
                    if (this.accountService != null && this.SelectedVPRole != null)
                    {
                        this.accountService.SaveRole(this.SelectedVPRole.Role);
                        this.SelectedVPRole.UpdateProperty();
                    }

                    break;
                // The create and edit pages save nothing here; DoCreate and DoEdit write through
                // the service themselves.
                case SelectedPage.CreateAccountPage:
                    break;
                case SelectedPage.EditAccountPage:
                    break;
                default:
                    break;
            }
        }
    }
}
