/*
 * Builds the editor for a numeric comparison in a logical operation: a left operand, a comparison
 * symbol and a right operand. Each part is wrapped as a parameter view model and added to the
 * inherited Parameters list in that order. Both operands take their reference from the operation's
 * parameter. Each operand also carries its own calculator setting, so a constant can be computed
 * in place of a referenced value.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.AtomSetting.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算数值比较运算
    /// </summary>
    public class LogicalOperationNumericCompareViewModel : LogicalOperationItemViewModel
    {
        private IList<Type> _compatibleTypes;

        public LogicalOperationNumericCompareViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationNumericCompareItem operationItem) : base(parent, operationItem)
        {
            var parameter = operationItem.OperationParameter;
            // The six numeric types passed to both operand editors as their compatible types; both
            // editors share this one list instance.
            _compatibleTypes = new List<Type>()
            {
                typeof(int), typeof(double),typeof(decimal),typeof(UInt32), typeof(Int64),typeof(Single)
            };
            RefCompareLeft = new OpenCalculatorRefParameterItemViewModel(this, parameter.CalculatorSettingLeft, parameter.RefCompareLeft, _compatibleTypes)
            {
                Description = "LogicalOperation.NumCompare.RefCompareLeft"
            };

            CompareSymbol = new NumericCompareParameterItemViewModel(this, parameter.CompareSymbol)
            {
                Description = "LogicalOperation.StringCompare.CompareSymbol"
            };

            RefCompareRight = new OpenCalculatorRefParameterItemViewModel(this, parameter.CalculatorSettingRight, parameter.RefCompareRight, _compatibleTypes)
            {
                Description = "LogicalOperation.NumCompare.RefCompareRight"
            };

            // The add order fixes the parts' order in Parameters: left, symbol, right.
            Parameters.Add(RefCompareLeft);
            Parameters.Add(CompareSymbol);
            Parameters.Add(RefCompareRight);
        }

        public OpenCalculatorRefParameterItemViewModel RefCompareLeft { get; }
        public NumericCompareParameterItemViewModel CompareSymbol { get; }
        public OpenCalculatorRefParameterItemViewModel RefCompareRight { get; }
    }
}
