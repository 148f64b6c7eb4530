/*
 * View model for the clear collection operation; it adds no parameters and passes its arguments
 * straight to the base constructor.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class CollectiveOperationClearViewModel : CollectiveOperationItemViewModel
    {
        public CollectiveOperationClearViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationClearItem operationItem) : base(parent, operationItem)
        {
        }
    }
}
