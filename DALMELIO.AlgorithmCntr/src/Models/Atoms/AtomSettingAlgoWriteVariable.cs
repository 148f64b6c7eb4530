/*
 * Holds the write-variable atom's list of target/source reference pairs and converts it to and
 * from XML. Each pair is an AlgoFlowVarItem whose references are created and released through this
 * setting. Adding, removing or retyping a pair should therefore go through Add, Remove,
 * ChangeSource or the item's Restore methods so the reference bookkeeping stays in step. Saving
 * writes only the Var/VarSource format, while loading also accepts files where the target was
 * stored as a variable id attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms
{
    public class AtomSettingAlgoWriteVariable : AtomInputSettingBase
    {
        /// <summary>
        /// Attribute holding the target variable id in the older format; it is read on load but
        /// never written.
        /// </summary>
        private const string SegVarId = "VarId"; //兼容老的
        private const string SegVarSource = "VarSource";//名称值

        private const string SegVar = "Var";
        private const string SegVarItem = "VarItem";

        private List<AlgoFlowVarItem> _items;
        /// <summary>
        /// 显示的值
        /// </summary>
        public List<AlgoFlowVarItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public AtomSettingAlgoWriteVariable()
        {
            _items = new List<AlgoFlowVarItem>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Loading takes two passes: the first builds one item per VarItem element with its
            // source, and the second fills in each item's target.
            _items = new List<AlgoFlowVarItem>();
            for (int i = 0; i < ele.Elements().Count(); i++)
            {
                var element = ele.Elements().ElementAt(i);
                if (element.Name == SegVarItem)
                {
                    AlgoFlowVarItem varItem = new AlgoFlowVarItem(this);
                    varItem.Source = CreateRefItem(element.Element(SegVarSource).Element("RefItem"));
                    _items.Add(varItem);
                }
            }
            for (int i = 0; i < ele.Elements().Count(); i++)
            {
                var element = ele.Elements().ElementAt(i);
                if (element.Name == SegVarItem)
                {
                    AlgoFlowVarItem varItem = _items[i];
                    var var = element.Element(SegVar);
                    // Current-format elements carry a Var element with a serialized reference.
                    if (var != null)
                    {
                        varItem.Var = CreateRefItem(var.Element("RefItem"));
                    }
                    else
                    {
                        // 如果当前设置没有，则查找变量设置，该方法兼容老的保存
                        var sourceId = XmlHelper.GetAttributeValue<string>(element, SegVarId);
                        var vars = ServiceManager.Instance.GetService<IVariableService>().Items;
                        var source = vars.FirstOrDefault(x => x.Id == sourceId);
                        // An id not found among the variable service's items gives an object-typed
                        // reference. The id is still stored through SetReference.
                        varItem.Var = CreateRefItem(source == null ? typeof(object) : source.Type);
                        SetReference(varItem.Var, sourceId, "");
                    }
                }
            }
        }

        protected override XElement DoSerialize()
        {
            // Writes one VarItem per pair in list order, each holding VarSource then Var. Item Ids
            // are not written, so every load assigns fresh ones.
            XElement ele = new XElement("Setting");

            foreach (var item in _items)
            {
                XElement varItemElement = new XElement(SegVarItem);
                varItemElement.Add(new XElement(SegVarSource, item.Source.Serialize()));
                varItemElement.Add(new XElement(SegVar, item.Var.Serialize()));
                ele.Add(varItemElement);
            }

            return ele;

        }

        /// <summary>
        /// 添加数据，初始化类型为object
        /// </summary>
        public AlgoFlowVarItem Add()
        {
            // 添加变量时添加默认类型为object
            AlgoFlowVarItem item = new AlgoFlowVarItem(this)
            {
                Var = CreateRefItem<object>(),
                Source = CreateRefItem<object>(),
            };
            Items.Add(item);
            return item;
        }
        /// <summary>
        /// 删除数据项
        /// </summary>
        public void Remove(AlgoFlowVarItem item)
        {
            // Both references are released before the item leaves the list.
            RemoveReference(item.Source);
            RemoveReference(item.Var);
            Items.Remove(item);
        }
        /// <summary>
        /// 改变source的引用类型
        /// </summary>
        public void ChangeSource(AlgoFlowVarItem item, Type newType)
        {
            // The old source reference is released and replaced by one of the new type, dropping
            // the previous selection; the target is left untouched.
            RemoveReference(item.Source);
            item.Source = CreateRefItem(newType);
        }
    }

    /// <summary>
    /// 每一个变量的设置
    /// </summary>
    public class AlgoFlowVarItem
    {
        /// <summary>
        /// Keeps the owning setting so the Restore methods can release and create references
        /// through it.
        /// </summary>
        public AlgoFlowVarItem(AtomSettingAlgoWriteVariable setting)
        {
            _setting = setting;
            // A new Guid is made on each construction and never serialized, so it identifies a
            // pair only until the setting is reloaded.
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }
        /// <summary>
        /// 选择的变量
        /// </summary>
        public RefItemBase Var { get; set; }
        /// <summary>
        /// 选择的变量的值
        /// </summary>
        public RefItemBase Source { get; set; }

        AtomSettingAlgoWriteVariable _setting;
        /// <summary>
        /// 恢复默认值，方便用户重选
        /// </summary>
        public void Restore()
        {
            RestoreVar();
            RestoreSource();
        }

        /// <summary>
        /// 恢复默认值，方便用户重选
        /// </summary>
        public void RestoreVar()
        {
            _setting.RemoveReference(Var);
            // Releases the old reference first, then resets to an object-typed one so any variable
            // can be chosen again.
            Var = _setting.CreateRefItem(typeof(object));
        }

        /// <summary>
        /// 恢复默认值，方便用户重选
        /// </summary>
        public void RestoreSource()
        {
            _setting.RemoveReference(Source);
            Source = _setting.CreateRefItem(typeof(object));
        }
    }   
}
