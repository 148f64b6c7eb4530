/*
 * Parameter set for getting a string's length; it adds nothing to the inherited input. Cloning
 * copies it through serialization, then rebuilds Input around a ref item from
 * AtomSetting.CloneRefItem.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 获取字符串长度参数
    /// </summary>
    public class StringGetLengthParameter : StringOperationInputParameter
    {
        public StringGetLengthParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            
        }

        public override IStringOperationParameter CloneParammeter()
        {
            StringGetLengthParameter parameter = new StringGetLengthParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var oldRefItem = AtomSetting.CloneRefItem(this.Input.RefItem,true);
            // Input is replaced after deserialization, so the copy does not keep the deserialized
            // input item.
            parameter.Input = new RefParameterItem<string>(AtomSetting, oldRefItem);

            return parameter;
        }
    }
}
