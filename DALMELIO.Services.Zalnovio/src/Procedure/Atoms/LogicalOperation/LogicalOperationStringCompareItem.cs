/*
 * Compares two referenced values as strings, using an operator symbol read from a third parameter.
 * The single-character symbols compare string lengths, while "==" and "!=" compare the text
 * itself. The StringCompareParameter from CreateParameter supplies the left, right and symbol
 * items. CheckValid checks both references, and Clone copies the item through serialization
 * followed by a parameter clone. Any exception raised during evaluation is logged and yields
 * false.
 */
using System;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Infrastructure.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    [Release("4.2.0.8000")]
    public class LogicalOperationStringCompareItem : LogicalOperationItemBase
    {
        public new StringCompareParameter OperationParameter
        {
            get { return (StringCompareParameter)(base.OperationParameter); }
            set { base.OperationParameter = value; }
        }
        public LogicalOperationStringCompareItem(AtomLogicalOperationToolSetting atomSetting)
            : base(atomSetting, LogicalOperationMethodEnums.StringCompare)
        {
        }

        public override string DefaultName => "StrBool";

        protected override DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation.IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new StringCompareParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Both references must pass; && stops at the first failure, so the right reference is
            // not checked when the left one fails.
            return AtomSetting.ValidateRefItem(this.OperationParameter.RefCompareLeft.RefItem) && AtomSetting.ValidateRefItem(this.OperationParameter.RefCompareRight.RefItem);
        }
        public override IOperationItem Clone(int squence)
        {
            var clone = new LogicalOperationStringCompareItem(this.AtomSetting);
            var ele = Serialize();
            clone.Deserialize(ele);
            clone.OperationParameter = this.OperationParameter.CloneParammeter() as StringCompareParameter;
            clone.Clone_ChangeInfo(squence, this.Name);
            return clone;
        }
        protected override bool OnExecute()
        {
            bool value = false;
            try
            {
                // The null-conditional turns a null value into a null string here instead of
                // throwing at this point.
                string leftStr = GetParameterValue(this.OperationParameter.RefCompareLeft)?.ToString();
                string rightStr = GetParameterValue(this.OperationParameter.RefCompareRight)?.ToString();
                // A null or unrecognised symbol matches no case and leaves value false.
                switch (GetParameterValue(this.OperationParameter.CompareSymbol)?.ToString())
                {
                    // The length cases compare character counts, not text; for example, "abc"
                    // against "xy" gives 3 and 2, so "=" is false and ">" is true.
                    case "=":
                        value = leftStr.Length == rightStr.Length;
                        break;
                    case "≠":
                        value = leftStr.Length != rightStr.Length;
                        break;
                    case ">":
                        value = leftStr.Length > rightStr.Length;
                        break;
                    case "<":
                        value = leftStr.Length < rightStr.Length;
                        break;
                    case "≥":
                        value = leftStr.Length >= rightStr.Length;
                        break;
                    case "≤":
                        value = leftStr.Length <= rightStr.Length;
                        break;
                    // String == is an ordinal, case-sensitive comparison, and two null strings
                    // compare equal.
                    case "==":
                        value = leftStr == rightStr;
                        break;
                    case "!=":
                        value = leftStr != rightStr;
                        break;
                }

            }
            catch(Exception ex)
            {
                // Any exception is logged with its full text and reported as false instead of
                // propagating to the caller.
                value = false;
                Core.Logger.WriteLineError("StringCompare Error: " + ex?.ToString());
            }

            return value;
        }
    }
}
