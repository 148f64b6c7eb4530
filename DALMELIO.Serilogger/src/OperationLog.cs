/*
 * Operation log of the application. It writes user actions and parameter changes as lines tagged
 * with the current account name and a module-operation title, and uses the file, display and event
 * handling of ZalnovioLogBase. Its ID is fixed to OperationLog, and its files go under the
 * OperationLog type folder.
 */
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Serilogger
{
    /// <summary>
    /// 操作日志对象
    /// </summary>
    public class OperationLog : ZalnovioLogBase, IOperationLog
    {
        private IAccountAuthorityService _accountAuthorityService;
        private string _oldValueDisplayName;
        private string _newValueDisplayName;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OperationLog(SeriloggerConfig logConfig) : base(logConfig, "OperationLog")
        {
            _accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            ID = "OperationLog";
            // The logger does not exist yet, so setting DisplayName here only stores the name.
            DisplayName = TranslateHelper.Translate("Log.OperationLog");
            _oldValueDisplayName = TranslateHelper.Translate("Log.OldValue");
            _newValueDisplayName = TranslateHelper.Translate("Log.NewValue");
        }

        #region public

        /// <summary>
        /// 记录Recipe参数改变日志
        /// </summary>
        public void WriteLog(string moduleName, string operationName, string operationInfo, object oldValue, object newValue)
        {
            var message = operationInfo;
            // Example: info "Exposure" with old value 10 and new value null gives
            // "Exposure,<Old>:10,<New>:null", with translated labels. When both values are null,
            // only the info is kept.
            if (oldValue != null || newValue != null)
            {
                message = $"{message},{_oldValueDisplayName}:{(oldValue == null ? "null": oldValue)},{_newValueDisplayName}:{(newValue == null ? "null" : newValue)}";
            }

            var title1 = $"{moduleName}-{operationName}";
            // The account name fills the first title slot and "module-operation" the second,
            // giving lines like "admin  Recipe-Save  Exposure". With no current account, the first
            // slot is empty.
            WriteLog(message, _accountAuthorityService.CurrentAccount?.Name, title1);
        }

        /// <summary>
        /// 记录操作日志
        /// </summary>
        public void WriteOperationLog(string moduleName, string operationName, string operationInfo)
        {
            var message = operationInfo;
            var title1 = $"{moduleName}-{operationName}";
            WriteLog(message, _accountAuthorityService.CurrentAccount?.Name, title1);
        }

        #endregion public
    }
}
