/*
 * Holds the ordered list of logical-operation items for one atom. Items are added with a sequence
 * equal to their list position and a unique "@"-prefixed name, and removing one closes the gap in
 * the sequence. The setting also checks user-entered item names and validates references. It
 * serializes the items to XML and rebuilds them through LogicalOperationFatory, sorted by
 * Sequence. List changes are forwarded to OperationItemsChanged.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Collections;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class AtomLogicalOperationToolSetting : AtomInputSettingBase
    {
        public const string SegLogicalOperationItems = "LogicalOperationItems";

        public event CollectionChangedEventHandler<ILogicalOperationItem> OperationItemsChanged;

        /// <summary>
        /// 所有逻辑运算项目名称的起始字母
        /// </summary>
        public const string NamePrefix = "@";

        /// <summary>
        /// Notifies OnItemsChanged on each change, which raises OperationItemsChanged. It is
        /// exposed read-only through Items.
        /// </summary>
        private NotificationList<ILogicalOperationItem> _items;

        public IReadableList<ILogicalOperationItem> Items
        {
            get
            {
                return _items;
            }
        }

        public AtomLogicalOperation Atom
        {
            get;
        }

        public AtomLogicalOperationToolSetting(AtomLogicalOperation atom)
        {
            this.Atom = atom;
            this._items = new NotificationList<ILogicalOperationItem>(OnItemsChanged, 4);

        }

        /// <summary>
        /// The item's reference parameters are released from this setting before their list is
        /// cleared. This keeps the setting from holding references for parameters that no longer
        /// exist.
        /// </summary>
        public void RemoveItem(ILogicalOperationItem item)
        {
            if (item.OperationParameter.Parameters != null)
            {
                foreach (var pm in item.OperationParameter.Parameters)
                {
                    if (pm != null)
                    {
                        var m = pm as IRefParameterItem;
                        if (m != null)
                        {
                            this.RemoveReference(m.RefItem);
                        }
                    }
                }
                item.OperationParameter.Parameters.Clear();
            }
            if (item != null)
            {
                using (this._items.LockOnCollectionChanged())
                {
                    _items.Remove(item);
                    // Later items move down by one to keep sequences contiguous. For example,
                    // removing the item with Sequence 1 from items 0, 1, 2, 3 turns 2 and 3 into 1
                    // and 2.
                    var lst2Switch = this._items.Where(x => x.Sequence > item.Sequence).ToList();
                    for (int i = 0; i < lst2Switch.Count; i++)
                    {
                        lst2Switch[i].Sequence = lst2Switch[i].Sequence - 1;
                    }
                }
            }
            item.IsOutput = false;
        }


        /// <summary>
        /// The new item always goes to the end: its Sequence is the current count, and it is marked
        /// as an output. The item must derive from LogicalOperationItemBase because its DefaultName
        /// seeds the generated name.
        /// </summary>
        public void AddItem(ILogicalOperationItem item)
        {
            if (item != null)
            {
                using (this._items.LockOnCollectionChanged())
                {
                    item.Sequence = _items.Count;
                    item.Name = CreateItemName(item.Sequence, (item as LogicalOperationItemBase).DefaultName); ;
                    item.IsOutput = true;
                    this._items.Add(item);
                }
            }
        }

        public void AddItem(LogicalOperationMethodEnums method)
        {
            var newItem = LogicalOperationFatory.Create(this, method);
            this.AddItem(newItem);
        }

        public NameValidResultEnum CheckOperationItemNameValid(string name)
        {
            name = name?.Trim();
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
            {
                return NameValidResultEnum.NotEmpty;
            }
            else if (name == NamePrefix)
            {
                return NameValidResultEnum.NotOnlyPrefix;
            }
            else if (!name.StartsWith(NamePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return NameValidResultEnum.NotStartWithPrefix;
            }

            var sameNameItemIndex = this.Items.FindIndex(x => x.Name == name);
            if (sameNameItemIndex >= 0)
            {
                return NameValidResultEnum.NotDuplicate;
            }

            return NameValidResultEnum.Ok;
        }


        private string CreateItemName(int sequence,string typeName)
        {
            string pm = NamePrefix + typeName;
            int seq = sequence + 1;
            string name = pm + seq.ToString();
            while (true)
            {
                var sameName = this._items.FirstOrDefault(p => p.Name == name);
                if (sameName == null)
                {
                    break;
                }
                else
                {
                    seq++;
                    name = pm + seq.ToString();
                    continue;
                }
            }

            return name;
        }

        private void OnItemsChanged(object sender, CollectionChangedArgs<ILogicalOperationItem> e)
        {
            this.OnOperationItemsChanged(e);
        }

        protected virtual void OnOperationItemsChanged(CollectionChangedArgs<ILogicalOperationItem> e)
        {
            this.OperationItemsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// A reference already held by this setting is valid unless its recorded source is gone
        /// from the referenced-data service. If it has no entry in RefSources, it counts as valid.
        /// </summary>
        public override bool ValidateRefItem(RefItemBase item)
        {
            if (this.ContainsReference(item))
            {
                if (RefSources.TryGetValue(item.Id, out RefInfo refInfo))
                {
                    var refService = ServiceManager.Instance.GetService<IReferencedDataService>();
                    if (!refService.Contains(refInfo.SourceId))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // A reference not yet held must have a customizable type and must resolve to data.
                if (!IsCustomableType(item.Type) || this.GetReferencedData(item) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The existing items are cleared, and each stored element is rebuilt through the factory
        /// from its Method attribute, which defaults to StringCompare. Methods the factory does not
        /// map give null and are skipped.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            this._items.Clear();
            List<ILogicalOperationItem> items = new List<ILogicalOperationItem>();
            
            foreach (var parameterEle in ele.Element(SegLogicalOperationItems).Elements("LogicalOperationItem"))
            {
                var method = XmlHelper.GetAttributeValue(parameterEle, "Method", LogicalOperationMethodEnums.StringCompare);
                var st = LogicalOperationFatory.Create(this, method);
                if (st != null)
                {
                    st.Deserialize(parameterEle);
                    items.Add(st);
                }
            }
            // The items are sorted by their stored Sequence and added in one batch, so list order
            // matches sequence order whatever the XML order is.
            this._items.AddRange(items.OrderBy(x => x.Sequence));
        }

        /// <summary>
        /// The items are written inside a LogicalOperationItems element in list order, under the
        /// setting element that DoDeserialize reads.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement st = new XElement(SegSetting);
            XElement pe = new XElement(SegLogicalOperationItems);
            st.Add(pe);
            foreach (var item in this.Items)
            {
                pe.Add(item.Serialize());
            }
            return st;    
        }
    }

    public static class LogicalOperationFatory
    {
        public static ILogicalOperationItem Create(AtomLogicalOperationToolSetting atomSetting, LogicalOperationMethodEnums method)
        {
            ILogicalOperationItem nItem = null;
            // Maps each of the six listed methods to its item class. Any other value returns null,
            // and callers such as DoDeserialize skip that result.
            switch (method)
            {
                case LogicalOperationMethodEnums.NumericCompare:
                    nItem = new LogicalOperationNumericCompareItem(atomSetting);
                    break;
                case LogicalOperationMethodEnums.StringCompare:
                    nItem = new LogicalOperationStringCompareItem(atomSetting);
                    break;
                case LogicalOperationMethodEnums.And:
                    nItem = new LogicalOperationAndItem(atomSetting);
                    break;
                case LogicalOperationMethodEnums.OR:
                    nItem = new LogicalOperationOrItem(atomSetting);
                    break;
                case LogicalOperationMethodEnums.XOR:
                    nItem = new LogicalOperationXORItem(atomSetting);
                    break;
                case LogicalOperationMethodEnums.Not:
                    nItem = new LogicalOperationNotItem(atomSetting);
                    break;
            }
            return nItem;
        }
    }
}
