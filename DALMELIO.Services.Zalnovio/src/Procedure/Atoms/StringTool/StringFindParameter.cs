/*
 * Parameter set for finding a pattern in the input string. SearchPattern can come through a
 * reference, and Find chooses the match mode, starting as First. Validation runs the base input
 * check first. Cloning copies Find through serialization, then rebuilds Input and SearchPattern
 * around ref items from AtomSetting.CloneRefItem.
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
    /// 字符串查找参数
    /// </summary>
    public class StringFindParameter : StringOperationInputParameter
    {
        public RefParameterItem<string> SearchPattern
        {
            get;
            set;
        }

        /// <summary>
        /// This is get-only and not a ref item, so a clone receives it through serialization and
        /// ValidateRefItem never checks it.
        /// </summary>
        public ParameterItem<StringFindEnums> Find
        {
            get;
        }

        /// <summary>
        /// SearchPattern and Find are added to Parameters in that order.
        /// </summary>
        public StringFindParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            this.SearchPattern = new RefParameterItem<string>(atomSetting) { PropertyName = "SearchPattern" };
            this.Find = new ParameterItem<StringFindEnums> { PropertyName = "Find", Value = StringFindEnums.First };
            this.Parameters.Add(this.SearchPattern);
            this.Parameters.Add(this.Find);
        }

        /// <summary>
        /// Any result other than OK from the base check is returned unchanged, so an invalid input
        /// is reported before SearchPattern or Find is looked at.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var result = base.CheckParametersValid();
            if (result != StringOperationResultEnum.OK) return result;

            if (this.GetParameterValue(this.SearchPattern) == null) return StringOperationResultEnum.ParameterInvalid;
            if (this.GetParameterValue(this.Find) == null) return StringOperationResultEnum.ParameterInvalid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            List<XElement> parameters = ele.Element(SegParameters).Elements("Parameter").ToList();
            // If an element is absent, the constructor's value stays, so a missing Find remains
            // First; elements with unknown names are ignored.
            foreach (var parameter in parameters)
            {
                var name = XmlHelper.GetAttributeValue(parameter, "PropertyName", "");
                // The element is matched and read by name, whatever its position.
                if (name == nameof(this.SearchPattern))
                {
                    this.SearchPattern.Deserialize(parameter);
                }
                else if (name == nameof(this.Find))
                {
                    this.Find.Deserialize(parameter);
                }
            }
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringFindParameter parameter = new StringFindParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);
            var reSearchRefItem = AtomSetting.CloneRefItem(this.SearchPattern.RefItem, true);
            // Removing and re-adding moves SearchPattern after Find in Parameters. PropertyName is
            // set again on the new item, and OnDeserialize relies on that name to find it.
            parameter.Parameters.Remove(parameter.SearchPattern);
            parameter.SearchPattern = new RefParameterItem<string>(AtomSetting, reSearchRefItem) { PropertyName = "SearchPattern" };
            parameter.Parameters.Add(parameter.SearchPattern);
            return parameter;
        }

        public override bool ValidateRefItem()
        {
            // Non-short-circuit &, so both checks always run.
            return base.ValidateRefItem() & base.SettingValidateRefItem(SearchPattern);
        }
    }
}
