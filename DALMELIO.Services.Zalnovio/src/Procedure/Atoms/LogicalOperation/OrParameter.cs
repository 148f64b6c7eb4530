/*
 * Holds the variable list of items that the OR operation evaluates, and its validation returns OK
 * whatever the items are. Cloning restores a new instance from the serialized form, empties its
 * list and rebuilds it from this instance. Convertible items get a new ConvertableParameterItem
 * around the setting's copy of the reference and keep their Sequence. Constant string items are
 * cloned, and items of any other type are left out of the clone.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class OrParameter : EditParameterBase
    {
        public OrParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner)
             : base(atomSetting, owner)
        {

        }


        public override DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringOperationResultEnum CheckParametersValid()
        {
            DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringOperationResultEnum result = DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringOperationResultEnum.OK;
            return result;
        }
        public override IOperationParameter CloneParammeter()
        {

            var clone = new OrParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            var ele = this.Serialize();
            clone.Deserialize(ele);
            // Whatever Deserialize placed in Parameters is discarded, so the list is rebuilt only
            // from this instance's items and in its order.
            clone.Parameters.Clear();

            foreach (Services.Zalnovio.Procedure.Atoms.StringTool.IParameterItem parameterItem in this.Parameters)
            {
                //如果是统一格式化的string
                var cp = parameterItem as ConvertableParameterItem;
                if (cp != null)
                {
                    var copiedRefItem = AtomSetting.CloneRefItem(cp.RefItem);
                    var copiedItem = new ConvertableParameterItem(AtomSetting, copiedRefItem);
                    // Sequence is carried over because the OR evaluation sorts items by Sequence
                    // and stops at the first true one.
                    copiedItem.Sequence = cp.Sequence;
                    clone.Parameters.Add(copiedItem);
                }
                else
                {
                    //如果是常量的字符串项
                    var cspItem = parameterItem as ConstStringParameter;
                    if (cspItem != null)
                    {
                        // ConstStringParameter items are copied through their own Clone rather
                        // than through the setting's CloneRefItem.
                        clone.Parameters.Add(cspItem.Clone());
                    }
                }
            }
            return clone;
        }
    }

}
