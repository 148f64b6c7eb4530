/*
 * Represents one system authority as a check box for a role, and keeps the role's RoleAuthorities
 * list in step with the check state. The constructor derives the initial state from the list, and
 * each later change adds the authority to the list or removes it.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    public class SystemAuthorityItemViewModel : ViewModel
    {
        private SystemAuthorities authorName;
        public SystemAuthorities AuthorName
        {
            get { return authorName; }
            set
            {
                authorName = value;
                RaisePropertyChanged("AuthorName");
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
                // This runs even when the value is unchanged, which UpdateRoleAuthor tolerates.
                UpdateRoleAuthor(IsSelected);
            }
        }

        /// <summary>
        /// Adds the authority only when it is absent and removes it only when it is present, so
        /// this method never adds a second copy, and setting the same state twice changes nothing.
        /// </summary>
        public void UpdateRoleAuthor(bool state)
        {
            //如果未包含该权限，则老老实实添加
            if (!this.VProle.RoleAuthorities.Contains(AuthorName))
            {
                if (state)
                {
                    this.VProle.RoleAuthorities.Add(AuthorName);
                }
            }
            //如果有，且需要去除
            if (this.VProle.RoleAuthorities.Contains(AuthorName) && !state)
            {
                this.VProle.RoleAuthorities.Remove(AuthorName);
            }
        }

        public VPRole VProle { get; set; }

        public SystemAuthorityItemViewModel(VPRole role, SystemAuthorities authority)
        {
            // VProle must be set before IsSelected, because that setter writes into the role's
            // RoleAuthorities.
            this.VProle = role;
            this.AuthorName = authority;
            if (this.VProle.RoleAuthorities.Contains(AuthorName))
            {
                IsSelected = true;
            }
            else
            {
                IsSelected = false;
            }
        }
    }
}
