/*
 * Wraps one condition string of an HMIVariableEnumInputSetting so it can be edited in place. An
 * edit is trimmed and checked before it is accepted. An accepted edit replaces the old text at the
 * same position in the setting's Conditions list, which keeps the wrapper and the setting in step
 * by value. A rejected edit leaves the stored text unchanged but still raises the change
 * notification.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class ConditionViewMode: ViewModel
    {
        private string _condition;
        HMIVariableEnumInputSetting _setting;
        public ConditionViewMode(string condition, HMIVariableEnumInputSetting setting) {
            _setting = setting;
            _condition = condition;
        }
        public string Condition
        {
            get => _condition;
            set
            {
                if (_condition != value)
                {
                    if (value is null)
                    {
                        value = string.Empty;
                    }
                    var condition = value.Trim();
                    if (CheckCondition(condition))
                    {
                        // The old text is found by value. With conditions ["A","B"], editing "B"
                        // to " C " stores the trimmed "C" at index 1. If the old text is no longer
                        // in the list, only the local field changes.
                        var index = _setting.Conditions.IndexOf(_condition);
                        if (index >= 0)
                        {
                            _setting.Conditions[index] = condition;
                        }
                        _condition = condition;
                    }
                    // This is raised even when the check fails, so a binding re-reads the text
                    // that was kept.
                    RaisePropertyChanged(nameof(Condition));
                }
            }
        }
        /// <summary>
        /// 检查condition是否符合当前条件
        /// </summary>
        /// <returns>true:符合要求 false:不符合</returns>
        private bool CheckCondition(string newCondition)
        {
            var result = true;
            if (string.IsNullOrWhiteSpace(newCondition))
            {
                result = false;
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "HMI.VariableEnum.ConditionEmpty",MessageBoxButtonEnum.OK);
            }
           
            // Both checks run independently, so an empty value can also be reported as existing if
            // the list already holds an empty string.
            if (_setting.Conditions.Count(c => c.Equals(newCondition)) > 0)
            {
                result = false;
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "HMI.VariableEnum.ConditionExisted");
            }
            return result;
        }
    }
}
