/*
 * Builds the editor for a string comparison: a left operand, a comparison symbol and a right
 * operand, taken from the operation's parameter and added to Parameters in that order. Unlike the
 * numeric comparison, the operands are plain reference editors with no calculator.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    /// <summary>
    /// 逻辑运算字符串比较运算
    /// </summary>
    public class LogicalOperationStringCompareViewModel : LogicalOperationItemViewModel
    {
        public LogicalOperationStringCompareViewModel(AtomSettingLogicalOperationViewModel parent, LogicalOperationStringCompareItem operationItem) : base(parent, operationItem)
        {
            var parameter = operationItem.OperationParameter;
            // Each operand gets a fresh list with only typeof(object) as its compatible type,
            // where the numeric comparison passes its list of numeric types.
            RefCompareLeft = new RefParameterItemViewModel(this, parameter.RefCompareLeft, new List<Type>() { typeof(object) })
            {
                Description = "LogicalOperation.StringCompare.RefCompareLeft"
            };
            CompareSymbol = new StringCompareParameterItemViewModel(this, parameter.CompareSymbol)
            {
                Description = "LogicalOperation.StringCompare.CompareSymbol"
            };
            RefCompareRight = new RefParameterItemViewModel(this, parameter.RefCompareRight, new List<Type>() { typeof(object) })
            {
                Description = "LogicalOperation.StringCompare.RefCompareRight"
            };

            Parameters.Add(RefCompareLeft);
            Parameters.Add(CompareSymbol);
            Parameters.Add(RefCompareRight);
        }

        public RefParameterItemViewModel RefCompareLeft { get; }
        public StringCompareParameterItemViewModel CompareSymbol { get; }
        public RefParameterItemViewModel RefCompareRight { get; }
    }
}
