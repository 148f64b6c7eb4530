/*
 * Manages which account roles may use an HMI tool. RoleSelectViewModel builds one
 * InstanceRoleSelectItemViewModel per role plus an Everyone item, and all of them share the tool's
 * HMIMiniumRole. When the user ticks an item, the list recomputes the other items, the summary
 * text and the role's minimum level, then re-evaluates IsRoleAuthorEnabled for the current
 * account. The list is rebuilt when the logged-in account changes. RoleSelectDetailViewModel adds
 * up to two boolean conditions, joined by "and" or "or", which are stored on the tool's input
 * setting for the edit or display rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;
using System.Collections.ObjectModel;
using DALMELIO.Core.Collections;
using DALMELIO.Core;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// 操作模式
    /// </summary>
    public enum ModeOfRoleSelectViewModel
    {
        /// <summary>
        /// 编辑
        /// </summary>
        Edit,

        Authority,

        /// <summary>
        /// 可显示
        /// </summary>
        CanDisplay
    }

    public class RoleSelectViewModel : HeaderControlViewModel
    {       
        /// <summary>
        /// Reads and writes the shared role's Everyone flag directly, so there is no local copy to
        /// keep in sync.
        /// </summary>
        public bool IsEveryoneEnabled
        {
            get
            {
                return this.InputRole.Everyone;
            }
            set
            {
                
                this.InputRole.Everyone = value;
                RaisePropertyChanged("IsEveryoneEnabled");
            }
        }

        private bool isRoleAuthorEnabled = false;
        public bool IsRoleAuthorEnabled
        {
            get { return this.isRoleAuthorEnabled; }
            set
            {
                this.isRoleAuthorEnabled = value;
                RaisePropertyChanged("IsRoleAuthorEnabled");
            }
        }

        /// <summary>
        /// Holds the comma-separated names of the selected real roles, or the translated Everyone
        /// label when Everyone is on.
        /// </summary>
        private string selectedRoleNames = "";
        public string SelectedRoleNames
        {
            get { return this.selectedRoleNames; }
            set
            {
                this.selectedRoleNames = value;
                RaisePropertyChanged("SelectedRoleNames");
            }
        }
        public ObservableCollection<InstanceRoleSelectItemViewModel> AllRoles { get; set; } = new ObservableCollection<InstanceRoleSelectItemViewModel>();
        private InstanceRoleSelectItemViewModel everyOneItem { get; set; }
        public DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole InputRole { get; private set; }
        public ModeOfRoleSelectViewModel Mode { get; set; }


        public RoleSelectViewModel(string description, DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole initRole, ModeOfRoleSelectViewModel mode, string hmiToolName)
        {
            HmiToolName = hmiToolName;
            this.Mode = mode;
            this.Description = description;
            InputRole = initRole;
            var accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IAccountAuthorityService>();
            if (accountAuthorityService != null)
            {
                // Removing the handler before adding it keeps at most one subscription of this
                // handler.
                accountAuthorityService.AccountChanged -= AccountService_AccountChanged;
                accountAuthorityService.AccountChanged += AccountService_AccountChanged;
                // Queues the same rebuild that an account change triggers, through BeginInvoke on
                // the main dispatcher.
                AccountService_AccountChanged(null, null);
            }
            // While this flag is set, selection events raised by building and seeding the items
            // return early, so they do not recompute the list partway through construction.
            ignoreEnableUpdate = true;
            UpdateAllRoles();
            // Seeds the check marks from the stored minimum level, and also writes the recomputed
            // minimum back to the role.
            UpdateAllRoleSelectedState(initRole.HMIMinimumRoleLevel);
            UpdateEnable();
            ignoreEnableUpdate = false;
        }

        public void UpdateAllRoles()
        {
            var accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IAccountAuthorityService>();
            // OnClean sets AllRoles to null, so a queued rebuild that runs after cleanup stops
            // here.
            if (AllRoles == null)
            {
                return;
            }
            // Old items are detached and cleaned before the list is cleared, so they stop calling
            // back into this view model.
            foreach (var item in AllRoles)
            {
                item.RolSelectedChangedEvent -= Item_RolSelectedChangedEvent;
                item.Clean();
            }
            AllRoles.Clear();
            // The Everyone item is always first and uses the sentinel level. It does not get
            // UpdateEnable, so it keeps its default enabled state.
            everyOneItem = new InstanceRoleSelectItemViewModel(InputRole, TranslateHelper.Translate("HMI.Role.Everyone"), 100);
            everyOneItem.RolSelectedChangedEvent += Item_RolSelectedChangedEvent;
            this.AllRoles.Add(everyOneItem);
            if (accountAuthorityService != null)
            {
                var roleNames = new List<string>();
                accountAuthorityService.GetRoleNames(roleNames, RoleNamesGetState.AllRoles);
                foreach (var roleName in roleNames)
                {
                    // Each name is looked up again to get its level, which decides the item's
                    // initial check state and whether it is enabled.
                    var level = accountAuthorityService.GetRoleByName(roleName).Level;
                     var item = new InstanceRoleSelectItemViewModel(InputRole,roleName, level);
                    item.RolSelectedChangedEvent += Item_RolSelectedChangedEvent;
                    this.AllRoles.Add(item);
                    item.UpdateEnable();
                }
            }
        }

        private void Item_RolSelectedChangedEvent(object sender, InstanceRoleSelectItemViewModel e)
        {
            // Selections made by UpdateAllRoleSelectedState itself arrive here too, and the flag
            // stops them from starting another recomputation.
            if (ignoreEnableUpdate)
            {
                return;
            }
            // The clicked item's level drives the recomputation, and then IsRoleAuthorEnabled is
            // re-evaluated against the new minimum.
            UpdateAllRoleSelectedState(e.CurrentLevel);
            UpdateEnable();
        }

        /// <summary>
        /// 更新所有的角色勾选状态
        /// </summary>
        /// <param name="level"></param>
        public void UpdateAllRoleSelectedState(int level)
        {
            // Every IsSelected assignment below raises the item event back into this class, and
            // the flag makes those calls return at once.
            ignoreEnableUpdate = true;
            SelectedRoleNames = "";
            // Toggling Everyone copies its state to every enabled item; for example, ticking
            // Everyone ticks all enabled roles, while disabled roles keep their state.
            if (level == InstanceRoleSelectItemViewModel.EveryoneLevel)
            {

                this.IsEveryoneEnabled = everyOneItem.IsSelected;
                AllRoles.Foreach(x =>
                {
                    if (x.IsEnable)
                    {
                        x.IsSelected = this.IsEveryoneEnabled;
                    }

                });
            }
            else
            {
                foreach (var roleItem in AllRoles)
                {
                    // For a clicked level L, roles with lower numbers are ticked, roles with
                    // higher numbers are unticked, and the clicked item keeps what the user set.
                    // For example, with levels 1, 5 and 10, ticking 5 leaves 1 and 5 ticked and 10
                    // unticked.
                    if (roleItem.CurrentLevel != InstanceRoleSelectItemViewModel.EveryoneLevel)
                    {
                        if (roleItem.CurrentLevel < level)
                        {
                            roleItem.IsSelected = true;
                        }
                        else if (roleItem.CurrentLevel > level)
                        {
                            roleItem.IsSelected = false;
                        }
                    }
                }
                // Everyone stays ticked only when no item in AllRoles, the Everyone item included,
                // is unticked.
                everyOneItem.IsSelected = AllRoles.Any(x => { return !x.IsSelected; }) == false;
                this.IsEveryoneEnabled = everyOneItem.IsSelected;
            }
            // Names are collected in list order with a full-width comma after each, and the
            // trailing comma is then cut, giving for example "A，B".
            AllRoles.Where(x => x.CurrentLevel != InstanceRoleSelectItemViewModel.EveryoneLevel && x.IsSelected == true)
                .Select(x => x.Name).ToList().ForEach(x =>
                {
                    SelectedRoleNames += x + "，";
                });
            if (!string.IsNullOrEmpty(SelectedRoleNames))
            {
                if (SelectedRoleNames.EndsWith("，"))
                {
                    SelectedRoleNames = SelectedRoleNames.Substring(0, SelectedRoleNames.Length - 1);
                }
            }        
            // When Everyone is on, it replaces the name list in the summary.
            if (this.IsEveryoneEnabled==true)
            {
                SelectedRoleNames = TranslateHelper.Translate("HMI.Role.Everyone");
            }
            // The highest selected level number becomes the minimum level. With Everyone selected
            // this is 100. If nothing is selected the current minimum level is kept.
            InputRole.HMIMinimumRoleLevel = AllRoles.Where(x => x.IsSelected).Select(x => x.CurrentLevel).DefaultIfEmpty(InputRole.HMIMinimumRoleLevel).Max();
            ignoreEnableUpdate = false;
        }

        /// <summary>
        /// Suppresses recomputation while this class changes item selections itself; see
        /// Item_RolSelectedChangedEvent.
        /// </summary>
        private bool ignoreEnableUpdate = false;
        public void UpdateEnable()
        {
            // With Everyone on, IsRoleAuthorEnabled is always true. Otherwise it is true for a
            // logged-in account only when the account's level number is at most the minimum. For
            // example, account level 5 passes with minimum 10 and fails with minimum 1. Without
            // the service, the flag is left as it is.
            if (IsEveryoneEnabled == true)
            {
                IsRoleAuthorEnabled = true;
            }
            else
            {
                var accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IAccountAuthorityService>();
                if (accountAuthorityService != null)
                {
                    if (accountAuthorityService.CurrentAccount == null)
                    {
                        IsRoleAuthorEnabled = false;
                    }
                    else
                    {
                        this.IsRoleAuthorEnabled = accountAuthorityService.CurrentAccount.AccountRole.Level <= this.InputRole.HMIMinimumRoleLevel;
                    }
                }
            }
        }

        private void AccountService_AccountChanged(object sender, IVPAccount e)
        {
            // BeginInvoke queues the rebuild on the main dispatcher instead of running it inside
            // the event call, and the event arguments are not used.
            DALMELIO.Core.ServiceManager.MainDispatcher.BeginInvoke(DALMELIO.Core.VDispatcherPriority.Normal, new Action(() =>
            {
                UpdateAllRoles();
                UpdateEnable();
            }));
            
        }
        protected override void OnClean()
        {
            base.OnClean();
            var accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IAccountAuthorityService>();
            // Detaching from the service stops account changes from reaching this object after
            // cleanup.
            accountAuthorityService.AccountChanged -= AccountService_AccountChanged;
            
            foreach (var item in AllRoles)
            {
                item.RolSelectedChangedEvent -= Item_RolSelectedChangedEvent;
                item.Clean();
            }
            AllRoles.Clear();
            // Setting AllRoles to null makes any rebuild still queued in UpdateAllRoles return
            // early.
            AllRoles = null;
        }
        public string HmiToolName { get;  set; }
    }

    /// <summary>
    /// Adds to the role list an optional pair of boolean conditions for the tool's edit or display
    /// rule. The condition data lives in an AccountCoditionItem of the tool's input setting. Each
    /// of the two slots gets a ConditionViewModel, whose value changes are forwarded through
    /// ValueChangedEventHandler.
    /// </summary>
    public class RoleSelectDetailViewModel : RoleSelectViewModel
    {
        private IList<string> _symbolList;
        private bool _symbolValid;
        private DALMELIO.Services.Zalnovio.HMI.HMIInputSettingBase _setting;
        private bool _condition1Valid;
        private bool _condition2Valid;
        private ConditionViewModel _conditionVM1;
        private ConditionViewModel _conditionVM2;
        private Services.Zalnovio.HMI.AccountCoditionItem _accountCoditionItem;
        private DALMELIO.Presentation.ViewModels.HMI.HMIToolThumbnailViewModel _toolVM;

        /// <summary>
        /// Raised with the tool view model as sender and the tool's input setting as argument when
        /// a condition reference gets a new bool value.
        /// </summary>
        public event EventHandler<DALMELIO.Services.Zalnovio.HMI.HMIInputSettingBase> ValueChangedEventHandler;

        public RoleSelectDetailViewModel(string description, DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole initRole, ModeOfRoleSelectViewModel mode, string hmiToolName, Presentation.ViewModels.HMI.HMIToolThumbnailViewModel toolVM)
            : base(description, initRole, mode, hmiToolName)
        {

            _toolVM = toolVM;
            _setting = toolVM.HMITool.InputSetting as DALMELIO.Services.Zalnovio.HMI.HMIInputSettingBase;
            _symbolList = new List<string>() { "and", "or" };

            // Edit and CanDisplay pick which of the setting's two condition items this view model
            // edits, and that object is changed in place.
            if (mode == ModeOfRoleSelectViewModel.Edit)
            {
                _accountCoditionItem = _setting.CanEditConditionRefItem;
            }
            else if (mode == ModeOfRoleSelectViewModel.CanDisplay)
            {
                _accountCoditionItem = _setting.CanDisplayConditionRefItem;
            }

            this.Initialize(_accountCoditionItem);

            DeleteCommand = new Infrastructure.Commands.ButtonCommand("DeleteCommand", OnDeleteCommandExecuted);
            AddCommand = new Infrastructure.Commands.ButtonCommand("AddCommand", OnAddCommandExecuted);
        }
        /// <summary>
        /// Writes through to the condition item, so toggling it changes the tool setting at once.
        /// </summary>
        public bool IsOn
        {
            get { return _accountCoditionItem.IsOn; }
            set
            {
                if (value != _accountCoditionItem.IsOn)
                {
                    _accountCoditionItem.IsOn = value;
                    RaisePropertyChanged("IsOn");
                }
            }
        }
        private void OnAddCommandExecuted(object obj)
        {
            // At most two conditions exist. The new model entry fills the first empty slot, and
            // the operator chooser is shown only once both conditions exist.
            if (_accountCoditionItem.ConditionRefItems.Count < 2)
            {
                var condRefItemInfo = _accountCoditionItem.CreateConditionRefItem();
                this.CreateCreateCondition(condRefItemInfo);
                SymbolValid = (_accountCoditionItem.ConditionRefItems.Count == 2);
            }
        }

        public IList<string> SymbolList
        {
            get { return _symbolList; }
        }

        public bool SymbolValid
        {
            get { return _symbolValid; }
            set
            {
                if (value != _symbolValid)
                {
                    _symbolValid = value;
                    RaisePropertyChanged("SymbolValid");
                }
            }
        }

        public bool Condition1Valid
        {
            get { return _condition1Valid; }
            set
            {
                if (value != _condition1Valid)
                {
                    _condition1Valid = value;
                    RaisePropertyChanged("Condition1Valid");
                }
            }
        }

        public bool Condition2Valid
        {
            get { return _condition2Valid; }
            set
            {
                if (value != _condition2Valid)
                {
                    _condition2Valid = value;
                    RaisePropertyChanged("Condition2Valid");
                }
            }
        }

        public Infrastructure.Commands.ButtonCommand DeleteCommand { get; }
        public Infrastructure.Commands.ButtonCommand AddCommand { get; }

        public ConditionViewModel ConditionVM1
        {
            get { return _conditionVM1; }
            set
            {
                if (value != _conditionVM1)
                {
                    _conditionVM1 = value;
                    RaisePropertyChanged("ConditionVM1");
                }
            }
        }

        public ConditionViewModel ConditionVM2
        {
            get { return _conditionVM2; }
            set
            {
                if (value != _conditionVM2)
                {
                    _conditionVM2 = value;
                    RaisePropertyChanged("ConditionVM2");
                }
            }
        }

        public string SelectedSymbol
        {
            get { return _accountCoditionItem.ConditionSymbol; }
            set
            {
                // The value is written straight to the condition item's ConditionSymbol.
                if (value != _accountCoditionItem.ConditionSymbol)
                {
                    _accountCoditionItem.ConditionSymbol = value;
                    RaisePropertyChanged("SelectedSymbol");
                }
            }
        }

        protected override void OnClean()
        {
            // The condition view models are detached and cleaned before the base class cleans the
            // role list.
            if (_conditionVM1 != null)
            {
                ConditionVM1.RefItemControlVM.RefItemChanged -= RefItemControlVM_RefItemChanged;
                ConditionVM1.Clean();
            }
            if (ConditionVM2 != null)
            {
                ConditionVM2.RefItemControlVM.RefItemChanged -= RefItemControlVM_RefItemChanged;
                ConditionVM2.Clean();
            }
            base.OnClean();
        }

        private void OnDeleteCommandExecuted(object obj)
        {
            ConditionViewModel cond = obj as ConditionViewModel;
            if (cond != null)
            {
                if (cond != null)
                {
                    // With one condition gone, the operator no longer applies.
                    SymbolValid = false;
                    _accountCoditionItem.RemoveConditionRefItem(cond.ConditionRefItemInfo);
                    cond.RefItemControlVM.RefItemChanged -= RefItemControlVM_RefItemChanged;
                    // Only the slot that the deleted condition occupied is emptied, so slot 2 may
                    // stay filled while slot 1 is empty; a later add fills slot 1 again.
                    if (cond == ConditionVM1)
                    {
                        Condition1Valid = false;
                        ConditionVM1 = null;
                    }
                    else
                    {
                        Condition2Valid = false;
                        ConditionVM2 = null;
                    }
                    cond.Clean();
                    cond = null;
                }
            }
        }

        private void Initialize(DALMELIO.Services.Zalnovio.HMI.AccountCoditionItem coditionItem)
        {
            var condRefItems = coditionItem.ConditionRefItems;
            // Rebuilds the slots from the stored items. With zero items both slots stay empty, and
            // with two items the operator chooser is shown.
            if (condRefItems.Count == 1)
            {
                CreateConditionVM1(condRefItems[0]);
            }
            else if (condRefItems.Count == 2)
            {
                CreateConditionVM1(condRefItems[0]);
                CreateConditionVM2(condRefItems[1]);
                SymbolValid = true;
            }
        }

        private void CreateConditionVM1(DALMELIO.Services.Zalnovio.HMI.AccountRefItemInfo refItemInfo)
        {
            ConditionVM1 = new ConditionViewModel(_setting, refItemInfo);
            ConditionVM1.RefItemControlVM.RefItemChanged += RefItemControlVM_RefItemChanged;
            Condition1Valid = true;
        }

        private void RefItemControlVM_RefItemChanged(object sender, Common.Reference.RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only a value change whose new value is a bool is forwarded; reference changes are
            // ignored.
            if (mode == Common.Reference.RefChangeMode.Value)
            {
                object tempValue = e.NewValue;
                if (tempValue is bool)
                {
                    var value = (bool)tempValue;
                    if (this.ValueChangedEventHandler != null)
                    {
                        ValueChangedEventHandler(this._toolVM, _setting);
                    }
                }
            }
        }

        private void CreateConditionVM2(DALMELIO.Services.Zalnovio.HMI.AccountRefItemInfo refItemInfo)
        {
            ConditionVM2 = new ConditionViewModel(_setting, refItemInfo);
            ConditionVM2.RefItemControlVM.RefItemChanged += RefItemControlVM_RefItemChanged;
            Condition2Valid = true;
        }

        /// <summary>
        /// Fills slot 1 first, then slot 2; when both are filled, nothing is created.
        /// </summary>
        private void CreateCreateCondition(DALMELIO.Services.Zalnovio.HMI.AccountRefItemInfo refItemInfo)
        {
            if (ConditionVM1 == null)
            {
                CreateConditionVM1(refItemInfo);
            }
            else if (ConditionVM2 == null)
            {
                CreateConditionVM2(refItemInfo);
            }
        }
    }

}
