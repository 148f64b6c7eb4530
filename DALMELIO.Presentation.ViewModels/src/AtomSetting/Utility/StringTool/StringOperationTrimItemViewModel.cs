using System;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Trim operation: which side, or which characters, are trimmed.
    /// </summary>
    public class StringOperationTrimItemViewModel : StringOperationInputViewModel
    {
        public ChoiceParameterItemViewModel TrimVm { get; }

        public StringOperationTrimItemViewModel(AtomSettingStringToolViewModel parent, StringOperationTrimItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringTrimParameter param = stringOperationItem.OperationParameter;
            TrimVm = new ChoiceParameterItemViewModel(this, param.Trim)
            {
                Description = "StringTool.Trim.TrimType",
                IsEditable = false
            };
            Parameters.Add(TrimVm);

            var choices = Enum.GetValues(typeof(StringTrimEnums)).Cast<StringTrimEnums>().Select(x => new TrimItemViewModel(x)).ToList<ElementViewModelBase>();
            TrimVm.Choices.AddRange(choices);
            TrimVm.Choices.SelectedItem = choices.FirstOrDefault(x => Equals(x.GetValue(), param.Trim.Value)) ?? choices.FirstOrDefault();
        }
    }

    public class TrimItemViewModel : ElementViewModel<StringTrimEnums>
    {
        public TrimItemViewModel(StringTrimEnums trim)
        {
            Value = trim;
            Description = $"StringTool.Trim.TrimType.{trim}";
        }
    }
}
