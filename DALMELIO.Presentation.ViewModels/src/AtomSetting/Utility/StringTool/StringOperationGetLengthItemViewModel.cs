/*
 * Get-length operation whose only setting is the shared input reference inherited from its base
 * view model.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    public class StringOperationGetLengthItemViewModel: StringOperationInputViewModel
    {
        public StringOperationGetLengthItemViewModel(AtomSettingStringToolViewModel parent, StringOperationGetLengthItem stringOperationItem) : base(parent, stringOperationItem)
        {
        }
    }
}
