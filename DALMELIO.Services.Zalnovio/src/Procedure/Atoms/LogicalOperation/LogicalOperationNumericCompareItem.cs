/*
 * Defines a step that compares a left and a right number and yields a boolean. Each side comes
 * from its bound reference when there is one, and otherwise from that side's calculator setting.
 * Both sides are turned into text, parsed as decimal and compared with the symbol read from the
 * CompareSymbol parameter. Validation checks both side references and turns any exception into
 * false. Parse errors and unreadable values reach the base Execute, which marks the step Failed.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    /// <summary>
    /// Compares two decimal values with the symbol held in CompareSymbol.
    /// </summary>
    public class LogicalOperationNumericCompareItem : LogicalOperationItemBase
    {
        /// <summary>
        /// The base constructor reads the DefaultName override, so a new step starts named NumBool.
        /// It also calls CreateParameter to build the NumericCompareParameter before this
        /// constructor body runs.
        /// </summary>
        public LogicalOperationNumericCompareItem(AtomLogicalOperationToolSetting atomSetting) : base(atomSetting, LogicalOperationMethodEnums.NumericCompare)
        {
        }

        public new NumericCompareParameter OperationParameter
        {
            get => (NumericCompareParameter)base.OperationParameter;
            set => base.OperationParameter = value;
        }

        public override string DefaultName => "NumBool";

        public override bool CheckValid()
        {
            bool valid = true;
            try
            {
                // Both side references must validate. The && skips the right side once the left
                // fails. An exception from either lookup is logged and gives false instead of
                // propagating.
                valid = AtomSetting.ValidateRefItem(OperationParameter.RefCompareLeft.RefItem) && AtomSetting.ValidateRefItem(this.OperationParameter.RefCompareRight.RefItem);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("LogicalOperationNumericCompareItem CheckValid Faild:", ex);
                valid = false;
            }

            return valid;
        }
        protected override IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new NumericCompareParameter(atom, this);
        }
        /// <summary>
        /// Settings are copied through Serialize and Deserialize, then the parameter is replaced by
        /// a clone. Clone_ChangeInfo sets the new sequence and a name built from this one.
        /// </summary>
        public override IOperationItem Clone(int squence)
        {
            var item = new LogicalOperationNumericCompareItem(AtomSetting);
            var ele = this.Serialize();
            item.Deserialize(ele);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as NumericCompareParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        protected override bool OnExecute()
        {
            bool result = false;

            try
            {

                // Both sides are parsed as decimal, so null or non-numeric text throws. The
                // exception is rethrown and Execute records it as Failed.
                string leftVal = GetValue(OperationParameter.RefCompareLeft, this.OperationParameter.CalculatorSettingLeft)?.ToString();
                string rightVal = GetValue(this.OperationParameter.RefCompareRight, this.OperationParameter.CalculatorSettingRight)?.ToString();

                decimal l = decimal.Parse(leftVal);
                decimal r = decimal.Parse(rightVal);

                // The symbol is read through GetParameterValue and must match one of the six texts
                // exactly. A null value throws here. Example: l = 2.5, r = 3 and "≤" give true.
                switch (GetParameterValue(OperationParameter.CompareSymbol).ToString())
                {
                    case "=":
                        result = l == r;
                        break;
                    case "≠":
                        result = l != r;
                        break;
                    case ">":
                        result = l > r;
                        break;
                    case "<":
                        result = l < r;
                        break;
                    case "≥":
                        result = l >= r;
                        break;
                    case "≤":
                        result = l <= r;
                        break;
                    // An unknown symbol leaves the result false.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                this.Result = StringOperationResultEnum.Failed;
                throw ex;
            }


            return result;
        }

        /// <summary>
        /// Reference entries are resolved with this side's calculator setting. Other entries give
        /// their Value as it is.
        /// </summary>
        private object GetValue(IParameterItem parameterItem, CalculatorSetting calculatorSetting)
        {
            if (parameterItem is IRefParameterItem refMethParam)
            {
                return GetRefParameteValue(refMethParam, calculatorSetting);
            }
            else
            {
                return parameterItem.Value;
            }
        }

        /// <summary>
        /// A bound reference is read directly. Otherwise the side's calculator result is used, and
        /// it is 0 when TryCalculate fails to set a value.
        /// </summary>
        public object GetRefParameteValue(IRefParameterItem refParam, CalculatorSetting calculatorSetting)
        {
            var refItem = refParam.RefItem;
            // ContainsReference picks the path here, whereas the base methods test GetReference
            // for an empty key.
            if (this.AtomSetting.ContainsReference(refItem))
            {
                return this.AtomSetting.Atom.Setting.GetReferencedData(refItem);
            }
            else
            {
                // The calculator gives a double, which OnExecute turns into text for
                // decimal.Parse. Example: 12.5 becomes "12.5" and parses to 12.5.
                double result = 0;
                calculatorSetting.TryCalculate(out result);
                return result;
            }
        }


    }
}
