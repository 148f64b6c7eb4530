/*
 * Backs the dialog for editing an existing VPAccount. Initialize copies the account into the
 * inherited fields and keeps the same instance in _account. That instance is the original for the
 * name check, and it is also the object that ToVPAccount writes the edits into and returns. A new
 * password is entered separately in NewPassword and replaces the stored one only when it is
 * non-empty.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using System.Text.RegularExpressions;
using System;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    public class EditableAccountViewModel : AccountViewModel
    {
        #region Properties

        /// <summary>
        /// This is the caller's own object, not a copy, so ToVPAccount changes it in place and
        /// returns it.
        /// </summary>
        VPAccount _account;//缓存一份源始更改数据
        private string _newPassword;

        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                // Uses the same pattern as Password: a rejected value keeps the previous new
                // password and only sets the warning. NewPassword is not recorded in
                // ChangedProperties.
                Regex regex = new Regex(@"^[0-9a-zA-Z@_.-|#$%&]*$");
                if (value == null)
                {
                    _newPassword = value;
                    RaisePropertyChanged("NewPassword");
                    WarnningText = string.Empty;
                }
                if (value != null)
                {
                    if (regex.IsMatch(value))
                    {
                        _newPassword = value;
                        RaisePropertyChanged("NewPassword");
                        WarnningText = string.Empty;
                    }
                    else
                    {
                        WarnningText = TranslateHelper.Translate("Account.ValidationResult");
                    }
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
                var state = accountAuthorityService.CheckAccountNameAllowabel(Name, out errMessage);
                // A rejected name is ignored when it equals the loaded account's own name, so an
                // unchanged name never produces a warning.
                if (!state && (Name != _account.Name))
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
                WarnningText = "Error";
            }
        }

        #region Methods

        /// <summary>
        /// 初始化对象
        /// </summary>
        public void Initialize(VPAccount account,bool clearChangeHistory = true)
        {
            // This must be assigned before any other property, because the Name setter calls
            // UpdateNameState, which reads _account.Name.
            _account = account;
            ACCID = account.ID;
            WarnningText = string.Empty;
            Name = account.Name;
            RoleName = account.AccountRole.Name;
            VPAccountDescription = account.Description;
            // Password is first set empty and later set to the stored password, while
            // passwordCache keeps the original for Check to compare against.
            Password = string.Empty;
            NewPassword = string.Empty;
            passwordCache = account.Password;
            ExternalID = account.ExternalID;
            Enabled = account.Enabled;
            Forbidden = account.Forbidden;
            UseExternalID = account.UseExternalID;
            Password = account.Password;
            // Every setter above marks ChangedProperties, so by default the history is cleared to
            // leave only the user's later edits; pass false to keep those marks.
            if (clearChangeHistory)
            {
                ChangedProperties.Clear();
            }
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

            _account.Name = Name;
            _account.Description = VPAccountDescription;
            _account.Password = Password;
            _account.ExternalID = ExternalID;
            _account.Enabled = Enabled;
            _account.Forbidden = Forbidden;
            _account.UseExternalID = UseExternalID;
            // CreateTime is filled in only for an account that never had one.
            if (_account.CreateTime == default(DateTime)) _account.CreateTime = DateTime.Now;

            var accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            if (accountAuthorityService != null)
            {
                var role = accountAuthorityService.GetRoleByName(RoleName);
                _account.AccountRole = role;
            }

            // A non-empty NewPassword overrides the Password copied above; for example, Password
            // "abc" with NewPassword "xyz" stores "xyz".
            if (NewPassword != string.Empty)
            {
                _account.Password = NewPassword;
            }
            return _account;
        }

        /// <summary>
        /// 验证对象信息
        /// </summary>
        public override bool Check()
        {
            return ((Password == passwordCache) || (NewPassword == string.Empty)) && WarnningText == "";
        }

        #endregion
    }
}
