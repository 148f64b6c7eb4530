/*
 * View model for the descending-order collection operation; it adds no parameters and passes its
 * arguments straight to the base constructor.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class CollectiveOperationDescendingOrderViewModel : CollectiveOperationItemViewModel
    {
        public CollectiveOperationDescendingOrderViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationDescendingOrderItem operationItem) : base(parent, operationItem)
        {
        }
    }
}
