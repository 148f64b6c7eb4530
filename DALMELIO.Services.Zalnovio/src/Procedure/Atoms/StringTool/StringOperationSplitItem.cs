/*
 * Split operation. It cuts the input text at each occurrence of a separator string and returns the
 * piece at the given index. An index past the end is clamped to the last piece. Clone copies the
 * item through its XML, swaps in a cloned parameter, and then assigns a fresh name and sequence.
 */
using System;
using System.Linq;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationSplitItem : StringOperationItemBase
    {
        public new StringSplitParameter OperationParameter
        {
            get => (StringSplitParameter)base.OperationParameter;
            set => base.OperationParameter = value;
        }

        public StringOperationSplitItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.Split)
        {
        }


        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringSplitParameter(atom, this);
        }

        /// <summary>
        /// Empty pieces are kept. For "a,,b" with separator "," and index 1, the result is "". For
        /// "a,b,c" with index 5 there are 3 pieces, so the result is "c". A non-numeric or negative
        /// index throws, and Execute records that as Failed.
        /// </summary>
        protected override object OnExecute()
        {
            var input = GetParameterValue(OperationParameter.Input).ToString();
            var index = GetParameterValue(OperationParameter.Index).ToString();
            var split = GetParameterValue(OperationParameter.Split).ToString();
            var arr = input.Split(new string[] { split }, StringSplitOptions.None);
            var idx = int.Parse(index);
            if (idx >= arr.Length)
                return arr.LastOrDefault();

            return arr[idx];
        }

        public override IStringOperationItem Clone(int squence)
        {

            var rtn = new StringOperationSplitItem(AtomSetting);
            var ele = this.Serialize();
            rtn.Deserialize(ele);

            rtn.OperationParameter = (this.OperationParameter.CloneParammeter() as StringSplitParameter);

            // This must run after the parameter swap so that SetOwner repoints the new parameter
            // to this clone.
            rtn.Clone_ChangeInfo(squence);

            return rtn;
        }
    }
}
