using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算And运算; like Or, its operands are edited in a dialog and shown as one line.
    /// </summary>
    public class LogicalOperationAndViewModel : TextButtonParameterItemViewModel
    {
        public LogicalOperationAndViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationAndItem operationItem) : base(parent, operationItem)
        {
        }
    }
}
