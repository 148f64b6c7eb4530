using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Split operation: a separator, chosen from the common ones or typed, and the index of the
    /// part to take.
    /// </summary>
    public class StringOperationSplitItemViewModel : StringOperationInputViewModel
    {
        public ChoiceParameterItemViewModel SplitVm { get; }
        public RefParameterItemViewModel IndexVm { get; }

        public StringOperationSplitItemViewModel(AtomSettingStringToolViewModel parent, StringOperationSplitItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringSplitParameter param = stringOperationItem.OperationParameter;
            SplitVm = new ChoiceParameterItemViewModel(this, param.Split)
            {
                Description = "StringTool.Split.Split",
                IsEditable = true
            };
            IndexVm = new RefParameterItemViewModel(this, param.Index, false)
            {
                Description = "StringTool.Split.Index"
            };
            Parameters.Add(SplitVm);
            Parameters.Add(IndexVm);

            var choices = StringSplitParameter.SpiltStrs.Select(x => new ElementStringVM { Value = x, Description = x }).ToList<ElementViewModelBase>();
            SplitVm.Choices.AddRange(choices);
            SplitVm.Choices.SelectedItem = choices.FirstOrDefault(x => Equals(x.GetValue(), param.Split.Value));
        }
    }
}
