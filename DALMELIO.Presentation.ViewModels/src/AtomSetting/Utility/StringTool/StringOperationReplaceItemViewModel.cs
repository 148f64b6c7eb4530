using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Replace operation: the text to look for and the text put in its place.
    /// </summary>
    public class StringOperationReplaceItemViewModel : StringOperationInputViewModel
    {
        public RefParameterItemFilterViewModel OldValueVm { get; }
        public RefParameterItemFilterViewModel NewValueVm { get; }

        public StringOperationReplaceItemViewModel(AtomSettingStringToolViewModel parent, StringeOperationReplaceItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringReplaceParameter param = stringOperationItem.OperationParameter;
            OldValueVm = new RefParameterItemFilterViewModel(this, param.OldValue)
            {
                Description = "StringTool.Replace.OldValue"
            };
            NewValueVm = new RefParameterItemFilterViewModel(this, param.NewValue)
            {
                Description = "StringTool.Replace.NewValue"
            };
            Parameters.Add(OldValueVm);
            Parameters.Add(NewValueVm);
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            foreach (var vm in new[] { OldValueVm, NewValueVm })
            {
                if (vm.RefInputItemControlViewModel is RefParameterFilterRefItemControlViewModel refVm && refVm.InputText == changeArgs.OldName)
                {
                    refVm.InputText = changeArgs.NewName;
                }
            }
        }
    }
}
