/*
 * Execution step that takes a substring by start index and length, using StringSubParameter as its
 * typed parameter set.
 */
using DALMELIO.Models.Base;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationSubItem : StringOperationItemBase
    {
        public StringSubParameter OperationParameter
        {
            get { return (StringSubParameter)base.OperationParameter; }
            set { base.OperationParameter = value; }
        }

        public StringOperationSubItem(StringToolAtomSetting atomSetting)
            : base(atomSetting, StringOperationMethodEnums.SubString)
        {
        }
        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringSubParameter(atom, this);
        }

        /// <summary>
        /// Both numbers are parsed with int.Parse, which throws on non-integer text. Substring
        /// throws ArgumentOutOfRangeException when index plus length goes past the end. For
        /// "abcdef", index 2 and length 3, the result is "cde".
        /// </summary>
        protected override object OnExecute()
        {
            string sourceStr = this.GetParameterValue(OperationParameter.Input).ToString();
            string indexStr = this.GetParameterValue(OperationParameter.StartIndex).ToString();
            string lengthStr = this.GetParameterValue(OperationParameter.Length).ToString();
            int index = int.Parse(indexStr);
            int length = int.Parse(lengthStr);
            return sourceStr.Substring(index, length);

        }

        public override IStringOperationItem Clone(int squence)
        {
            StringOperationSubItem other = new StringOperationSubItem(AtomSetting);
            var ele = this.Serialize();
            other.Deserialize(ele);
            // The parameter set is replaced by the copy from CloneParammeter before
            // Clone_ChangeInfo sets the new sequence.
            other.OperationParameter = this.OperationParameter.CloneParammeter() as StringSubParameter;

            other.Clone_ChangeInfo(squence);

            return other;
        }
    }
}
