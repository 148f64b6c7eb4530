/*
 * Base for string operations that read one input string: it wraps the operation's Input parameter
 * in a filtered reference view model. Deleting releases the input's reference and those of every
 * reference parameter in Parameters. Updating references and cleaning handle the input before the
 * base, and renaming another operation's output updates input text that shows the old name.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class StringOperationInputViewModel : StringOperationItemViewModel
    {
        public RefParameterItemFilterViewModel InputVm { get; private set; }

        public StringOperationInputViewModel(AtomSettingStringToolViewModel parent, IStringOperationItem stringOperationItem) : base(parent, stringOperationItem)
        {
            // Assumes the operation's parameter exposes an Input; subclasses add their own
            // parameters after this constructor runs.
            IStringOperationInputParameter param = StringOperationItem.OperationParameter as IStringOperationInputParameter;
            InputVm = new RefParameterItemFilterViewModel(this, param.Input);
        }

        public override void Ondeleted()
        {
            // The input's reference is released only when its parameter is a string reference
            // parameter.
            RefParameterItem<string> convertParam = InputVm.ParameterItem as RefParameterItem<string>;
            if (convertParam != null)
            {
                Parent.StringToolAtomSetting.RemoveReference(convertParam.RefItem);
            }
            foreach (var param in Parameters.Items)
            {
                var refParam = param as RefParameterItemViewModel;
                if (refParam != null)
                {
                    Parent.StringToolAtomSetting.RemoveReference(refParam.RefInputItemControlViewModel.RefItem);
                }
            }
        }

        public override void UpdateRef()
        {
            // The input is refreshed before the base updates the rest.
            InputVm.UpdateRef();
            base.UpdateRef();
        }
        protected override void OnClean()
        {
            InputVm.Clean();
            base.OnClean();
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            RefParameterFilterRefItemControlViewModel refVm = InputVm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (refVm != null && refVm.InputText == changeArgs.OldName)
            {
                refVm.InputText = changeArgs.NewName;
            }
        }
    }
}
