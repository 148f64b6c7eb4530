using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// Provide notification event for adding or removing item
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class NotificationList<T> : IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable, IReadableList<T>
    {
        [NonSerialized] private CollectionChangedEventHandler<T> _collectionChangedCallback;

        [NonSerialized] private CollectionChangedLocker _locker;

        protected const int DefaultCapacity = 4;

        /// <summary>
        /// Gets or sets the callback raised when the collection changes.
        /// </summary>
        public CollectionChangedEventHandler<T> CollectionChangedCallback
        {
            get { return _collectionChangedCallback; }
            set { _collectionChangedCallback = value; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Reports read-only to ICollection callers even though the list can be modified.
        /// </summary>
        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        T IList<T>.this[int index]
        {
            get { return this[index]; }
            set { this[index] = value; }
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        T IReadableList<T>.this[int index]
        {
            get { return this[index]; }
        }

        protected List<T> Items { get; private set; }

        public T this[int index]
        {
            get { return Items[index]; }
            set
            {
                // Negative indexes are not checked here; the underlying list throws for them.
                if (index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index", string.Format("index out of range[0-{0}]", Count));
                }

                // Writing an equal value (by object.Equals) raises no change.
                if (!object.Equals(Items[index], value))
                {
                    T oldItem = Items[index];
                    Items[index] = value;
                    OnCollectionChanged(new T[] { oldItem }, new T[] { value });
                }
            }
        }

        public NotificationList(CollectionChangedEventHandler<T> collectionChangedCallback = null, int capacity = DefaultCapacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity", "capcity less than zero");
            }

            _collectionChangedCallback = collectionChangedCallback;
            Items = new List<T>(capacity);
        }

        public NotificationList(IEnumerable<T> collection, CollectionChangedEventHandler<T> collectionChangedCallback = null)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            Items = new List<T>(collection);
            _collectionChangedCallback = collectionChangedCallback;
            // The starting items are reported as added; a callback given here is invoked during
            // construction.
            OnCollectionChanged(null, Items);
        }

        /// <summary>
        /// Adds an item to the <see cref="NotificationList{T}"/>.
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            Items.Add(item);
            OnCollectionChanged(null, new T[] { item });
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<T> collection)
        {
            // Goes through InsertRange, so the change reports the old count as its index.
            InsertRange(this.Count, collection);
        }

        /// <summary>
        /// Clears the <see cref="NotificationList{T}"/>.
        /// </summary>
        public void Clear()
        {
            // Clearing an empty list raises nothing.
            if (Items.Count > 0)
            {
                // Copied before clearing so the Reset notification can carry the removed items.
                List<T> removedItem = Items.ToList();
                Items.Clear();
                OnCollectionChanged(removedItem, null, CollectionChangedMode.Reset);
            }
        }

        /// <summary>
        /// Determines whether the <see cref="NotificationList{T}"/> contains the specified item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            return Items.Contains(item);
        }

        /// <summary>
        /// Copies the entire <see cref="NotificationList{T}"/> to a compatible one-dimensional array, starting at the specified index of the target array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            Items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Determines whether the <see cref="NotificationList{T}"/> contains elements that match the conditions defined by the specified predicate.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public bool Exists(Predicate<T> match)
        {
            return Items.Exists(match);
        }

        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified predicate, and returns the first occurrence within the entire <see cref="NotificationList{T}"/>.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public T Find(Predicate<T> match)
        {
            return Items.Find(match);
        }

        public IEnumerable<T> FindAll(Predicate<T> match)
        {
            return Items.FindAll(match);
        }

        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the entire <see cref="NotificationList{T}"/> 
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public int FindIndex(Predicate<T> match)
        {
            return Items.FindIndex(match);
        }

        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the range of elements in the <see cref="NotificationList{T}"/>that extends from the specified index to the last element.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="count"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        public int FindIndex(int startIndex, int count, Predicate<T> match)
        {
            return Items.FindIndex(startIndex, count, match);
        }

        /// <summary>
        /// Performs the specified action on each element of the <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="action"></param>
        public void ForEach(Action<T> action)
        {
            Items.ForEach(action);
        }

        /// <summary>
        /// Searches for the specified object and returns the zero-based index of the first occurrence within the entire <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(T item)
        {
            return Items.IndexOf(item);
        }

        /// <summary>
        /// Inserts an element into the <see cref="NotificationList{T}"/> at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, T item)
        {
            Items.Insert(index, item);
            OnCollectionChanged(null, new T[] { item }, index);
        }

        /// <summary>
        /// Inserts the elements of a collection into the <see cref="NotificationList{T}"/> at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="collection"></param>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            // The source is copied once so a lazy sequence is enumerated only once and the same
            // items are inserted and reported.
            List<T> values = collection.ToList();
            Items.InsertRange(index, values);
            OnCollectionChanged(null, values, index);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(T item)
        {
            var removed = Items.Remove(item);
            if (removed)
                OnCollectionChanged(new T[] { item }, null);
            return removed;
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="NotificationList{T}"/>.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // Bounds are checked before reading so an invalid index throws before any change.
            if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException();
            T removed = Items[index];
            Items.RemoveAt(index);
            OnCollectionChanged(new T[] { removed }, null);
        }

        /// <summary>
        /// Reverses the order of the elements in the entire <see cref="NotificationList{T}"/>.
        /// </summary>
        public void Reverse()
        {
            // Reordering methods raise no notification; the set of items is unchanged.
            Items.Reverse();
        }

        /// <summary>
        /// Reverses the order of the elements in the specified range.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public void Reverse(int index, int count)
        {
            Items.Reverse(index, count);
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="NotificationList{T}"/>
        /// </summary>
        public void Sort()
        {
            Items.Sort();
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="comparer"></param>
        public void Sort(IComparer<T> comparer)
        {
            Items.Sort(comparer);
        }

        /// <summary>
        /// Sorts the elements in the entire <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="comparison"></param>
        public void Sort(Comparison<T> comparison)
        {
            Items.Sort(comparison);
        }

        /// <summary>
        /// Sorts the elements in a range of elements in <see cref="NotificationList{T}"/>
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="comparer"></param>
        public void Sort(int index, int count, IComparer<T> comparer)
        {
            Items.Sort(index, count, comparer);
        }

        /// <summary>
        /// Reports a move with both indexes; this bypasses any open lock, so it is raised at once
        /// even during a batch.
        /// </summary>
        public void MoveIndex(int oldIndex, int newIndex)
        {
            var item = Items[oldIndex];
            Items.RemoveAt(oldIndex);
            Items.Insert(newIndex, item);

            if (_collectionChangedCallback != null)
            {
                _collectionChangedCallback(this, new CollectionChangedArgs<T>(item, newIndex, oldIndex));
            }
        }

        /// <summary>
        /// Copies the elements of the Items list to a new array.
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            return Items.ToArray();
        }

        /// <summary>
        /// Sets the capacity to the actual number of elements in the List,if that number is less than a threshold value.
        /// </summary>
        public void TrimExcess()
        {
            Items.TrimExcess();
        }

        /// <summary>
        /// While a lock from LockOnCollectionChanged is open, changes are queued on the locker
        /// instead of raised; with no callback set nothing is recorded.
        /// </summary>
        protected virtual void OnCollectionChanged(IList<T> removed, IList<T> added, int index = -1)
        {
            if (_collectionChangedCallback != null)
            {
                //  propagate to outside
                var arg = new CollectionChangedArgs<T>(removed, added, index);
                if (_locker == null)
                {
                    _collectionChangedCallback(this, arg);
                }
                else
                {
                    _locker.Args.Add(arg);
                }
            }
        }

        /// <summary>
        /// Same as the overload above but carries a mode, used by Clear to report a Reset.
        /// </summary>
        protected virtual void OnCollectionChanged(IList<T> removed, IList<T> added,CollectionChangedMode mode, int index = -1)
        {
            if (_collectionChangedCallback != null)
            {
                //  propagate to outside
                var arg = new CollectionChangedArgs<T>(removed, added,mode, index);
                if (_locker == null)
                {
                    _collectionChangedCallback(this, arg);
                }
                else
                {
                    _locker.Args.Add(arg);
                }
            }
        }

        /// <summary>
        /// Nested calls share one locker and only bump its counter; every returned handle must be
        /// disposed once, and only the last Dispose raises the merged change.
        /// </summary>
        public IDisposable LockOnCollectionChanged()
        {
            if (_locker == null)
            {
                _locker = new CollectionChangedLocker(this);
            }
            else
            {
                _locker.Counter++;
            }
            return _locker;
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)Items).GetEnumerator();
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return ((IEnumerable<T>)Items).GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Collects change args while notifications are held back, then raises one summary when the
        /// outermost lock is disposed.
        /// </summary>
        public class CollectionChangedLocker : IDisposable
        {
            private NotificationList<T> _owner;
           
            public List<CollectionChangedArgs<T>> Args { get; private set; }
            public int Counter { get; set; }
            public CollectionChangedLocker(NotificationList<T> owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }

                _owner = owner;
                Args = new List<CollectionChangedArgs<T>>();
                Counter++;
            }
            public void Dispose()
            {
                // Each Dispose undoes one lock; earlier ones return here without raising anything.
                Counter--;
                if (Counter > 0)
                {
                    return;
                }
                if (_owner._collectionChangedCallback != null && Args.Count > 0)
                {
                    List<T> addedItems = new List<T>();
                    List<T> removedItems = new List<T>();
                    foreach (var item in Args)
                    {
                        if (item.AddedItems != null)
                        {
                            addedItems.AddRange(item.AddedItems);
                        }

                        if (item.RemovedItems != null)
                        {
                            removedItems.AddRange(item.RemovedItems);
                        }
                    }
                    // Items both added and removed cancel out: adding x then removing x reports
                    // nothing. Except works on distinct values, so duplicates collapse, and index
                    // and mode of the queued changes are dropped.
                    var added = addedItems.Except(removedItems).ToList();
                    var removed = removedItems.Except(addedItems).ToList();
                    // A batch whose edits fully cancel raises no callback.
                    if (added.Count > 0 || removed.Count > 0)
                    {
                        _owner._collectionChangedCallback(_owner, new CollectionChangedArgs<T>(removed, added));
                    }
                }

                // The locker detaches from its owner, so a later lock on the same list creates a
                // fresh locker.
                Args.Clear();
                _owner._locker = null;
                _owner = null;
            }
        }
    }
}
