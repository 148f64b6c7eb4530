/*
 * Backs the dialog for creating a new account. Initialize resets every field to defaults for a
 * fresh entry, the account service checks the name on each change, and a confirmation password is
 * compared with Password. Check allows submission only when the passwords match, are non-empty and
 * no warning is shown. ToVPAccount then builds a new VPAccount and looks up the role object by
 * name.
 */
using System.Collections.ObjectModel;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using System;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    public class CreateableAccountViewModel : AccountViewModel
    {
        private string _checkPassword;
        #region Properties

        /// <summary>
        /// 确认密码
        /// </summary>
        public string CheckPassword
        {
            get { return _checkPassword; }
            set
            {
                _checkPassword = value;
                RaisePropertyChanged("CheckPassword");
                // Only this confirmation setter compares the two passwords; changing Password
                // afterwards does not refresh this warning.
                if (CheckPassword != Password)
                {
                    WarnningText = TranslateHelper.Translate("Account.CreateableAccountViewModel.CheckPassword");
                }
                else
                {
                    WarnningText = "";
                }
            }
        }
        #endregion

        //账号名称状态解析
        public override void UpdateNameState()
        {

            var accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            if (accountAuthorityService != null)
            {
                string errMessage;
                // The service returns false with a message when the name is not allowed; the
                // message becomes the warning, and success clears any warning.
                var state = accountAuthorityService.CheckAccountNameAllowabel(Name, out errMessage);
                if (!state)
                {
                    WarnningText = errMessage;
                }
                else
                {
                    WarnningText = "";
                }
            }
            else
            {
                // Without the service the name cannot be checked, so a fixed warning keeps Check
                // from passing.
                WarnningText = "Error";
            }
        }
        #region Methods

        /// <summary>
        /// 初始化对象
        /// </summary>
        public void Initialize(ObservableCollection<string> RoleNames)
        {
            ACCID = null;
            CheckPassword = string.Empty;
            WarnningText = string.Empty;
            Name = TranslateHelper.Translate("Account.CreateableAccountViewModel.NewUser");
            // Defaults to the first role name, or null when the list is empty.
            RoleName = RoleNames.FirstOrDefault();
            VPAccountDescription = "...";
            // Password is assigned after Name, and an empty string passes the password pattern, so
            // this clears any warning the default name produced.
            Password = string.Empty;
            ExternalID = string.Empty;
            Enabled = true;
            Forbidden = false;
            UseExternalID = false;
        }

        /// <summary>
        /// 装换为VPAccout对象
        /// </summary>
        /// <returns></returns>
        public VPAccount ToVPAccount()
        {
            if (this == null)
            {
                return null;
            }

            var account = new VPAccount
            {
                Name = Name,
                Description = VPAccountDescription,
                Password = Password,
                ExternalID = ExternalID,
                Enabled = Enabled,
                Forbidden = Forbidden,
                UseExternalID = UseExternalID,
                CreateTime = DateTime.Now
            };

            var accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            if (accountAuthorityService != null)
            {
                // When the service is missing, AccountRole is left unset on the new account.
                var role = accountAuthorityService.GetRoleByName(RoleName);
                account.AccountRole = role;
            }


            return account;
        }

        /// <summary>
        /// 验证对象信息
        /// </summary>
        public override bool Check()
        {
            var result = (Password == CheckPassword) && (Password != string.Empty)
                && WarnningText == "";
            return result;
        }
      
        #endregion
    }
}
