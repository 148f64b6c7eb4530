/*
 * Edits an insert operation: besides the inherited input, it has a start index and a value to
 * insert, added to Parameters in that order. When another operation's output is renamed, either
 * field's text that still equals the old name is replaced, but only for fields whose input control
 * is the filtered kind.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class StringOperationInsertItemViewModel:StringOperationInputViewModel
    {
        public RefParameterItemFilterViewModel InsertValueVm { get; }
        public RefParameterItemViewModel StartIndexVm { get; }

        public StringOperationInsertItemViewModel(AtomSettingStringToolViewModel parent, StringOperationInsertItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringInsertParameter param = stringOperationItem.OperationParameter;

            // The start index uses the plain reference view model, while the inserted value uses
            // the filtered one.
            StartIndexVm = new RefParameterItemViewModel(this, param.StartIndex, false)
            {
                Description = "StringTool.Insert.StartIndex"
            };

            InsertValueVm = new RefParameterItemFilterViewModel(this, param.InsertValue)
            {
                Description = "StringTool.Insert.InsertValue"
            };

            Parameters.Add(StartIndexVm);
            Parameters.Add(InsertValueVm);
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            RefParameterFilterRefItemControlViewModel refVm = InsertValueVm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (refVm != null && refVm.InputText == changeArgs.OldName)
            {
                refVm.InputText = changeArgs.NewName;
            }
            // The start index is renamed only if its control is the filtered kind; otherwise the
            // cast yields null and it is skipped.
            RefParameterFilterRefItemControlViewModel refVm2 = StartIndexVm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (refVm2 != null && refVm2.InputText == changeArgs.OldName)
            {
                refVm2.InputText = changeArgs.NewName;
            }
        }
    }
}
