/*
 * Wraps a private Dictionary and reports each write or removal that changes something to a
 * callback given at construction, passing the key, the previous value and the new value. Reads,
 * enumeration and the Keys and Values views go straight to the inner dictionary and raise nothing.
 * A null callback makes every change silent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public class NotificationDictionary<TKey, TValue> : IReadOnlyNotificationDictionary<TKey, TValue>
    {
        private readonly Action<TKey, TValue, TValue> _itemChanged;

        public int Count
        {
            get { return _dictionary.Count; }
        }

        public TValue this[TKey key]
        {
            // Like the inner Dictionary, throws KeyNotFoundException for a missing key.
            get { return _dictionary[key]; }
            set
            {
                // A key that was absent reports default(TValue) as its old value. Assigning a
                // value that object.Equals finds equal to the stored one returns early and raises
                // nothing; with 6 stored, setting 6 is silent and setting 5 reports (key, 6, 5).
                TValue oldValue = default(TValue);
                if (_dictionary.ContainsKey(key))
                {
                    if (object.Equals(_dictionary[key], value))
                    {
                        return;
                    }
                    oldValue = _dictionary[key];
                    _dictionary.Remove(key);
                }

                _dictionary[key] = value;
                HandleItemChanged(key, oldValue, value);
            }
        }

        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>(); 
        public NotificationDictionary(Action<TKey, TValue, TValue> itemChanged)
        {
            _itemChanged = itemChanged;
        }
      
        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public bool Remove(TKey key)
        {
            bool removed = false;
            // Only an existing key raises the callback, with default(TValue) as the new value; a
            // missing key returns false and raises nothing.
            if (_dictionary.ContainsKey(key))
            {
                TValue oldValue = _dictionary[key];
                removed = _dictionary.Remove(key);
                if (removed)
                {
                    HandleItemChanged(key, oldValue, default(TValue));
                }
            }
            return removed;
        }

        private void HandleItemChanged(TKey key, TValue oldValue, TValue newValue)
        {
            var handler = _itemChanged;
            if (handler != null)
            {
                handler(key, oldValue, newValue);
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the inner dictionary's live key view, so it reflects later changes made through
        /// this wrapper.
        /// </summary>
        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get { return _dictionary.Keys; }
        }

        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            get { return _dictionary.Values; }
        }
    }
}
