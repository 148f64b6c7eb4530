/*
 * Builds the editor for an XOR operation with two bool-typed operands, each of which can either
 * reference a value or name another operation item. The operand editors are
 * RefParameterItemFilterViewModel instances whose inner control is a
 * RefParameterFilterRefItemControlViewModel. The overrides look into those controls for two jobs:
 * finding which operands point at a given operation item, and writing an item's new name into the
 * stored parameter when that item is renamed.
 */
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算XOR运算
    /// </summary>
    public class LogicalOperationXORViewModel : LogicalOperationItemViewModel
    {
        private XORParameter _xORParameter;

        public LogicalOperationXORViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationXORItem operationItem) : base(parent, operationItem)
        {
            // Kept so UpdateCustomReferenceName can later write straight into the model's RefItem.
            _xORParameter = operationItem.OperationParameter;
            RefCompareLeft = new RefParameterItemFilterViewModel(this, _xORParameter.RefCompareLeft)
            {
                Description = "LogicalOperation.NumCompare.RefCompareLeft"
            };
            RefCompareRight = new RefParameterItemFilterViewModel(this, _xORParameter.RefCompareRight)
            {
                Description = "LogicalOperation.NumCompare.RefCompareRight"
            };

            Parameters.Add(RefCompareLeft);
            Parameters.Add(RefCompareRight);
        }

        public RefParameterItemFilterViewModel RefCompareLeft { get; }
        public RefParameterItemFilterViewModel RefCompareRight { get; }
        /// <summary>
        /// Returns the operands that name operationItemVM in custom mode, left before right; an
        /// empty list means neither does. Example: if only the right operand has the item selected,
        /// the result holds just RefCompareRight.
        /// </summary>
        public override IList<RefParameterItemFilterViewModel> GetCustomReferenceVM(LogicalOperationItemViewModel operationItemVM)
        {
            var refParameters = new List<RefParameterItemFilterViewModel>();
            if (CheckCustomReference(RefCompareLeft, operationItemVM))
            {
                refParameters.Add(RefCompareLeft);
            }

            if (CheckCustomReference(RefCompareRight, operationItemVM))
            {
                refParameters.Add(RefCompareRight);
            }

            return refParameters;
        }

        /// <summary>
        /// Writes newName into the stored RefItem.CustomValue of each operand whose control has
        /// itemVM selected; unlike CheckCustomReference, it does not look at IsReferenceMode. An
        /// operand whose control is of another type is skipped.
        /// </summary>
        public override void UpdateCustomReferenceName(LogicalOperationItemViewModel itemVM, string newName)
        {
            var leftCustomEditor = RefCompareLeft.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (leftCustomEditor != null && leftCustomEditor.SelectedOperationItem == itemVM)
            {
                _xORParameter.RefCompareLeft.RefItem.CustomValue = newName;
            }
            var rightCustomEditor = RefCompareRight.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (rightCustomEditor != null && rightCustomEditor.SelectedOperationItem == itemVM)
            {
                _xORParameter.RefCompareRight.RefItem.CustomValue = newName;
            }
        }

        /// <summary>
        /// True only when the operand's control is the filter kind, is in custom rather than
        /// reference mode, has a selected item, and that item is operationItemVM.
        /// </summary>
        private bool CheckCustomReference(RefParameterItemFilterViewModel filtervm, LogicalOperationItemViewModel operationItemVM)
        {
            var result = false;
            var refFilter = filtervm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if(refFilter != null && !refFilter.IsReferenceMode && refFilter.SelectedOperationItem != null)
            {
                result = operationItemVM == refFilter.SelectedOperationItem;
            }
            return result;
        }
    }
}
