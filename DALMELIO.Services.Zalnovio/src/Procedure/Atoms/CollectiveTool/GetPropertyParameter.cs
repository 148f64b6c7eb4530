/*
 * Adds a plain string parameter, GetProperty, to the inherited Input, and loading reads the first
 * Parameter element under Parameters into it. Because GetProperty holds its value directly, the
 * XML copy in CloneParammeter carries that value over. Only Input is rebuilt, from a cloned
 * reference item.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class GetPropertyParameter : CollectiveOperationInputParameter
    {

        public ParameterItem<string> GetProperty { get; private set; }
        #region 成员
        public GetPropertyParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            GetProperty = new ParameterItem<string>() { PropertyName = "GetProperty" };
            this.Parameters.Add(GetProperty);
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Expects at least one Parameter element under Parameters and throws otherwise; only
            // the first one is read.
            var paramSegments = ele.Element(SegParameters).Elements("Parameter");
            var itemlist = paramSegments.ToList();
            GetProperty.Deserialize(itemlist[0]);
        }
        #endregion

        public override ICollectiveOperationParameter CloneParammeter()
        {
            var cloneParam = new GetPropertyParameter(AtomSetting, Owner);
            var seriEle = this.Serialize();
            cloneParam.Deserialize(seriEle);
            var refItem = AtomSetting.CloneRefItem(Input.RefItem, true);
            cloneParam.Input = new RefParameterItem<string>(AtomSetting, refItem);
            return cloneParam;
        }
    }
}
