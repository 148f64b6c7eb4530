/*
 * Builds the view model for a case-conversion string operation: a single non-editable choice
 * parameter offering ToLower and ToUpper, preselected from the stored value and kept in step when
 * another output it names is renamed.
 */
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object

    public class StringeOperationCaseItemViewModel : StringOperationInputViewModel
    {
        #region 构造函数

        public ChoiceParameterItemViewModel CaseVm { get; }

        public StringeOperationCaseItemViewModel(AtomSettingStringToolViewModel parent, StringeOperationCaseItem stringOperationItem)
            : base(parent, stringOperationItem)
        {
            var @operator = stringOperationItem.OperationParameter;
            // 初始化功能类型
            CaseVm = new ChoiceParameterItemViewModel(this, @operator.Case)
            {
                Description = "StringTool.Case.CaseType",
                IsEditable = false
            };
            Parameters.Add(CaseVm);
            Init();
        }

        #endregion 构造函数

        #region 实现方法

        private void Init()
        {
            var choice = new ElementViewModelBase[]
            {
                new CaseItemViewModel(StringCaseEnums.ToLower),
                new CaseItemViewModel(StringCaseEnums.ToUpper)
            };
            CaseVm.Choices.AddRange(choice);
            var paramDescription = CaseVm.ParameterItem.Value.ToString();
            // Selects the choice whose Description contains the stored value's text, falling back
            // to the first. Example: a stored ToUpper gives "ToUpper", found in
            // "StringTool.Case.CaseType.ToUpper"; an unmatched value selects ToLower.
            CaseVm.Choices.SelectedItem = choice.FirstOrDefault(x => x.Description.Contains(paramDescription)) ?? choice.FirstOrDefault();
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            // Assigning through InputText reruns the choice lookup, so the new name is also
            // written to ParameterItem.Value.
            if (CaseVm.InputText == changeArgs.OldName)
            {
                CaseVm.InputText = changeArgs.NewName;
            }
        }

        #endregion 实现方法
    }

    public class CaseItemViewModel : ElementViewModel<StringCaseEnums>
    {
        public CaseItemViewModel(StringCaseEnums stringCase)
        {
            Value = stringCase;
            // The description is a key built from the enum name; for example, ToLower gives
            // "StringTool.Case.CaseType.ToLower".
            Description = $"StringTool.Case.CaseType.{stringCase}";
        }
    }

    #endregion Object
}
