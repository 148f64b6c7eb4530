using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算Not运算: one boolean operand, taken from a reference or an earlier step.
    /// </summary>
    public class LogicalOperationNotViewModel : LogicalOperationItemViewModel
    {
        private NotParameter _notParameter;

        public LogicalOperationNotViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationNotItem operationItem) : base(parent, operationItem)
        {
            _notParameter = operationItem.OperationParameter;
            RefItem = new RefParameterItemFilterViewModel(this, _notParameter.RefItem)
            {
                Description = "LogicalOperation.Not.RefItem"
            };
            Parameters.Add(RefItem);
        }

        public RefParameterItemFilterViewModel RefItem { get; }

        public override IList<RefParameterItemFilterViewModel> GetCustomReferenceVM(LogicalOperationItemViewModel operationItemVM)
        {
            var refParameters = new List<RefParameterItemFilterViewModel>();
            var refFilter = RefItem.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (refFilter != null && !refFilter.IsReferenceMode && refFilter.SelectedOperationItem != null && refFilter.SelectedOperationItem == operationItemVM)
            {
                refParameters.Add(RefItem);
            }
            return refParameters;
        }

        public override void UpdateCustomReferenceName(LogicalOperationItemViewModel itemVM, string newName)
        {
            var customEditor = RefItem.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (customEditor != null && customEditor.SelectedOperationItem == itemVM)
            {
                _notParameter.RefItem.RefItem.CustomValue = newName;
            }
        }
    }
}
