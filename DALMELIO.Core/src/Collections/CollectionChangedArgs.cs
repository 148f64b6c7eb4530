using System;
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// What changed in a collection of T: the items removed and added (never null; empty when
    /// none), the kind of change, and the index where it happened (-1 when not known). A move
    /// carries no items, only the old and new index.
    /// </summary>
    public class CollectionChangedArgs<T> : EventArgs
    {
        public CollectionChangedArgs(IList<T> removedItems, IList<T> addedItems, int index = -1)
            : this(removedItems, addedItems, CollectionChangedMode.None, index)
        {
        }

        public CollectionChangedArgs(IList<T> removedItems, IList<T> addedItems, CollectionChangedMode mode, int index = -1)
        {
            RemovedItems = removedItems ?? new T[0];
            AddedItems = addedItems ?? new T[0];
            Mode = mode;
            Index = index;
            OldIndex = -1;
        }

        /// <summary>
        /// A move of one item from oldIndex to newIndex.
        /// </summary>
        public CollectionChangedArgs(T item, int newIndex, int oldIndex)
            : this(null, null, CollectionChangedMode.Move, newIndex)
        {
            OldIndex = oldIndex;
        }

        public IList<T> RemovedItems { get; }

        public IList<T> AddedItems { get; }

        public CollectionChangedMode Mode { get; }

        /// <summary>
        /// Where the change happened; for a move, the new index.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// For a move, the index the item came from; otherwise -1.
        /// </summary>
        public int OldIndex { get; }
    }
}
