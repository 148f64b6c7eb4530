/*
 * Input parameter of the clear operation. It adds only a clone to its base: the clone copies this
 * parameter's serialized state and then gives the copy its own Input wrapper, built on a cloned
 * reference item.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class ClearParameter : CollectiveOperationInputParameter
    {
        #region Ctor

        public ClearParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner)
            : base(atomSetting, owner)
        {

        }
        #endregion

        #region Method
        public override ICollectiveOperationParameter CloneParammeter()
        {
            ClearParameter parameter = new ClearParameter(this.AtomSetting, this.Owner);
            var xml = this.Serialize();
            parameter.Deserialize(xml);
            // Wrapping the CloneRefItem result in a fresh RefParameterItem keeps the copy's Input
            // from being the same object as this one's.
            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(this.AtomSetting, refItem);
            return parameter;
        }
        #endregion

    }
}
