/*
 * Defines a step that inverts one referenced value held in a NotParameter. Validation checks that
 * single reference through the atom setting. The base Execute runs the parameter check before
 * OnExecute, then applies its own Not flag and records the outcome.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    /// <summary>
    /// Inverts a single referenced boolean. The base Not flag can invert it again.
    /// </summary>
    public class LogicalOperationNotItem : LogicalOperationItemBase
    {

        /// <summary>
        /// The base constructor reads the DefaultName override, so a new step starts named
        /// LogicBool, and builds its NotParameter through CreateParameter.
        /// </summary>
        public LogicalOperationNotItem(AtomLogicalOperationToolSetting atomSetting) : base(atomSetting, LogicalOperationMethodEnums.Not)
        {
        }

        public new NotParameter OperationParameter
        {
            get => (NotParameter)base.OperationParameter;
            set => base.OperationParameter = value;
        }

        public override string DefaultName => "LogicBool";

        /// <summary>
        /// Settings are copied through Serialize and Deserialize, then the parameter is swapped for
        /// a clone. Clone_ChangeInfo sets the new sequence and a name built from this one.
        /// </summary>
        public override IOperationItem Clone(int squence)
        {
            var item = new LogicalOperationNotItem(AtomSetting);
            var ele = this.Serialize();
            item.Deserialize(ele);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as NotParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }

        public override bool CheckValid()
        {
            // The parameter's RefItem is the entry, and that entry's own RefItem is what the atom
            // setting validates.
            return AtomSetting.ValidateRefItem(this.OperationParameter.RefItem.RefItem);

        }
        protected override IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new NotParameter(atom, this);
        }
        protected override bool OnExecute()
        {
            var valueParameter = OperationParameter.RefItem;
            // The cast throws when the value is null or not a boolean; Execute reports that as
            // Failed.
            bool value = (bool)GetParameterValue(valueParameter);
            return !value;
        }
    }
}
