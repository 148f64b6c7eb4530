/*
 * Represents one selectable role level in a role picker, or the special Everyone entry marked by
 * level 100. Each item refers to a shared HMIMiniumRole, and the Everyone item mirrors its
 * selection into that role's Everyone flag. Every assignment to IsSelected raises
 * RolSelectedChangedEvent, so the owning list can recompute the other items.
 */
using DALMELIO.Infrastructure.ViewModels;
using System;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// 需要有工具的一个角色选项的信息类
    /// </summary>
    public class InstanceRoleSelectItemViewModel : ViewModel
    {
        protected override void OnClean()
        {
            base.OnClean();
        }

        public event EventHandler<InstanceRoleSelectItemViewModel> RolSelectedChangedEvent;

        /// <summary>
        /// This sentinel level identifies the Everyone item by its CurrentLevel.
        /// </summary>
        public const int EveryoneLevel = 100;
        private DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole _InitRole { set; get; }

        public InstanceRoleSelectItemViewModel(DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole initRole, string name, int _currentLevel)
        {            
            Name = name;
            CurrentLevel = _currentLevel;
            _InitRole = initRole;
            // These assignments run before any handler is attached, so they raise no selection
            // event. Items start selected; a role is unchecked when its level number is above the
            // role's minimum. For example, a minimum of 5 unchecks level 10 but keeps levels 1 and
            // 5.
            if (CurrentLevel == EveryoneLevel)
            {
                IsSelected = initRole.Everyone;
            }
            else
            {
                if (CurrentLevel > _InitRole.HMIMinimumRoleLevel)
                {
                    IsSelected = false;
                }
            }
        }
        
        /// <summary>
        /// This method only ever disables role items. An item is switched off when no account is
        /// logged in, or when the current account's level number is at least the item's. For
        /// example, account level 5 disables items 1 and 5 but leaves item 10 as it was. The
        /// Everyone item is always enabled.
        /// </summary>
        public void UpdateEnable()
        {
            if (CurrentLevel == EveryoneLevel)
            {
                IsEnable = true;
            }
            else
            {
                var accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IAccountAuthorityService>();
                if (accountAuthorityService != null)
                {
                    if (accountAuthorityService.CurrentAccount == null)
                    {
                        IsEnable = false;
                    }
                    else
                    {
                        if (accountAuthorityService.CurrentAccount.AccountRole.Level >= CurrentLevel)
                        {
                            IsEnable = false;
                        }
                    }
                }
            }
        }
        private bool isEnable = true;
        public bool IsEnable
        {
            get { return isEnable; }
            set { isEnable = value; RaisePropertyChanged("IsEnable"); }
        }
        private bool isSelected = true;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // For the Everyone item, the shared role's Everyone flag is written first, so
                // handlers already see the updated flag.
                if (CurrentLevel == EveryoneLevel)
                {
                    this._InitRole.Everyone = value;
                }
                isSelected = value;
                RaisePropertyChanged("IsSelected");
                if (RolSelectedChangedEvent != null)
                {
                    RolSelectedChangedEvent(this, this);
                }
            }
        }

        public string Name { get; set; }


        public int CurrentLevel { get; set; }

    }
}
