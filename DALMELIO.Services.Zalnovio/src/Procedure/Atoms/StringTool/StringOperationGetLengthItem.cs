/*
 * Returns the length of the input string as an int output, so "abc" yields 3 and "" yields 0. It
 * creates its own StringGetLengthParameter and clones like the other string operations.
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
    /// 获取字符长度
    /// </summary>
    public class StringOperationGetLengthItem : StringOperationItemBase
    {
        /// <summary>
        /// 参数
        /// </summary>
        public new StringGetLengthParameter OperationParameter
        {
            get
            {
                return (StringGetLengthParameter)base.OperationParameter;
            }
            set
            {
                base.OperationParameter = value;
            }
        }

        public StringOperationGetLengthItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.GetLength)
        {

        }

        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringGetLengthParameter(atom, this);
        }

        protected override object OnExecute()
        {
            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as 2.
            var str = GetParameterValue(OperationParameter.Input).ToString();
            return str.Length;
        }

        protected override Type GetOutputValueType()
        {
            return typeof(int);
        }

        /// <summary>
        /// Copies through XML, then gives the copy its own cloned parameters and the new sequence.
        /// </summary>
        public override IStringOperationItem Clone(int squence)
        {
            var operationItem = new StringOperationGetLengthItem(this.AtomSetting);

            var ele = this.Serialize();
            operationItem.Deserialize(ele);

            operationItem.OperationParameter = this.OperationParameter.CloneParammeter() as StringGetLengthParameter;
            operationItem.Clone_ChangeInfo(squence);
            return operationItem;
        }
    }
}
