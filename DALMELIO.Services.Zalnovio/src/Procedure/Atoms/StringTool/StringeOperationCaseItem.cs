/*
 * Converts the input string to upper or lower case as the Case parameter selects, so "AbC" gives
 * "ABC" with ToUpper and "abc" with ToLower. Any other Case value returns the input unchanged, and
 * cloning follows the shared XML copy then parameter clone pattern.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using static DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringCaseParameter;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 大小写转换
    /// </summary>
    public class StringeOperationCaseItem : StringOperationItemBase
    {
        /// <summary>
        /// 参数
        /// </summary>
        public new StringCaseParameter OperationParameter
        {
            get
            {
                return (StringCaseParameter)base.OperationParameter;
            }
            set
            {
                base.OperationParameter = value;
            }
        }

        public StringeOperationCaseItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.Case)
        {

        }

        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringCaseParameter(atom, this);
        }

        protected override object OnExecute()
        {
            var str = GetParameterValue(OperationParameter.Input).ToString();
            // Case is read as the enum member's name text and parsed back below.
            var CaseParameter = GetParameterValue(OperationParameter.Case).ToString();

            // Enum.Parse throws ArgumentException for a name outside StringCaseEnums; ToUpper and
            // ToLower without arguments use the current culture.
            switch ((StringCaseEnums)Enum.Parse(typeof(StringCaseEnums), CaseParameter))
            {
                case StringCaseEnums.ToUpper:
                    return str.ToUpper();
                case StringCaseEnums.ToLower:
                    return str.ToLower();
                default:
                    return str;
            }
        }

        /// <summary>
        /// Copies through XML, then gives the copy its own cloned parameters and the new sequence.
        /// </summary>
        public override IStringOperationItem Clone(int squence)
        {
            var operationItem = new StringeOperationCaseItem(this.AtomSetting);

            var ele = this.Serialize();
            operationItem.Deserialize(ele);

            operationItem.OperationParameter = this.OperationParameter.CloneParammeter() as StringCaseParameter;
            operationItem.Clone_ChangeInfo(squence);
            return operationItem;
        }
    }
}
