/*
 * Parameter set for deleting text from the input string, where DelValue holds the text to delete
 * and can come through a reference. It runs the base input check first and reads its element by
 * position when deserializing. Cloning rebuilds Input and DelValue around ref items from
 * AtomSetting.CloneRefItem.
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
    /// 字符串删减参数
    /// </summary>
    public class StringParameterRemove : StringOperationInputParameter
    {
        public RefParameterItem<string> DelValue
        {
            get;
            set;
        }
        public StringParameterRemove(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            this.DelValue = new RefParameterItem<string>(atomSetting) { PropertyName = "DelValue" };
            this.Parameters.Add(this.DelValue);
        }

        /// <summary>
        /// Only null is rejected; an empty DelValue passes.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var result = base.CheckParametersValid();
            if (result != StringOperationResultEnum.OK) return result;

            if (this.GetParameterValue(this.DelValue) == null) return StringOperationResultEnum.ParameterInvalid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            List<XElement> parameters = ele.Element(SegParameters).Elements("Parameter").ToList();
            // The element is read by position: the first Parameter element is taken as DelValue,
            // and an empty list throws ArgumentOutOfRangeException.
            this.DelValue.Deserialize(parameters[0]);
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringParameterRemove parameter = new StringParameterRemove(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);
            var reDelRefItem = AtomSetting.CloneRefItem(this.DelValue.RefItem, true);
            // The deserialized DelValue is swapped out of Parameters for the rebuilt one, so the
            // list and the property refer to the same item.
            parameter.Parameters.Remove(parameter.DelValue);
            parameter.DelValue = new RefParameterItem<string>(AtomSetting, reDelRefItem);
            parameter.Parameters.Add(parameter.DelValue);
            return parameter;
        }

        public override bool ValidateRefItem()
        {
            // Non-short-circuit &, so both checks always run.
            return base.ValidateRefItem() & base.SettingValidateRefItem(this.DelValue);
        }
    }
}
