using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// Holds every data item a setting can reference (step outputs and common results, variables,
    /// recipe items, system variables) by id, and resolves the reference items of the settings.
    /// </summary>
    public class ReferencedDataService : IReferencedDataService, IResetService
    {
        private readonly Dictionary<string, IDataItem> _items = new Dictionary<string, IDataItem>();
        private readonly object _lock = new object();

        public IReadOnlyList<IDataItem> Items
        {
            get { lock (_lock) return _items.Values.ToList(); }
        }

        public event EventHandler<DataItemEventArgs> ItemChanged;

        public bool Contains(string id)
        {
            if (id == null) return false;
            lock (_lock) return _items.ContainsKey(id);
        }

        public Type GetSourceType(string id)
        {
            return Find(id)?.Type;
        }

        public void AddItem(IDataItem item)
        {
            if (item == null) return;
            lock (_lock)
            {
                if (_items.TryGetValue(item.Id, out var old))
                {
                    if (ReferenceEquals(old, item)) return;
                    old.DataItemChanged -= Item_DataItemChanged;
                }
                _items[item.Id] = item;
            }
            item.DataItemChanged += Item_DataItemChanged;
            ItemChanged?.Invoke(this, new DataItemEventArgs(item, DataItemChangeMode.Added, null, item));
        }

        public void RemoveItem(string id)
        {
            if (id == null) return;
            IDataItem item;
            lock (_lock)
            {
                if (!_items.TryGetValue(id, out item)) return;
                _items.Remove(id);
            }
            item.DataItemChanged -= Item_DataItemChanged;
            ItemChanged?.Invoke(this, new DataItemEventArgs(item, DataItemChangeMode.Removed, item, null));
        }

        public void RemoveItem(IDataItem item)
        {
            RemoveItem(item?.Id);
        }

        /// <summary>
        /// Drops every item, as the engine does before it opens a solution.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                foreach (var item in _items.Values)
                {
                    item.DataItemChanged -= Item_DataItemChanged;
                }
                _items.Clear();
            }
        }

        public void AddAtom(IAtom atom)
        {
            foreach (var item in AtomItems(atom))
            {
                AddItem(item);
            }
        }

        public void RemoveAtom(IAtom atom)
        {
            foreach (var item in AtomItems(atom))
            {
                RemoveItem(item.Id);
            }
        }

        public void AddRecipeInstance(IRecipeInstance instance)
        {
            if (instance == null) return;
            foreach (var item in instance.Items)
            {
                AddItem(item);
            }
        }

        public void RemoveRecipeInstance(IRecipeInstance instance)
        {
            if (instance == null) return;
            foreach (var item in instance.Items)
            {
                RemoveItem(item.Id);
            }
        }

        /// <summary>
        /// An item out of reference mode gives its custom value. In reference mode the value of
        /// the linked source is taken, converted to T where it is not one already; false when the
        /// item has no link, the source is unknown or its value cannot become a T.
        /// </summary>
        public bool TryGetData<T>(InputSettingBase setting, RefItem<T> item, out T data)
        {
            data = default(T);
            if (!TryGetData(setting, (RefItemBase)item, out object value))
            {
                return false;
            }
            if (value == null)
            {
                return true;
            }
            if (value is T typed)
            {
                data = typed;
                return true;
            }
            try
            {
                data = (T)Convert.ChangeType(value, typeof(T));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return false;
            }
        }

        public bool TryGetData(InputSettingBase setting, RefItemBase item, out object data)
        {
            data = null;
            if (item == null)
            {
                return false;
            }
            if (!item.IsReferenceMode)
            {
                data = item.CustomValue;
                return true;
            }
            var source = Find(setting.GetReference(item));
            if (source == null)
            {
                return false;
            }
            data = source.GetValue();
            return true;
        }

        private IDataItem Find(string id)
        {
            if (id == null) return null;
            lock (_lock)
            {
                _items.TryGetValue(id, out var item);
                return item;
            }
        }

        private static IEnumerable<IDataItem> AtomItems(IAtom atom)
        {
            var outputs = atom.OutputItems?.Items ?? (IReadOnlyList<IOutputItem>)new IOutputItem[0];
            var results = atom.CommonResultItems?.Items ?? (IReadOnlyList<ICommonResultItem>)new ICommonResultItem[0];
            return outputs.Cast<IDataItem>().Concat(results.Cast<IDataItem>()).ToList();
        }

        private void Item_DataItemChanged(object sender, DataItemEventArgs e)
        {
            ItemChanged?.Invoke(this, e);
        }
    }
}
