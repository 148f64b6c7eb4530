/*
 * Parameter set for splitting the input string. Split holds the separator as a plain value, and
 * Index is an integer that can come through a reference. Because Split is not a ref item, a clone
 * receives it through serialization, and only Input and Index are rebuilt around ref items from
 * AtomSetting.CloneRefItem. ValidateRefItem checks only Index.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Linq;
using System.Collections.Generic;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 字符串分割参数
    /// </summary>
    public class StringSplitParameter : StringOperationInputParameter
    {
        /// <summary>
        /// 可选的分割符
        /// </summary>
        public static readonly string[] SpiltStrs = { ",", "-", @"\", "_", ":" };

        public ParameterItem<string> Split
        {
            get;
            set;
        }

        public RefParameterItem<int> Index
        {
            get;
            set;
        }

        public StringSplitParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            this.Split = new ParameterItem<string> { PropertyName = "Split" };
            this.Index = new RefParameterItem<int>(atomSetting) { PropertyName = "Index" };
            this.Parameters.Add(this.Split);
            this.Parameters.Add(this.Index);
        }

        /// <summary>
        /// Split must be non-null and non-empty, and Index must parse as an int of at least 0.
        /// There is no upper bound here, so an Index of 5 passes for "a,b".
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            var result = base.CheckParametersValid();
            if (result != StringOperationResultEnum.OK) return result;

            var split = this.GetParameterValue(this.Split);
            if (split == null) return StringOperationResultEnum.ParameterInvalid;
            if (split.ToString() == string.Empty) return StringOperationResultEnum.ParameterInvalid;
            var index = this.GetParameterValue(this.Index);
            if (index == null) return StringOperationResultEnum.ParameterInvalid;
            if (!int.TryParse(index.ToString(), out int end) || end < 0) return StringOperationResultEnum.IndexInValid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Elements are read by position: element 0 goes to Split and element 1 to Index, and
            // fewer than two elements throws ArgumentOutOfRangeException.
            List<XElement> parameters = ele.Element(SegParameters).Elements("Parameter").ToList();
            this.Split.Deserialize(parameters[0]);
            this.Index.Deserialize(parameters[1]);
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringSplitParameter parameter = new StringSplitParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);
            var reIndexRefItem = AtomSetting.CloneRefItem(this.Index.RefItem, true);
            // Index is removed and re-added, which keeps it after Split in Parameters, matching
            // the order OnDeserialize reads.
            parameter.Parameters.Remove(parameter.Index);
            parameter.Index = new RefParameterItem<int>(AtomSetting, reIndexRefItem);
            parameter.Parameters.Add(parameter.Index);
            return parameter;
        }

        public override bool ValidateRefItem()
        {
            // Non-short-circuit &, so both checks always run.
            return base.ValidateRefItem() & base.SettingValidateRefItem(this.Index);
        }
    }
}
