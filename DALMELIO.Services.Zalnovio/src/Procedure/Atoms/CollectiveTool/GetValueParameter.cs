/*
 * Adds an int reference parameter, RefValueIndex, to the inherited Input. Loading reads the first
 * Parameter element under Parameters into it. Cloning rebuilds both references from CloneRefItem
 * results and replaces the index entry in Parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class GetValueParameter : CollectiveOperationInputParameter
    {

        public RefParameterItem<int> RefValueIndex { get; private set; }
        #region 成员
        public GetValueParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            RefValueIndex = new RefParameterItem<int>(atomSetting) { PropertyName="RefValueIndex"};
            this.Parameters.Add(RefValueIndex);
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Expects at least one Parameter element under Parameters and throws otherwise; only
            // the first one is read.
            var paramSegments = ele.Element(SegParameters).Elements("Parameter");
            var itemlist = paramSegments.ToList();
            RefValueIndex.Deserialize(itemlist[0]);
        }
        #endregion

        public override ICollectiveOperationParameter CloneParammeter()
        {
            var cloneParam = new GetValueParameter(AtomSetting, Owner);
            var seriEle = this.Serialize();
            cloneParam.Deserialize(seriEle);
            var inputRef = AtomSetting.CloneRefItem(Input.RefItem, true);
            cloneParam.Input = new RefParameterItem<string>(AtomSetting, inputRef);
            var refIndex = AtomSetting.CloneRefItem(RefValueIndex.RefItem, true);
            // Removing the old item before reassigning keeps a single index entry in the clone's
            // Parameters. The new entry is appended at the end, so it follows the other parameters
            // on the next Serialize.
            cloneParam.Parameters.Remove(cloneParam.RefValueIndex);
            cloneParam.RefValueIndex = new RefParameterItem<int>(AtomSetting, refIndex);
            cloneParam.Parameters.Add(cloneParam.RefValueIndex);
            return cloneParam;
        }
    }
}
