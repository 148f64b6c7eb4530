/*
 * Holds the editable fields of a user account shown in an account dialog, and raises a change
 * notification for each one. Most setters also mark an entry in ChangedProperties, keyed by a
 * translated label, so callers can see which fields were touched. Assigning Name runs the
 * subclass's UpdateNameState, and password assignments are filtered by a pattern. Both report
 * problems through the single WarnningText property, which the subclasses' Check methods require
 * to be empty.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    /// <summary>
    /// 账号界面基类
    /// </summary>
    public abstract class AccountViewModel : ViewModel
    {
        #region  Data
        private string _accId;
        private string _name;
        private string _roleName;
        private string _vPAccountDescription;
        private string _password;
        private string _externalID;
        private bool _enabled;
        private bool _forbidden;
        private bool useExternalID;
        private string _warnningText;
        /// <summary>
        /// Entries are only ever set to true here, so a key is present once its setter has run at
        /// least once. Keys are translated display labels rather than property names, except
        /// ExternalID, so the key strings depend on the active translation.
        /// EditableAccountViewModel.Initialize clears the dictionary after loading an account,
        /// because loading goes through these same setters.
        /// </summary>
        public Dictionary<string,bool> ChangedProperties = new Dictionary<string,bool>();
        #endregion

        #region  Properties

        /// <summary>
        /// Id号
        /// </summary>
        public string ACCID
        {
            get { return _accId; }
            set
            {
                _accId = value;
                RaisePropertyChanged("ACCID");
            }
        }
        /// <summary>
        /// 账号名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
                // Runs on every assignment, including those made by Initialize, so the subclass's
                // name check sets WarnningText before the change is recorded.
                UpdateNameState();
                ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.UserName")] = true;
            }
        }

        /// <summary>
        /// 角色
        /// </summary>
        public string RoleName
        {
            get { return _roleName; }
            set
            {
                _roleName = value;
                RaisePropertyChanged("RoleName");
                ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Role")] = true;
            }
        }
        /// <summary>
        /// 账号描述
        /// </summary>
        public string VPAccountDescription
        {
            get { return _vPAccountDescription; }
            set
            {
                _vPAccountDescription = value;
                RaisePropertyChanged("VPAccountDescription");
                ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Description")] = true;
            }
        }

        /// <summary>
        /// 原密码缓存
        /// </summary>
        public string passwordCache = "";
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {

                // The pattern is rebuilt on every assignment, and a string is accepted only if it
                // matches in full.
                Regex regex = new Regex(@"^[0-9a-zA-Z@_.-|#$%&]*$");
                if (value == null)
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                    WarnningText = string.Empty;
                    ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Edit.Password")] = true;
                }
                // A matching value is stored, marked changed and clears the warning, then the
                // setter returns early. A non-matching value leaves the stored password in place,
                // raises no notification for Password and only sets the translated validation
                // warning.
                if (value != null && regex.IsMatch(value))
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                    WarnningText = string.Empty;
                    ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Edit.Password")] = true;
                    return;
                }
                WarnningText = TranslateHelper.Translate("Account.ValidationResult");
            }

        }
        /// <summary>
        /// 外部ID
        /// </summary>
        public string ExternalID
        {
            get { return _externalID; }
            set
            {
                _externalID = value;
                RaisePropertyChanged("ExternalID");
                // Unlike the other tracked fields, this one is keyed by the literal property name
                // rather than a translated label.
                ChangedProperties["ExternalID"] = true;
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged("Enabled");
                ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Enabled")] = true;
            }
        }
        /// <summary>
        /// 禁止
        /// </summary>
        public bool Forbidden
        {
            get { return _forbidden; }
            set
            {
                _forbidden = value;
                RaisePropertyChanged("Forbidden");
                ChangedProperties[TranslateHelper.Translate("AccountAuthoritySetting.Enabel")] = true;
            }
        }
        /// <summary>
        /// 使用外部ID
        /// </summary>
        public bool UseExternalID
        {
            get { return useExternalID; }
            set
            {
                // UseExternalID is not recorded in ChangedProperties.
                useExternalID = value;
                RaisePropertyChanged("UseExternalID");
            }
        }
      
        /// <summary>
        /// 验证提示
        /// </summary>
        public string WarnningText
        {
            get { return _warnningText; }
            set
            {
                // The name, password and confirmation checks all write here, so whichever check
                // ran last decides the text, and Check treats an empty string as valid.
                _warnningText = value;
                RaisePropertyChanged("WarnningText");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 验证对象信息
        /// </summary>
        public abstract bool Check();

        /// <summary>
        /// 更新账号名称状态
        /// </summary>
        public abstract void UpdateNameState();


        #endregion
    }
}
