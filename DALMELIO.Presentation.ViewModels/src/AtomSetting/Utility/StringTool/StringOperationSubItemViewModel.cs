using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Substring operation: start index and length.
    /// </summary>
    public class StringOperationSubItemViewModel : StringOperationInputViewModel
    {
        public RefParameterItemViewModel StartIndexVm { get; }
        public RefParameterItemViewModel LengthVm { get; }

        public StringOperationSubItemViewModel(AtomSettingStringToolViewModel parent, StringOperationSubItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringSubParameter param = stringOperationItem.OperationParameter;
            StartIndexVm = new RefParameterItemViewModel(this, param.StartIndex, false)
            {
                Description = "StringTool.SubString.StartIndex"
            };
            LengthVm = new RefParameterItemViewModel(this, param.Length, false)
            {
                Description = "StringTool.SubString.Length"
            };
            Parameters.Add(StartIndexVm);
            Parameters.Add(LengthVm);
        }
    }
}
