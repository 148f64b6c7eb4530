/*
 * Parameter set for descending ordering that holds only the inherited Input. CloneParammeter
 * copies the settings through XML, then gives the copy an Input built from CloneRefItem's result
 * rather than this instance's reference item.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class DescendingOrderParameter : CollectiveOperationInputParameter
    {

        #region 成员
        public DescendingOrderParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
        }
        #endregion
        public override ICollectiveOperationParameter CloneParammeter()
        {
            var cloneParam = new DescendingOrderParameter(AtomSetting, Owner);
            var seriEle = this.Serialize();
            cloneParam.Deserialize(seriEle);
            var refItem = AtomSetting.CloneRefItem(Input.RefItem, true);
            cloneParam.Input = new RefParameterItem<string>(AtomSetting, refItem);
            return cloneParam;
        }
    }
}
