/*
 * View model for the ascending-order collection operation; it adds no parameters and passes its
 * arguments straight to the base constructor.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class CollectiveOperationAscendingOrderViewModel : CollectiveOperationItemViewModel
    {
        public CollectiveOperationAscendingOrderViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationAscendingOrderItem operationItem) : base(parent, operationItem)
        {
        }
    }
}
