/*
 * Clones a logical-operation parameter whose validity check always succeeds. The clone takes the
 * same setting and owner, copies the serialized state, and then rebuilds its parameter list item
 * by item.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class AndParameter : EditParameterBase
    {


        public AndParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner)
            : base(atomSetting, owner)
        {
           
        }

        public override StringOperationResultEnum CheckParametersValid()
        {
            return StringOperationResultEnum.OK;
        }

        public override IOperationParameter CloneParammeter()
        {
            AndParameter nSendStringParameter = new AndParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            XElement xElement = this.Serialize();
            nSendStringParameter.Deserialize(xElement);
            // The list filled by Deserialize is cleared and rebuilt here, so the clone gets its
            // own copies of the reference items and does not share them with this instance.
            nSendStringParameter.Parameters.Clear();
            foreach (var myItem in Parameters)
            {
                var convertableItem = myItem as ConvertableParameterItem;
                if (convertableItem != null)
                {
                    // Convertable items get a new reference item cloned through the setting, and
                    // keep their Sequence so the order is unchanged.
                    var clo = AtomSetting.CloneRefItem(convertableItem.RefItem, true);
                    var ss = new ConvertableParameterItem(AtomSetting, clo);
                    ss.Sequence = convertableItem.Sequence;
                    nSendStringParameter.Parameters.Add(ss);
                }
                else
                {
                    // Constant string items are copied with their own Clone. Items of any other
                    // type are left out of the clone.
                    var constItem = myItem as ConstStringParameter;
                    if (constItem != null)
                    {
                        nSendStringParameter.Parameters.Add(constItem.Clone());
                    }
                }
            }
            return nSendStringParameter;
        }
    }
}
