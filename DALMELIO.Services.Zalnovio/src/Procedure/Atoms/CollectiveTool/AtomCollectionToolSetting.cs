/*
 * Keeps the ordered list of collection operation items for one collective-operation atom. Each
 * item's Sequence is kept equal to its position, and each item gets a unique default name with the
 * "@" prefix. AddItem numbers and names a new item, and RemoveItem releases the references held by
 * the item's parameters and then renumbers the items after it. The factory creates items by
 * method, both for AddItem(method) and during DoDeserialize. DoDeserialize rebuilds the list
 * sorted by Sequence, and DoSerialize writes the items in list order; every list change is
 * reported through OperationItemsChanged.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

    /// <summary>
    /// 集合运算选项
    /// </summary>
    public class AtomCollectionToolSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Raised with the list's own change arguments, which arrive through OnItemsChanged and
        /// OnOperationItemsChanged.
        /// </summary>
        public event CollectionChangedEventHandler<ICollectiveOperationItem> OperationItemsChanged;

        /// <summary>
        /// 多方法集合的标签
        /// </summary>
        public const string SegCollectiveOperationItems = "CollectiveOperationItems";

        /// <summary>
        /// 操作名的前缀
        /// </summary>
        public const string NamePrefix = "@";

        /// <summary>
        /// 运算项
        /// </summary>
        private NotificationList<ICollectiveOperationItem> _items;
        /// <summary>
        /// 集合运算项
        /// </summary>
        public IReadableList<ICollectiveOperationItem> Items
        {
            get { return _items; }
        }
        /// <summary>
        /// 集合原子
        /// </summary>
        public AtomCollectiveOperation Atom { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomCollectionToolSetting(AtomCollectiveOperation atom)
        {
            this.Atom = atom;
            // OnItemsChanged is passed to the list as its change callback, which connects list
            // changes to OperationItemsChanged.
            this._items = new NotificationList<ICollectiveOperationItem>(this.OnItemsChanged, 4);
        }

        /// <summary>
        /// 移除运算项
        /// </summary>
        /// <param name="item">运算项</param>
        public void RemoveItem(ICollectiveOperationItem item)
        {
            // Every reference held by the item's reference parameters is released through
            // RemoveReference before the item leaves the list; null entries and parameters without
            // a reference are skipped.
            if (item.OperationParameter.Parameters != null)
            {
                foreach (IParameterItem items in item.OperationParameter.Parameters)
                {
                    if (items != null)
                    {
                        if (items is IRefParameterItem refParameterItem)
                        {
                            this.RemoveReference(refParameterItem.RefItem);
                        }
                    }
                }
            }
            if (item != null)
            {
                // The removal and the renumbering that follows run inside the single scope
                // returned by LockOnCollectionChanged.
                using (_items.LockOnCollectionChanged())
                {
                    _items.Remove(item);
                    // Items after the removed one move down by one. For example, with sequences
                    // 0,1,2,3, removing 1 turns 2 and 3 into 1 and 2, so the sequences stay
                    // contiguous from 0 and AddItem's next sequence, Count, remains free.
                    var afterItems = _items.Where((x) => (x.Sequence > item.Sequence)).ToList();
                    for (int i = 0; i < afterItems.Count; i++)
                    {
                        afterItems[i].Sequence = afterItems[i].Sequence - 1;
                    }
                }
            }

            // This is the reverse of AddItem, which marks every added item as an output.
            item.IsOutput = false;
        }

        /// <summary>
        /// 添加运算项
        /// </summary>
        /// <param name="item">运算项</param>
        public void AddItem(ICollectiveOperationItem item)
        {
            if (item != null)
            {
                using (_items.LockOnCollectionChanged())
                {
                    // With three items numbered 0 to 2, the new item gets Sequence 3, which is its
                    // index after the Add below.
                    item.Sequence = _items.Count;
                    // The name is taken from the new sequence; for Sequence 3 this starts at
                    // "@Array4".
                    item.Name = this.CreateItemName(item.Sequence);
                    item.IsOutput = true;
                    _items.Add(item);
                }
            }
        }
        /// <summary>
        /// 添加运算项
        /// </summary>
        /// <param name="method">运算方法</param>
        public void AddItem(CollectiveOperationMethodEnums method)
        {
            // The factory returns null for a method it has no case for, and AddItem then adds
            // nothing.
            var operation = CollectiveOperationFatory.Create(this, method); //创建具体的运算工具
            AddItem(operation);
        }
        /// <summary>
        /// 检查项的名字是否有效
        /// </summary>
        /// <param name="name">项名</param>
        /// <returns>名称校验结果</returns>
        public NameValidResultEnum CheckOperationItemNameValid(string name)
        {
            //为空则返回false
            name = name?.Trim();
            // The checks run in order: empty name, prefix only, missing prefix, duplicate. For
            // example, " @ " trims to "@" and gives NotOnlyPrefix, and "Array1" gives
            // NotStartWithPrefix.
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
            {
                return NameValidResultEnum.NotEmpty;
            }
            if (name == AtomCollectionToolSetting.NamePrefix)
            {
                return NameValidResultEnum.NotOnlyPrefix;
            }
            if (!name.StartsWith(AtomCollectionToolSetting.NamePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return NameValidResultEnum.NotStartWithPrefix;
            }
            //查找重复
            var index = this.Items.FindIndex((x) => x.Name == name);
            if (index >= 0)
            {
                return NameValidResultEnum.NotDuplicate;
            }
            return NameValidResultEnum.Ok;
        }
     

        /// <summary>
        /// 创建默认的项名
        /// </summary>
        /// <param name="sequence">项在集合中的序列编号</param>
        /// <returns>默认的项名</returns>
        private string CreateItemName(int sequence)
        {
            //默认以序号作为名称
            //名称序号与参数序号相同
            const string name = AtomCollectionToolSetting.NamePrefix + "Array";
            // Numbering starts at sequence+1 and goes up until no item has that name. For sequence
            // 2, "@Array3" is tried first, then "@Array4" if an item already has "@Array3", and so
            // on.
            int i = sequence + 1;
            string result = name + i.ToString();
            while (_items.FirstOrDefault(p => p.Name == result) != null)
            {
                i++;
                result = name + i.ToString();
            }
            return result;
        }
        #region event
        private void OnItemsChanged(object sender, CollectionChangedArgs<ICollectiveOperationItem> e)
        {
            OnOperationItemsChanged(e);
        }

        protected virtual void OnOperationItemsChanged(CollectionChangedArgs<ICollectiveOperationItem> e)
        {
            this.OperationItemsChanged?.Invoke(this, e);
        }
        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            // The list is emptied first, so deserializing again replaces the items instead of
            // appending to them.
            this._items.Clear();

            List<ICollectiveOperationItem> tempItems = new List<ICollectiveOperationItem>();
            foreach (XElement item in ele.Element(AtomCollectionToolSetting.SegCollectiveOperationItems).Elements("CollectiveOperationItem"))
            {
                // An element without a Method attribute is read as an Insert operation.
                CollectiveOperationMethodEnums method = XmlHelper.GetAttributeValue(item, "Method", CollectiveOperationMethodEnums.Insert);
                ICollectiveOperationItem collectiveOperation = CollectiveOperationFatory.Create(this, method);
                // Elements whose method has no case in the factory give null and are skipped.
                if (collectiveOperation != null)
                {
                    collectiveOperation.Deserialize(item);
                    tempItems.Add(collectiveOperation);
                }
            }

            // Items are added in order of their stored Sequence, whatever their order in the XML,
            // and all of them are added in one AddRange call.
            this._items.AddRange(tempItems.OrderBy(x => x.Sequence));
        }
        protected override XElement DoSerialize()
        {
            // The result is a Setting element with one CollectiveOperationItems child, which
            // DoDeserialize looks for.
            XElement ele = new XElement(AtomCollectionToolSetting.SegSetting);
            XElement elementItems = new XElement(AtomCollectionToolSetting.SegCollectiveOperationItems);
            ele.Add(elementItems);
            foreach (ICollectiveOperationItem item in this.Items)
            {
                // Each item writes its own element; these are added in list order, which AddItem
                // and RemoveItem keep in step with Sequence.
                elementItems.Add(item.Serialize());
            }
            return ele;
        }

    }
}
