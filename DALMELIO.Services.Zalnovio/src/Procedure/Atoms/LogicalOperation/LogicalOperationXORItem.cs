/*
 * Computes the exclusive OR of two referenced boolean values. Each value is unboxed to bool and
 * mapped to 1 or 0, and the result is true when exactly one of them is set. The XORParameter from
 * CreateParameter holds the left and right references. CheckValid requires both references to
 * validate, and Clone copies the item through serialization plus a separate parameter clone.
 */
using DALMELIO.Models.Base;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    [Release("4.2.0.8000")]
    public class LogicalOperationXORItem : LogicalOperationItemBase
    {
        public new XORParameter OperationParameter
        {
            get { return (XORParameter)(base.OperationParameter); }
            set { base.OperationParameter = value; }
        }
        public LogicalOperationXORItem(AtomLogicalOperationToolSetting atomSetting)
            : base(atomSetting, LogicalOperationMethodEnums.XOR)
        {
        }

        public override string DefaultName => "LogicBool";

        public override bool CheckValid()
        {
            // && short-circuits, so the right reference is validated only when the left one
            // passes.
            return AtomSetting.ValidateRefItem(this.OperationParameter.RefCompareLeft.RefItem) && AtomSetting.ValidateRefItem(this.OperationParameter.RefCompareRight.RefItem);
        }

        protected override DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation.IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new XORParameter(atom, this);
        }
        public override IOperationItem Clone(int squence)
        {
            var clone = new LogicalOperationXORItem(this.AtomSetting);
            var ele = Serialize();
            clone.Deserialize(ele);
            clone.OperationParameter = this.OperationParameter.CloneParammeter() as XORParameter;
            clone.Clone_ChangeInfo(squence, this.Name);
            return clone;
        }
        protected override bool OnExecute()
        {
            // The direct (bool) cast unboxes the value, so a null or non-bool value throws here;
            // nothing in this method catches it.
            var left = (bool)GetParameterValue(this.OperationParameter.RefCompareLeft) ? 1 : 0;
            var right = (bool)GetParameterValue(this.OperationParameter.RefCompareRight) ? 1 : 0;
            // For example, true and false give 1 ^ 0 = 1, which is true; true and true give 0,
            // which is false.
            return (left ^ right) == 1;
        }
    }

}
