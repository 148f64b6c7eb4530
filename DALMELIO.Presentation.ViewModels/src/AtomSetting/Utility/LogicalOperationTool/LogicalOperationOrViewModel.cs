/*
 * Wraps an OR operation item for the settings view, adding nothing to
 * TextButtonParameterItemViewModel, which receives the parent and item as given.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算Or运算
    /// </summary>
    public class LogicalOperationOrViewModel : TextButtonParameterItemViewModel
    {
        public LogicalOperationOrViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationOrItem operationItem) : base(parent, operationItem)
        {
        }
    }
}
