/*
 * Parameter set for replacing text in the input string, where OldValue is the text to find and
 * NewValue is its replacement; both can come through references. It runs the base input check
 * first. Cloning copies through serialization, then rebuilds Input, OldValue and NewValue around
 * ref items from AtomSetting.CloneRefItem.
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
    /// 字符串替换参数
    /// </summary>
    public class StringReplaceParameter : StringOperationInputParameter
    {
        public RefParameterItem<string> OldValue
        {
            get;
            set;
        }

        public RefParameterItem<string> NewValue
        {
            get;
            set;
        }

        public StringReplaceParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            this.OldValue = new RefParameterItem<string>(atomSetting) { PropertyName = "OldValue" };
            this.NewValue = new RefParameterItem<string>(atomSetting) { PropertyName = "NewValue" };
            this.Parameters.Add(this.OldValue);
            this.Parameters.Add(this.NewValue);
        }

        /// <summary>
        /// If the base input check passes, null is rejected for OldValue first and then for
        /// NewValue; an empty string passes.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var result = base.CheckParametersValid();
            if (result != StringOperationResultEnum.OK) return result;

            if (this.GetParameterValue(this.OldValue) == null) return StringOperationResultEnum.ParameterInvalid;
            if (this.GetParameterValue(this.NewValue) == null) return StringOperationResultEnum.ParameterInvalid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            List<XElement> parameters = ele.Element(SegParameters).Elements("Parameter").ToList();
            // Elements are read by position: 0 goes to OldValue and 1 to NewValue, so the
            // serialized order must match the order in which the constructor adds them.
            this.OldValue.Deserialize(parameters[0]);
            this.NewValue.Deserialize(parameters[1]);
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringReplaceParameter parameter = new StringReplaceParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);
            // Removing and re-adding OldValue first puts it after NewValue; doing the same to
            // NewValue restores the order OldValue, NewValue that OnDeserialize reads by position.
            var reOldRefItem = AtomSetting.CloneRefItem(this.OldValue.RefItem, true);
            parameter.Parameters.Remove(parameter.OldValue);
            parameter.OldValue = new RefParameterItem<string>(AtomSetting, reOldRefItem);
            parameter.Parameters.Add(parameter.OldValue);
            var reNewRefItem = AtomSetting.CloneRefItem(this.NewValue.RefItem, true);
            parameter.Parameters.Remove(parameter.NewValue);
            parameter.NewValue = new RefParameterItem<string>(AtomSetting, reNewRefItem);
            parameter.Parameters.Add(parameter.NewValue);
            return parameter;
        }


        public override bool ValidateRefItem()
        {
            // Non-short-circuit &, so all three checks run even when one fails.
            return base.ValidateRefItem() &
                   base.SettingValidateRefItem(this.OldValue) &
                   base.SettingValidateRefItem(this.NewValue);

        }
    }
}
