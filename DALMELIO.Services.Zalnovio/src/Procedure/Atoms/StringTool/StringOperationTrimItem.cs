/*
 * Execution step that strips whitespace or unprintable characters from a string, in the way the
 * Trim parameter selects.
 */
using System;
using System.Text.RegularExpressions;
using DALMELIO.Models.Base;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationTrimItem : StringOperationItemBase
    {
        public StringTrimParameter OperationParameter
        {
            get { return (StringTrimParameter)base.OperationParameter; }
            set { base.OperationParameter = value; }
        }

        public StringOperationTrimItem(StringToolAtomSetting atomSetting)
            : base(atomSetting, StringOperationMethodEnums.Trim)
        {
        }
        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringTrimParameter(atom, this);
        }

        /// <summary>
        /// The Trim value is turned back into StringTrimEnums by name with Enum.Parse, which throws
        /// on unknown text. An enum value with no case below returns the input unchanged.
        /// </summary>
        protected override object OnExecute()
        {
            string sourceStr = this.GetParameterValue(OperationParameter.Input).ToString();
            string trimType = this.GetParameterValue(OperationParameter.Trim).ToString();
            var type = (StringTrimEnums)Enum.Parse(typeof(StringTrimEnums), trimType);
            switch (type)
            {
                case StringTrimEnums.Start:
                    return sourceStr.TrimStart();
                case StringTrimEnums.End:
                    return sourceStr.TrimEnd();
                // This removes only the space character, wherever it occurs, so tabs and line
                // breaks remain. Start, End and StartAndEnd instead drop any leading or trailing
                // whitespace.
                case StringTrimEnums.All:
                    return sourceStr.Replace(" ", "");
                case StringTrimEnums.StartAndEnd:
                    return sourceStr.Trim();
                // Keeps only characters from space through tilde, so tabs, line breaks and any
                // non-ASCII character are removed: "a\tb" becomes "ab".
                case StringTrimEnums.UnprintableChars:
                    return Regex.Replace(sourceStr, "[^(\x20-\x7E)]", "");
            }
            return sourceStr;
        }

        public override IStringOperationItem Clone(int squence)
        {
            StringOperationTrimItem other = new StringOperationTrimItem(AtomSetting);
            var ele = this.Serialize();
            other.Deserialize(ele);
            other.OperationParameter = this.OperationParameter.CloneParammeter() as StringTrimParameter;

            other.Clone_ChangeInfo(squence);

            return other;
        }

    }
}
