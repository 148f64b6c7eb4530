/*
 * Holds the settings for an operation that appends a value to the end of a collection: a reference
 * to the value, kept alongside the inherited input reference. The constructor puts RefEndValue
 * into the Parameters list, and OnDeserialize reads it back from the first Parameter element under
 * Parameters. CloneParammeter copies the configuration by writing this instance to XML and reading
 * it into a new one. It then swaps the Input and RefEndValue wrappers for new ones built around
 * reference items cloned by AtomSetting.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
    /// <summary>
    /// 添加参数类，用于序列化添加操作的参数信息
    /// </summary>
    public class AddToEndParameter : CollectiveOperationInputParameter
    {
        /// <summary>
        /// 要添加的值的引用
        /// </summary>
        public RefParameterItem<string> RefEndValue { get; private set; }

        /// <summary>
        /// 添加参数类的构造函数
        /// </summary>
        /// <param name="atomSetting">原子设置</param>
        /// <param name="owner">操作项</param>
        public AddToEndParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            this.RefEndValue = new RefParameterItem<string>(atomSetting) { PropertyName = "RefEndValue" };
            // Registering the item in Parameters makes it part of the list that is written out and
            // then read back by OnDeserialize below.
            this.Parameters.Add(this.RefEndValue);
        }

        /// <summary>
        /// 解析方法
        /// </summary>
        /// <param name="ele">配置节点</param>
        protected override void OnDeserialize(XElement ele)
        {
            // The base reads its own part of the element first; only the end-value reference is
            // read here.
            base.OnDeserialize(ele);
            // Parameter elements are matched by position, so items[0] must be the element written
            // for RefEndValue. A missing Parameters element or an empty list throws here instead
            // of leaving RefEndValue unset.
            List<XElement> items = ele.Element(OperationParameterBase.SegParameters).Elements("Parameter").ToList();
            this.RefEndValue.Deserialize(items[0]);
        }

        public override ICollectiveOperationParameter CloneParammeter()
        {
            // The copy shares this instance's AtomSetting and Owner; only its settings and
            // reference items are duplicated.
            AddToEndParameter addToEndParameter = new AddToEndParameter(this.AtomSetting, this.Owner);
            // Serialize and Deserialize copy every serialized setting into the new instance in one
            // round trip.
            XElement serialize = this.Serialize();
            addToEndParameter.Deserialize(serialize);
            // The deserialized Input would still describe the same reference, so it is replaced by
            // a wrapper around a reference item cloned by the setting.
            RefItemBase refInput = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            addToEndParameter.Input = new RefParameterItem<string>(AtomSetting, refInput);

            RefItemBase refEndValue = AtomSetting.CloneRefItem(this.RefEndValue.RefItem, true);
            // The deserialized RefEndValue is removed first, so Parameters does not hold both the
            // old wrapper and the new one.
            addToEndParameter.Parameters.Remove(addToEndParameter.RefEndValue);
            addToEndParameter.RefEndValue = new RefParameterItem<string>(AtomSetting, refEndValue);
            addToEndParameter.Parameters.Add(addToEndParameter.RefEndValue);
            return addToEndParameter;
        }
    }
}
