/*
 * Execution step that deletes text from a string, using StringParameterRemove as its typed
 * parameter set.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationRemoveItem : StringOperationItemBase
    {
        public StringParameterRemove OperationParameter
        {
            get { return (StringParameterRemove)base.OperationParameter; }
            set { base.OperationParameter = value; }
        }

        public StringOperationRemoveItem(StringToolAtomSetting atomSetting)
            : base(atomSetting, StringOperationMethodEnums.Remove)
        {
        }
        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringParameterRemove(atom, this);
        }

        /// <summary>
        /// string.Replace removes every occurrence, not just the first: "a-b-c" with "-" gives
        /// "abc". An empty DelValue passes the null check, but Replace throws ArgumentException on
        /// it.
        /// </summary>
        protected override object OnExecute()
        {
            string sourceStr = this.GetParameterValue(OperationParameter.Input).ToString();
            string delStr = this.GetParameterValue(OperationParameter.DelValue).ToString();
            return sourceStr.Replace(delStr, "");
        }

        public override IStringOperationItem Clone(int squence)
        {
            StringOperationRemoveItem other = new StringOperationRemoveItem(AtomSetting);
            var ele = this.Serialize();
            other.Deserialize(ele);
            // Follows the same cloning order as the other items: serialized copy first, then the
            // parameter set from CloneParammeter, then the new sequence.
            other.OperationParameter = this.OperationParameter.CloneParammeter() as StringParameterRemove;

            other.Clone_ChangeInfo(squence);

            return other;
        }

    }
}
