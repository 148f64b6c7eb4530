/*
 * Joins the operation's parameters into one string in ascending Sequence order, with the Separator
 * parameter's value between them. Convertable items are formatted through their format context,
 * and other items are read through GetParameterValue. At build time, each convertable item in
 * constant rather than reference mode adds a warning when its constant is null or empty, without
 * changing the validation result. Clone copies through XML, replaces the parameters with cloned
 * ones and then applies the new sequence.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 组合
    /// </summary>
    public class StringOperationCombineItem : StringOperationItemBase
    {
        /// <summary>
        /// 参数
        /// </summary>
        public new StringCombineParameter OperationParameter
        {
            get
            {
                return (StringCombineParameter)base.OperationParameter;
            }
            set
            {
                base.OperationParameter = value;
            }
        }

        public StringOperationCombineItem(StringToolAtomSetting atomSetting) : base(atomSetting, StringOperationMethodEnums.Combine)
        {

        }

        protected override IStringOperationParameter CreateParameter(StringToolAtomSetting atom)
        {
            return new StringCombineParameter(atom, this);
        }

        public override bool ValidateParametersRefItem()
        {
            // The warnings below never change isOk; the result comes only from the base
            // validation.
            bool isOk = base.ValidateParametersRefItem();
            foreach (var item in this.OperationParameter.Parameters.OrderBy(x => x.Sequence))
            {
                var converItem = item as ConvertableParameterItem;
                // Only constant-mode items are checked, since referenced values are known only at
                // run time.
                if (converItem != null && !converItem.RefItem.IsReferenceMode)
                {
                    var conValue = converItem.Value;
                    if (conValue == null)
                    {
                        this.AtomSetting.Atom.AppendBuildMessage("0x00430043",
                            $"{this.AtomSetting.Atom.DisplayName} {this.Name} : index {item.Sequence} : {("Atom.StringTool.Combine.Warning").Translate(true, false)}", InfoType.WARN);
                    }
                    else if (conValue.ToString() == string.Empty && !converItem.RefItem.IsReferenceMode)
                    {
                        this.AtomSetting.Atom.AppendBuildMessage("0x00430044",
                           $"{this.AtomSetting.Atom.DisplayName} {this.Name} : index {item.Sequence} : {("Atom.StringTool.Combine.Warning").Translate(true, false)}", InfoType.WARN);
                    }
                }
            }

            return isOk;
        }

        protected override object OnExecute()
        {

            var ret = new List<string>();
            foreach (var item in this.OperationParameter.Parameters.OrderBy(x => x.Sequence))
            {
                string value;
                var converItem = item as ConvertableParameterItem;
                if (converItem != null)
                {
                    // A null formatted value becomes "", so it still occupies a slot: parts "A",
                    // null, "C" with separator "-" give "A--C".
                    value = (this.GetConvertableParameterFormatValue(converItem) ?? string.Empty).ToString();
                }
                else
                {
                    // Non-convertable items are turned into text with ToString on their resolved
                    // value.
                    value = this.GetParameterValue(item).ToString();
                }

                ret.Add(value);
            }

            // A null separator value is treated as empty, so parts "A" and "B" join to "AB".
            return string.Join((string)((PropertyData)this.OperationParameter.Separator).Value ?? string.Empty, ret);
        }

        public override IStringOperationItem Clone(int squence)
        {
            var operationItem = new StringOperationCombineItem(this.AtomSetting);

            var ele = this.Serialize();
            operationItem.Deserialize(ele);

            // The parameters are replaced after the XML copy so that the new item owns its own
            // parameter objects and input references.
            operationItem.OperationParameter = this.OperationParameter.CloneParammeter() as StringCombineParameter;
            operationItem.Clone_ChangeInfo(squence);

            return operationItem;
        }
    }
}
