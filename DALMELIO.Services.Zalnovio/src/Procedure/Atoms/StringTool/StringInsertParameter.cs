/*
 * Parameter set for inserting a string at a position, where StartIndex and InsertValue can both
 * come through references. Its check resolves the input itself instead of calling the base check.
 * The index range it enforces is what StringOperationInsertItem depends on when it parses and
 * inserts without checks of its own.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 字符串插入参数
    /// </summary>
    public class StringInsertParameter : StringOperationInputParameter
    {
        public RefParameterItem<int> StartIndex
        {
            get;
            set;
        }

        public RefParameterItem<string> InsertValue
        {
            get;
            set;
        }

        public StringInsertParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            this.StartIndex = new RefParameterItem<int>(atomSetting) { PropertyName = "StartIndex" };
            this.InsertValue = new RefParameterItem<string>(atomSetting) { PropertyName = "InsertValue" };
            this.Parameters.Add(this.StartIndex);
            this.Parameters.Add(this.InsertValue);
        }

        /// <summary>
        /// Results come in this order: InputInValid, then ParameterInvalid for a null index, then
        /// IndexInValid, then ParameterInvalid for a null insert value. The index must parse as an
        /// int from 0 to Length - 1. For "abc", 0 to 2 pass and 3 fails, so inserting after the
        /// last character is rejected, and an empty input rejects every index.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var inputObject = this.GetParameterValue(this.Input);
            if (inputObject == null) return StringOperationResultEnum.InputInValid;
            var startIndex = this.GetParameterValue(this.StartIndex);
            if (startIndex == null) return StringOperationResultEnum.ParameterInvalid;
            string inputStr = inputObject.ToString();
            if (!int.TryParse(startIndex.ToString(), out int begin) || begin < 0 || begin >= inputStr.Length)
            {
                return StringOperationResultEnum.IndexInValid;
            }
            if (this.GetParameterValue(this.InsertValue) == null) return StringOperationResultEnum.ParameterInvalid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            List<XElement> parameters = ele.Element(SegParameters).Elements("Parameter").ToList();
            // Elements are read by position, not by PropertyName: the first Parameter element goes
            // to StartIndex and the second to InsertValue. Fewer than two elements throws
            // ArgumentOutOfRangeException.
            this.StartIndex.Deserialize(parameters[0]);
            this.InsertValue.Deserialize(parameters[1]);
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringInsertParameter parameter = new StringInsertParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);
            // Each rebuilt item is removed and re-added in the original order, so StartIndex stays
            // ahead of InsertValue in Parameters.
            var reIndexRefItem = AtomSetting.CloneRefItem(this.StartIndex.RefItem, true);
            parameter.Parameters.Remove(parameter.StartIndex);
            parameter.StartIndex = new RefParameterItem<int>(AtomSetting, reIndexRefItem);
            parameter.Parameters.Add(parameter.StartIndex);
            var reInsertValueRefItem = AtomSetting.CloneRefItem(this.InsertValue.RefItem, true);
            parameter.Parameters.Remove(parameter.InsertValue);
            parameter.InsertValue = new RefParameterItem<string>(AtomSetting, reInsertValueRefItem);
            parameter.Parameters.Add(parameter.InsertValue);
            return parameter;

        }

        public override bool ValidateRefItem()
        {
            // Non-short-circuit &, so all three checks run even when one fails.
            return base.ValidateRefItem() & base.SettingValidateRefItem(this.StartIndex)
                                          & base.SettingValidateRefItem(this.InsertValue);
        }
    }
}
