/*
 * Adds a string reference parameter, RefIndexValue, to the inherited Input. Loading reads the
 * first Parameter element under Parameters into it. Cloning rebuilds both references from
 * CloneRefItem results and replaces the index entry in Parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class GetIndexParameter : CollectiveOperationInputParameter
    {

        public RefParameterItem<string> RefIndexValue { get; private set; }
        #region 成员
        public GetIndexParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            RefIndexValue = new RefParameterItem<string>(atomSetting) { PropertyName="RefIndexValue"};
            this.Parameters.Add(RefIndexValue);
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Expects a Parameters element with at least one Parameter child; without them this
            // throws, and the index value is read from the first child only.
            var paramSegments = ele.Element(SegParameters).Elements("Parameter");
            var itemlist = paramSegments.ToList();
            RefIndexValue.Deserialize(itemlist[0]);
        }
        #endregion
        public override ICollectiveOperationParameter CloneParammeter()
        {
            var cloneParam = new GetIndexParameter(AtomSetting, Owner);
            var seriEle = this.Serialize();
            cloneParam.Deserialize(seriEle);
            var inputRef = AtomSetting.CloneRefItem(Input.RefItem, true);
            cloneParam.Input = new RefParameterItem<string>(AtomSetting, inputRef);
            var refIndex = AtomSetting.CloneRefItem(RefIndexValue.RefItem, true);
            // The deserialized RefIndexValue is removed before the property is reassigned, because
            // Remove needs the old instance. The new item is then added, so the clone's Parameters
            // holds one index entry and ParametersChanged fires for both changes.
            cloneParam.Parameters.Remove(cloneParam.RefIndexValue);
            cloneParam.RefIndexValue = new RefParameterItem<string>(AtomSetting, refIndex);
            cloneParam.Parameters.Add(cloneParam.RefIndexValue);
            return cloneParam;
        }
    }
}
