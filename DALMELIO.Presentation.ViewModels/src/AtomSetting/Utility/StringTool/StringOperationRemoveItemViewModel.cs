using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Remove operation: the text taken out of the input.
    /// </summary>
    public class StringOperationRemoveItemViewModel : StringOperationInputViewModel
    {
        public RefParameterItemFilterViewModel DelValueVm { get; }

        public StringOperationRemoveItemViewModel(AtomSettingStringToolViewModel parent, StringOperationRemoveItem stringOperationItem) : base(parent, stringOperationItem)
        {
            DelValueVm = new RefParameterItemFilterViewModel(this, stringOperationItem.OperationParameter.DelValue)
            {
                Description = "StringTool.Remove.DelValue"
            };
            Parameters.Add(DelValueVm);
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            if (DelValueVm.RefInputItemControlViewModel is RefParameterFilterRefItemControlViewModel refVm && refVm.InputText == changeArgs.OldName)
            {
                refVm.InputText = changeArgs.NewName;
            }
        }
    }
}
