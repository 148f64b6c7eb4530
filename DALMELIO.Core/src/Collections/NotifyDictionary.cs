/*
 * Keeps values in a private Dictionary and reports each add, replace and removal to one callback
 * supplied at construction. Every write path (the indexer setter and the Add overloads) goes
 * through Insert, and every removal goes through Remove(TKey) or Clear. Each of these calls one of
 * the two OnDictionaryChanged overloads. With no lock held, those pass a DictionaryChangedArgs to
 * the callback at once; while a handle from LockOnDictionaryChanged is live, they hand the change
 * to the shared locker's args instead, and the outermost Dispose raises the gathered args once.
 * The string-keyed subclass only fixes TKey to string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// Provide notification event for adding ,removing item
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public class NotifyDictionary<TKey, TValue> : IReadableDictionary<TKey, TValue>, INamedList<TKey, TValue>, IDictionary<TKey, TValue>
                                                    where TValue : class, INamedObject<TKey>
    {
        /// <summary>
        /// The only storage; every read and write goes to it, and no other copy of the entries is
        /// kept.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dictionary;
        /// <summary>
        /// Set once in the constructor and never changed. When it is null, no notification is
        /// raised and no change is recorded in a locker. Being NonSerialized, it is not restored
        /// with a deserialized instance.
        /// </summary>
        [NonSerialized] private readonly DictionaryChangedEventHandler<TKey, TValue> _collectionChangedCallback;

        /// <summary>
        /// Non-null only between the first LockOnDictionaryChanged call and the Dispose that brings
        /// the counter back to zero.
        /// </summary>
        [NonSerialized]
        private DictionaryChangedLocker _locker;

        /// <summary>
        /// Merges all changes made while locked into one DictionaryChangedArgs, keyed by item name.
        /// </summary>
        private class DictionaryChangedLocker : IDisposable
        {
            /// <summary>
            /// Needed so Dispose can reach the owner's callback and clear the owner's _locker
            /// field.
            /// </summary>
            private NotifyDictionary<TKey, TValue> _owner;
            public DictionaryChangedArgs<TKey, TValue> Args { get; private set; }
            /// <summary>
            /// Number of handles handed out and not yet disposed; the constructor starts it at 1.
            /// </summary>
            public int Counter { get; set; }

            public DictionaryChangedLocker(NotifyDictionary<TKey, TValue> owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }

                _owner = owner;
                Args = new DictionaryChangedArgs<TKey, TValue>();
                // Counts the handle returned by the first LockOnDictionaryChanged call; later
                // calls increment it there.
                Counter++;
            }
            public void Dispose()
            {
                // Only the outermost Dispose raises the merged args; nested handles just
                // decrement.
                Counter--;
                if (Counter > 0)
                {
                    return;
                }
                // Nothing is raised if the batched changes left no modified entries.
                if (_owner._collectionChangedCallback != null && Args.IsModified)
                {
                    _owner._collectionChangedCallback(_owner, Args);
                }
                // Args and owner link are cleared so a new lock starts a fresh batch.
                Args = null;
                // Once this is null, further changes reach the callback directly instead of a
                // finished batch.
                _owner._locker = null;
                _owner = null;
            }
        }

        #region  properites
        /// <summary>
        /// Typed as IDictionary so that explicit interface members of Dictionary, such as CopyTo,
        /// can be called through it.
        /// </summary>
        private IDictionary<TKey, TValue> Dictionary
        {
            get { return _dictionary; }
        }

        public TValue this[TKey key]
        {
            get
            {
                // A null key is reported as ArgumentNullException here rather than by the inner
                // Dictionary.
                if (object.Equals(key, null))
                {
                    throw new ArgumentNullException("key");
                }
                TValue value;
                if (!_dictionary.TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException(string.Format("Collection not contains item with key:{0}", key));
                }
                return value;
            }
            // Setting goes through Insert, so an equal value is ignored and a new key counts as
            // Added.
            set { this.Insert(key, value); }
        }

        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return _dictionary.Values; }
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }
        #endregion

        /// <summary>
        /// The callback is optional; passing nothing gives a plain dictionary that raises no
        /// notifications.
        /// </summary>
        public NotifyDictionary(DictionaryChangedEventHandler<TKey, TValue> collectionChangedCallback = null)
        {
            _collectionChangedCallback = collectionChangedCallback;
            this._dictionary = new Dictionary<TKey, TValue>();
        }

        #region IDictionary members
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Insert(item.Key, item.Value);
        }

        /// <summary>
        /// The value's own Name is used as key; a null value is silently ignored.
        /// </summary>
        public void Add(TValue item)
        {
            if (!object.Equals(item, null))
            {
                // The key comes from item.Name. Add(key, value) can store a value under a key that
                // differs from its Name, and Remove(TValue) would then miss it.
                Insert(item.Name, item);
            }
        }

        public void Add(TKey key, TValue value)
        {
            Insert(key, value);
        }

        public bool Remove(TKey key)
        {
            if (object.Equals(key, null))
            {
                throw new ArgumentNullException("key");
            }

            TValue oldItem;
            // The old value is read first so the Removed notification can carry the pair that was
            // taken out.
            if (_dictionary.TryGetValue(key, out oldItem))
            {
                if (this._dictionary.Remove(key))
                {
                    // This is raised after the removal, so a callback that reads the dictionary no
                    // longer finds the key.
                    OnDictionaryChanged(ValueChangedAction.Removed, new KeyValuePair<TKey, TValue>(key, oldItem));
                    return true;
                }
            }

            return false;
        }

        public bool Remove(TValue item)
        {
            if (!object.Equals(item, null))
            {
                return Remove(item.Name);
            }
            else
            {
                // A null item is not an error; it simply matches nothing.
                return false;
            }
        }

        public void Clear()
        {
            // An empty dictionary raises no notification at all.
            if (Count > 0)
            {
                // The entries are copied before clearing so the notification can list every
                // removed pair.
                var items = _dictionary.ToArray();
                this._dictionary.Clear();
                // Clear is reported as a removal of each entry, not as a reset.
                OnDictionaryChanged(ValueChangedAction.Removed, items);
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // This matches only when the key is present and its stored value equals item.Value.
            return _dictionary.Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            // Unlike the indexer and GetItem, a null key gives false instead of throwing.
            if (object.Equals(key, null))
            {
                value = null;
                return false;
            }
            return _dictionary.TryGetValue(key, out value);
        }

        public TValue GetItem(TKey key)
        {
            if (object.Equals(key, null))
            {
                throw new ArgumentNullException("key");
            }

            TValue value;
            if (_dictionary.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException(string.Format("Collection not contains item with key:{0}", key));
        }

        /// <summary>
        /// Adds or replaces; unlike Dictionary.Add, an existing key never throws. Replacing with an
        /// equal value raises nothing.
        /// </summary>
        private void Insert(TKey key, TValue value)
        {
            if (object.Equals(key, null))
            {
                throw new ArgumentNullException("key");
            }
            //  insert /replace
            TValue oldValue;
            // For example, if key "a" holds X and Insert("a", Y) is called, the entry becomes Y
            // and one Replaced change carrying X and Y is raised. Insert("a", X) raises nothing,
            // and a missing "a" is raised as Added.
            if (_dictionary.TryGetValue(key, out oldValue))
            {
                // object.Equals uses TValue's own Equals override, so a different instance that
                // compares equal counts as no change.
                if (object.Equals(oldValue, value))
                {
                    return;
                }
                // The dictionary is updated before the callback runs, so handlers see the new
                // value.
                _dictionary[key] = value;
                OnDictionaryChanged(new DictionaryChangedArgs<TKey, TValue>(key, ValueChangedAction.Replaced, oldValue, value));
            }
            else
            {
                _dictionary[key] = value;
                OnDictionaryChanged(ValueChangedAction.Added, new KeyValuePair<TKey, TValue>(key, value));
            }
        }

        /// <summary>
        /// Takes ready-built args; Insert uses it for Replaced, which needs both old and new value.
        /// </summary>
        private void OnDictionaryChanged(DictionaryChangedArgs<TKey, TValue> args)
        {

            if (_collectionChangedCallback != null)
            {
                if (_locker == null)
                {
                    _collectionChangedCallback(this, args);
                }
                else
                {
                    // While locked, the change is merged into the batch per key instead of raised.
                    _locker.Args.OnUpdate(args);
                }
            }
        }
        /// <summary>
        /// Builds args from an action and one or more pairs; Clear passes every removed pair in one
        /// call.
        /// </summary>
        private void OnDictionaryChanged(ValueChangedAction action, params KeyValuePair<TKey, TValue>[] modifiedItems)
        {
            if (_collectionChangedCallback != null)
            {
                //  propagate to outside
                if (_locker == null)
                {
                    _collectionChangedCallback(this, new DictionaryChangedArgs<TKey, TValue>(action, modifiedItems));
                }
                else
                {
                    _locker.Args.OnUpdate(action, modifiedItems);
                }


            }
        }

        /// <summary>
        /// Nested calls share one locker; each returned handle must be disposed once.
        /// </summary>
        public IDisposable LockOnDictionaryChanged()
        {
            // Example: outer lock sets Counter to 1 and an inner lock raises it to 2. Inner
            // Dispose drops it to 1 and returns, then outer Dispose drops it to 0 and raises the
            // batch.
            if (_locker == null)
            {
                _locker = new DictionaryChangedLocker(this);
            }
            else
            {
                _locker.Counter++;
            }
            // Every call returns the same locker instance, not a separate handle.
            return _locker;
        }
        #endregion

        #region IEnumerable

        /// <summary>
        /// The non-generic enumerator yields key/value pairs, while IEnumerable&lt;TValue&gt;
        /// yields only values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return _dictionary.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns the same pair enumerator as the public non-generic GetEnumerator.
        /// </summary>
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        #endregion

        int INamedList<TKey, TValue>.IndexOfKey(TKey key)
        {
            // The entries have no tracked position, so any call throws.
            throw new NotSupportedException();
        }

        TValue INamedList<TKey, TValue>.TryGetItem(TKey key)
        {
            if (object.Equals(key, null))
            {
                // Both a null key and a missing key give null, as does a key stored with a null
                // value, so callers cannot tell these apart.
                return null;
            }

            TValue value;
            if (_dictionary.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Failures are logged and rethrown unchanged; a wrong T gives an InvalidCastException.
        /// </summary>
        T INamedList<TKey, TValue>.GetItem<T>(TKey key)
        {
            try
            {
                // The cast goes through object because TValue and T are unrelated generic
                // parameters.
                return (T)(object)GetItem(key);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("GetItem({0}) Failed. ex:{1}", key, ex.Message);
                throw;
            }
        }


        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Calls through the IDictionary-typed property, because Dictionary implements CopyTo
            // only explicitly.
            Dictionary.CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Only item.Key is used; the entry is removed even if its value differs from
            // item.Value.
            return Remove(item.Key);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            // Always false, since every mutator is supported.
            get { return false; }
        }
    }

    /// <summary>
    /// String-keyed form; only the constructor is added, passing the callback to the base class.
    /// </summary>
    [Serializable]
    public class NotifyDictionary<TValue> : NotifyDictionary<string, TValue>, IReadableDictionary<TValue>
                                                        where TValue : class, INamedObject<string>
    {
        public NotifyDictionary(DictionaryChangedEventHandler<string, TValue> collectionChangedCallback = null)
            : base(collectionChangedCallback)
        {
        }
    }
}
