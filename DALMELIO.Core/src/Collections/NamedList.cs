using System;
using System.Collections;
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// A list in insertion order whose items are also found by their Name. Adding an item whose
    /// name is already present replaces that item in place.
    /// </summary>
    [Serializable]
    public class NamedList<TKey, TValue> : INamedList<TKey, TValue> where TValue : INamedObject<TKey>
    {
        private readonly List<TValue> _items = new List<TValue>();
        private readonly Dictionary<TKey, TValue> _byName = new Dictionary<TKey, TValue>();

        public TValue this[TKey key] => GetItem(key);

        public TValue this[int index] => _items[index];

        public int Count => _items.Count;

        public void Add(TValue item)
        {
            if (_byName.ContainsKey(item.Name))
            {
                _items[IndexOfKey(item.Name)] = item;
            }
            else
            {
                _items.Add(item);
            }
            _byName[item.Name] = item;
        }

        public bool Remove(TKey key)
        {
            if (!_byName.Remove(key))
            {
                return false;
            }
            _items.RemoveAt(IndexOfKey(key));
            return true;
        }

        public void Clear()
        {
            _items.Clear();
            _byName.Clear();
        }

        public bool ContainsKey(TKey key) => _byName.ContainsKey(key);

        public int IndexOfKey(TKey key)
        {
            var comparer = EqualityComparer<TKey>.Default;
            return _items.FindIndex(x => comparer.Equals(x.Name, key));
        }

        public TValue TryGetItem(TKey key)
        {
            return key != null && _byName.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public TValue GetItem(TKey key)
        {
            if (!_byName.TryGetValue(key, out TValue value))
            {
                throw new KeyNotFoundException(string.Format("Collection not contains item with key:{0}", key));
            }
            return value;
        }

        public T GetItem<T>(TKey key) where T : TValue
        {
            return (T)GetItem(key);
        }

        public TValue Find(Predicate<TValue> match) => _items.Find(match);

        public List<TValue> FindAll(Predicate<TValue> match) => _items.FindAll(match);

        public IEnumerator<TValue> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A NamedList keyed by string names.
    /// </summary>
    [Serializable]
    public class NamedList<TValue> : NamedList<string, TValue>, INamedList<TValue> where TValue : INamedObject<string>
    {
    }
}
