/*
 * Keeps an ordered collection of data items in step with an id-to-item dictionary and a name-to-id
 * dictionary, so items can be found by position, id or name. Most changes (insert, move, remove,
 * rename, type change, value set or reset) update these views and then raise DataItemChanged with
 * a change mode and old and new values. Events raised by a registered item are passed on through
 * the same event, and the name map is adjusted first when the event is a rename. The two concrete
 * subclasses create their own item type and save or load the list as XML. Loading clears the
 * collection and appends the items in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 数据项集合抽象
    /// </summary>
    public abstract class DataItems<T> :  IModifiableDataItems<T>, ISerialize where T : IDataItem
    {
        public abstract System.Xml.Linq.XElement Serialize();
        public abstract void Deserialize(System.Xml.Linq.XElement ele);
        /// <summary>
        /// Factory that Add and Insert use to build an item from raw fields; each subclass returns
        /// its own concrete item type.
        /// </summary>
        protected abstract T GenerateItem(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false);

        /// <summary>
        /// Every invocation passes the collection as sender, including events passed on from
        /// individual items.
        /// </summary>
        public event EventHandler<DataItemEventArgs> DataItemChanged;
        /// <summary>
        /// Maps name to id, so name lookups go through _itemsDic. Writing a name that is already
        /// mapped overwrites its entry, so only the most recent id for a shared name is kept.
        /// </summary>
        protected IDictionary<string, string> _nameToIdDic = new Dictionary<string, string>();
        /// <summary>
        /// Decides membership: Insert, Remove, the Contains methods and the id lookups all check
        /// this dictionary, not the list.
        /// </summary>
        protected IDictionary<string, T> _itemsDic = new Dictionary<string, T>();   // <id-tag>
        /// <summary>
        /// Holds the order that Items exposes and that Serialize writes.
        /// </summary>
        protected List<T> _items = new List<T>();  // 数据项集合的重构方法中带入的实参，用List

        protected DataItems()
        {
            
        }
        
        /// <summary>
        /// Hands out the live list, so callers see later changes without asking again.
        /// </summary>
        public IReadOnlyList<T> Items { get => _items; }

        /// <summary>
        /// Scans the whole list on every read.
        /// </summary>
        public int FixedItemCount { get => _items.Count(item => item.IsFixed); }

        public void Add(T item)
        {
            // Inserting at the current count appends the item.
            Insert(_items.Count, item);
        }

        public T Add(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false)
        {
            return Insert(_items.Count, id, name, isFixed, type, value, isOtherItem);
        }

        public virtual void Insert(int index, T item)
        {
            // A duplicate id is ignored: nothing is added and no event is raised. The overload
            // that generates an item still returns its unadded instance.
            if (!_itemsDic.ContainsKey(item.Id))
            {
                // 如果没有赋值，就进行初始化
                if (item.Value == null) item.ResetValue();

                _itemsDic[item.Id] = item;
                _nameToIdDic[item.Name] = item.Id;  // 添加name
                // The index must lie between 0 and Count inclusive, or List.Insert throws.
                _items.Insert(index, item);

                // Subscribes to the item's own events so they are passed on by this collection.
                RegisterDataItem(item);

                // notify DataItemChanged
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.Added, null, item);
                DataItemChanged?.Invoke(this, e);
            }
        }

        public T Insert(int index, string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false)
        {
            T item = GenerateItem(id, name, isFixed, type, value, isOtherItem);
            Insert(index, item);
            return item;
        }

        public void Move(int oldIndex, int newIndex)
        {
            // Both indices must be inside the current list; otherwise nothing moves and no event
            // fires. With 3 items, MoveBackward on the last one gives Move(2,3) and MoveForeward
            // on the first gives Move(0,-1), and both are ignored.
            if (oldIndex >= 0 && oldIndex < _items.Count && newIndex >= 0 && newIndex < _items.Count)
            {
                T item = _items[oldIndex]; // items的索引位置
                // The item is removed before it is reinserted, so newIndex is its final position.
                // For [A,B,C], Move(0,2) leaves [B,C] and then yields [B,C,A].
                _items.Remove(item);
                _items.Insert(newIndex, item);

                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.Moved, oldIndex, newIndex);  // 索引发生了变化
                DataItemChanged?.Invoke(this, e);
            }
        }


        public virtual void Remove(T item)
        {
            // An unknown id is ignored and raises no event.
            if (_itemsDic.ContainsKey(item.Id))
            {
                _itemsDic.Remove(item.Id);  // items的key
                _nameToIdDic.Remove(item.Name); // 删除name
                _items.Remove(item);  // items的索引位置
                // Stops passing on the item's events once it has left the collection.
                UnregisterDataItem(item);

                // For Removed, the old value is the item and the new value is null.
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.Removed, item, null);
                DataItemChanged?.Invoke(this, e);
            }
        }

        public void Remove(string id)
        {
            if (_itemsDic.ContainsKey(id))
            {
                T item = _itemsDic[id];
                Remove(item);
            }
        }

        public void MoveForeward(string id)
        {
            if (_itemsDic.ContainsKey(id))
            {
                T item = _itemsDic[id];
                int index = _items.IndexOf(item);  // 索引
                Move(index, index - 1);
            }
        }

        public void MoveBackward(string id)
        {
            if (_itemsDic.ContainsKey(id))
            {
                T item = _itemsDic[id];
                int index = _items.IndexOf(item);
                Move(index, index + 1);
            }
        }


        public void Rename(string id, string newName)
        {
            if (_itemsDic.TryGetValue(id, out T item))
            {
                string oldName = item.Name;

                item.Rename(newName);

                // The guard makes a missing old-name entry harmless before the new name is mapped.
                if (_nameToIdDic.ContainsKey(oldName))
                    _nameToIdDic.Remove(oldName);

                // Overwrites any entry that already maps newName to another item.
                _nameToIdDic[newName] = item.Id;
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.Renamed, oldName, newName);
                DataItemChanged?.Invoke(this, e);
            }
        }

        public void ChangeType(string id, Type newType)  // 更改数据类型，如int、double
        {
            if (_itemsDic.TryGetValue(id, out T item))
            {
                Type oldType = item.Type;
                item.ChangeType(newType);
                // The event carries the old and new Type objects as its values.
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.TypeChanged, oldType, newType);
                DataItemChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Returns null both for an unknown name and for an item whose value is null;
        /// ContainsByName tells the two apart.
        /// </summary>
        public object GetValueByName(string name)
        {
            T item = GetItemByName(name);
            if (item != null)
            {
                return item.GetValue();  // IDataItem的GetValue
            }
            return null;
        }

        public object GetValueById(string id)
        {
            T item = GetItemById(id);
            if (item != null)
            {
                return item.GetValue();  // IDataItem的GetValue
            }
            return null;
        }

        public bool SetValueByName(string name, object value)
        {
            T item = GetItemByName(name);
            if (item != null)
            {
                object oldValue = item.GetValue();
                // 调用IDataItem的方法
                bool isSuc = item.SetValue(value, false);
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.ValueChanged, oldValue, value);
                DataItemChanged?.Invoke(this, e);
                // False either when SetValue fails here or, below, when no item has this name.
                return isSuc;
            }
            return false;
        }

        public bool SetValueById(string id, object value)
        {
            if (_itemsDic.TryGetValue(id, out T item))
            {
                object oldValue = item.GetValue();
                // 调用IDataItem的方法
                bool isSuc = item.SetValue(value, false);
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.ValueChanged, oldValue, value);
                DataItemChanged?.Invoke(this, e);
                return isSuc;
            }
            return false;
        }

        public void ResetValueByName(string name)
        {
            T item = GetItemByName(name);
            if (item != null)
            {
                object oldValue = item.GetValue();
                // 调用IDataItem的方法（原因是每种类型的初始化值不同）
                item.ResetValue();
                // Reads the value back after the reset so the event reports what is actually
                // stored.
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.ValueChanged, oldValue, item.GetValue());
                DataItemChanged?.Invoke(this, e);
            }
        }

        public void ResetValueById(string id)
        {
            T item = GetItemById(id);
            if (item != null)
            {
                object oldValue = item.GetValue();
                item.ResetValue();
                DataItemEventArgs e = new DataItemEventArgs(item, DataItemChangeMode.ValueChanged, oldValue, item.GetValue());
                DataItemChanged?.Invoke(this, e);
            }
        }

        public T GetItemByName(string name)
        {
            if (_nameToIdDic.TryGetValue(name, out string id))
            {
                // Relies on every name entry pointing at an id that is still present; a stale
                // entry would make this indexer throw.
                return _itemsDic[id];
            }
            // For reference item types this is null.
            return default;
        }

        public T GetItemById(string id)
        {
            if (_itemsDic.TryGetValue(id, out T item))
            {
                return item;
            }
            return default;
        }

        /// <summary>
        /// GetItemById returns default for an unknown oldId, and item.Id then throws. A newId that
        /// is already used by another item throws before anything is changed. No
        /// change event is raised.
        /// </summary>
        public void UpdateItemId(string oldId, string newId)
        {
            var item = GetItemById(oldId);
            if (newId != oldId && _itemsDic.ContainsKey(newId))
                throw new ArgumentException("An item with the same id already exists.", nameof(newId));
            // Takes the item out of the id map before its id changes.
            _itemsDic.Remove(item.Id);

            // Repoints the item's name entry to the new id. The list keeps the same instance, so
            // its position does not change.
            _nameToIdDic[item.Name] = newId;

            item.SetId(newId);

            // Re-adds the item under its new id. When newId equals oldId, this only removes and
            // re-adds the same entry.
            _itemsDic.Add(item.Id, item);
        }

        public int IndexOf(T dataItem)
        {
            return _items.IndexOf(dataItem);
        }

        public void Clear()
        {
            // Iterates over a snapshot because Remove edits _items. Each item raises its own
            // Removed event and is unsubscribed.
            foreach (var item in _items.ToList())
            {
                this.Remove(item);
            }
        }

        public bool ContainsById(string id)
        {
            return _itemsDic.ContainsKey(id);
        }

        public bool ContainsByName(string name)
        {
            // True only when the name is mapped and its id is still in the id map.
            return _nameToIdDic.TryGetValue(name, out string id) && _itemsDic.ContainsKey(id);
        }

        protected void RegisterDataItem(IDataItem dataItem)
        {
            // Unsubscribing first keeps a single subscription when the same item is registered
            // twice, so its events are not passed on twice.
            dataItem.DataItemChanged -= DataItem_DataItemChanged;
            dataItem.DataItemChanged += DataItem_DataItemChanged;
        }

        protected void UnregisterDataItem(IDataItem dataItem)
        {
            dataItem.DataItemChanged -= DataItem_DataItemChanged;
        }

        /// <summary>
        /// Lets subclasses raise DataItemChanged, which only the declaring class can invoke
        /// directly.
        /// </summary>
        protected void NotifyDataItemChanged(IDataItem dataItem, DataItemChangeMode changeMode, object oldValue, object newValue)
        {
            DataItemEventArgs e = new DataItemEventArgs(dataItem, changeMode, oldValue, newValue);
            DataItemChanged?.Invoke(this, e);
        }

        private void DataItem_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // For renames raised by an item, moves the name entry to the new name. Non-string or
            // missing values leave the name map unchanged.
            if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                string oldName = e.OldValue as string;
                string newName = e.NewValue as string;
                if (oldName != null && this._nameToIdDic.TryGetValue(oldName, out string oldid))
                {
                    _nameToIdDic.Remove(oldName);
                    if (newName != null) _nameToIdDic[newName] = oldid;
                }
            }
            // Passes the item's event arguments on unchanged, with the collection as sender.
            DataItemChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// OutputItems
    /// </summary>
    public class OutputItems : DataItems<IOutputItem>, IOutputItems
    {
        /// <summary>
        /// Name of the root element that Serialize writes.
        /// </summary>
        public const string SegOutputItems = "OutputItems";

        public override System.Xml.Linq.XElement Serialize()
        {
            System.Xml.Linq.XElement ele = new System.Xml.Linq.XElement(SegOutputItems);
            foreach (IOutputItem outputItem in _items)
            {
                ele.Add(outputItem.Serialize());
            }
            return ele;
        }

        public override void Deserialize(System.Xml.Linq.XElement ele)
        {
            // Clearing first raises Removed for each current item before the XML contents are
            // added.
            this.Clear();
            foreach (var item in ele.Elements())
            {
                // Every child element is read as an OutputItem, whatever its element name.
                OutputItem outputItem = new OutputItem();
                outputItem.Deserialize(item);
                // Appends each item, so document order is kept. A later element that repeats an id
                // is dropped by Insert.
                this.Insert(_items.Count, outputItem);
            }
        }

        protected override IOutputItem GenerateItem(string id, string name, bool isFixed, Type type, object value = null, bool isOtherItem = false)
        {
            return new OutputItem(id, name, isFixed, type, value, isOtherItem);
        }
    }
    
    /// <summary>
    /// CommonResultItems
    /// </summary>
    public class CommonResultItems : DataItems<ICommonResultItem>, ICommonResultItems
    {
        public const string SegCommonResultItems = "CommonResultItems";

        public override System.Xml.Linq.XElement Serialize()
        {
            System.Xml.Linq.XElement ele = new System.Xml.Linq.XElement(SegCommonResultItems);
            foreach (ICommonResultItem cri in _items)
            {
              ele.Add(cri.Serialize());
            }
            return ele;
        }

        public override void Deserialize(System.Xml.Linq.XElement ele)
        {
            // Clearing first raises Removed for each current item before the XML contents are
            // added.
            this.Clear();
            foreach (var item in ele.Elements())
            {
                CommonResultItem cri = new CommonResultItem();
                cri.Deserialize(item);
                // Add appends, so document order is kept and a repeated id is dropped.
                this.Add(cri);
            }
        }

        protected override ICommonResultItem GenerateItem(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false)
        {
            return new CommonResultItem(id, name, isFixed, type, value, isOtherItem);
        }
    }
}
