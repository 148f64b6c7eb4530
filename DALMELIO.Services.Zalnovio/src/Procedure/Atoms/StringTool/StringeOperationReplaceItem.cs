/*
 * Replaces text inside an input string as one Replace operation of the string tool.
 * CreateParameter supplies a StringReplaceParameter holding Input, OldValue and NewValue;
 * OnExecute reads those three values through GetParameterValue and returns the replaced string.
 * Clone builds a new item, copies its data through XML, then gives it separately cloned parameters
 * before passing on the new sequence.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using static DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringFindParameter;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 替换
    /// </summary>
    public class StringeOperationReplaceItem : StringOperationItemBase
    {
        /// <summary>
        /// 参数
        /// </summary>
        public new StringReplaceParameter OperationParameter
        {
            get
            {
                // The cast throws if the stored parameter is not a StringReplaceParameter;
                // CreateParameter supplies that type.
                return (StringReplaceParameter)base.OperationParameter;
            }
            set
            {
                base.OperationParameter = value;
            }
        }

        public StringeOperationReplaceItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.Replace)
        {

        }

        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringReplaceParameter(atom, this);
        }

        protected override object OnExecute()
        {
            // Each parameter value is turned into text with ToString before the replacement.
            var inputStr = this.GetParameterValue(this.OperationParameter.Input).ToString();
            var oldValue = this.GetParameterValue(this.OperationParameter.OldValue).ToString();
            var newValue = this.GetParameterValue(this.OperationParameter.NewValue).ToString();
           
            // String.Replace throws on an empty oldValue; every occurrence is replaced, for
            // example "aXa" with X→Y gives "aYa".
            return inputStr.Replace(oldValue, newValue);
        }

        /// <summary>
        /// The item's data is copied through XML, and the parameters are cloned separately so
        /// references are not shared.
        /// </summary>
        public override IStringOperationItem Clone(int squence)
        {
            var operationItem = new StringeOperationReplaceItem(this.AtomSetting);

            var ele = this.Serialize();
            operationItem.Deserialize(ele);

            // The "as" cast leaves OperationParameter null if the cloned parameter is not a
            // StringReplaceParameter.
            operationItem.OperationParameter = this.OperationParameter.CloneParammeter() as StringReplaceParameter;
            // Runs after the parameters are swapped in, so the new sequence is applied to the
            // finished copy.
            operationItem.Clone_ChangeInfo(squence);
            return operationItem;
        }
    }
}
