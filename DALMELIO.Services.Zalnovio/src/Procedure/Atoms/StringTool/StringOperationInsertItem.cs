/*
 * Execution step that inserts one string into another, using StringInsertParameter as its typed
 * parameter set.
 */
using DALMELIO.Models.Base;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationInsertItem : StringOperationItemBase
    {
        public StringInsertParameter OperationParameter
        {
            get { return (StringInsertParameter)base.OperationParameter; }
            set { base.OperationParameter = value; }
        }

        public StringOperationInsertItem(StringToolAtomSetting atomSetting)
            : base(atomSetting, StringOperationMethodEnums.Insert)
        {
        }
        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringInsertParameter(atom, this);
        }

        /// <summary>
        /// Values are resolved and parsed here without checks, so a null value or a non-integer
        /// index throws; CheckParametersValid guards against both. For "abc", index 1 and "X", the
        /// result is "aXbc".
        /// </summary>
        protected override object OnExecute()
        {
            string sourceStr = this.GetParameterValue(OperationParameter.Input).ToString();
            string indexStr = this.GetParameterValue(OperationParameter.StartIndex).ToString();
            string insertStr = this.GetParameterValue(OperationParameter.InsertValue).ToString();
            int index = int.Parse(indexStr);
            return sourceStr.Insert(index, insertStr);
        }

        public override IStringOperationItem Clone(int squence)
        {
            StringOperationInsertItem other = new StringOperationInsertItem(AtomSetting);
            var ele = this.Serialize();
            other.Deserialize(ele);
            // Replaces the deserialized parameter set with the copy from CloneParammeter, so the
            // clone uses the rebuilt ref items. Clone_ChangeInfo then applies the new sequence.
            other.OperationParameter = this.OperationParameter.CloneParammeter() as StringInsertParameter;

            other.Clone_ChangeInfo(squence);

            return other;
        }
    }
}
