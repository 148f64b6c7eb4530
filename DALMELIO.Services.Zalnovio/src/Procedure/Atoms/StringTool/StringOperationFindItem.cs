/*
 * Locates a search pattern in the input string and returns its zero-based index, taking the first
 * or last occurrence according to the Find parameter, or -1 when the pattern is absent. The output
 * is declared as int, and cloning follows the same XML copy then parameter clone pattern as the
 * other string operations.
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
    /// 查找
    /// </summary>
    public class StringOperationFindItem : StringOperationItemBase
    {
        /// <summary>
        /// 参数
        /// </summary>
        public new StringFindParameter OperationParameter
        {
            get
            {
                return (StringFindParameter)base.OperationParameter;
            }
            set
            {
                base.OperationParameter = value;
            }
        }

        public StringOperationFindItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.Find)
        {

        }

        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringFindParameter(atom, this);
        }

        protected override object OnExecute()
        {
            // All three parameters are read as text; Find holds an enum member name.
            var str = GetParameterValue(OperationParameter.Input).ToString();
            var searchPattern = GetParameterValue(OperationParameter.SearchPattern).ToString();
            var find = GetParameterValue(OperationParameter.Find).ToString();

            // Enum.Parse throws ArgumentException for a name outside StringFindEnums; for input
            // "abcabc" and pattern "bc", First returns 1 and Last returns 4.
            switch ((StringFindEnums)Enum.Parse(typeof(StringFindEnums), find))
            {
                case StringFindEnums.First:
                    return str.IndexOf(searchPattern);
                case StringFindEnums.Last:
                    return str.LastIndexOf(searchPattern);
                // Any other enum member returns -1, the same value as not found.
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Declares an int output so that the index is exposed with a numeric type.
        /// </summary>
        protected override Type GetOutputValueType()
        {
            return typeof(int);
        }

        /// <summary>
        /// Copies through XML, then gives the copy its own cloned parameters and the new sequence.
        /// </summary>
        public override IStringOperationItem Clone(int squence)
        {
            var operationItem = new StringOperationFindItem(this.AtomSetting);

            var ele = this.Serialize();
            operationItem.Deserialize(ele);

            operationItem.OperationParameter = this.OperationParameter.CloneParammeter() as StringFindParameter;
            operationItem.Clone_ChangeInfo(squence);
            return operationItem;
        }
    }
}
