/*
 * Keeps a second ObservableCollection in step with a source, holding only source items not listed
 * in a filter array and, when a type array is given, whose runtime type equals one of those types.
 * The constructor fills the view once from the source and then subscribes to the source's
 * CollectionChanged, whose handler adds, removes or clears view items for each change. New items
 * are appended at the end of the view, so its order can differ from the source's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace LanlaZa.UI
{
    /// <summary>
    /// Live view of an observable collection without the items in mFilter and, when types are
    /// given, limited to those exact runtime types.
    /// </summary>
    public class CollectionFilter<T>
    {
        ObservableCollection<T> mSource;
        /// <summary>
        /// Items are compared by Equals through LINQ Contains; null means no item is excluded.
        /// </summary>
        object[] mFilter;
        /// <summary>
        /// Runtime types must match exactly, so a subclass of a listed type is not kept; null means
        /// every type is kept.
        /// </summary>
        Type[] mTypes;

        public ObservableCollection<T> FilteredCollection { get;private set; }

        public CollectionFilter(ObservableCollection<T> source, Type[] types, object[] filter)
        {
            mSource = source;
            mTypes = types;
            mFilter = filter;

            FilteredCollection = new ObservableCollection<T>();

            // The view is filled before subscribing, so existing items are added only by this call
            // and not again by the handler.
            this.SetFilteredCollection();

            mSource.CollectionChanged += mSource_CollectionChanged;
        }

        void mSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reset only empties the view; it is not refilled from the source.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                FilteredCollection.Clear();
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the item at NewStartingIndex is read from the source, so one item is
                // examined per Add event.
                if (mFilter != null && mFilter.Contains(mSource[e.NewStartingIndex]))
                {
                    return;
                }
                if (mTypes == null)
                {
                    FilteredCollection.Add(mSource[e.NewStartingIndex]);
                }
                else
                {
                    // Unlike the initial fill, this loop has no break, so duplicate entries in
                    // mTypes add the item more than once.
                    foreach (var type in mTypes)
                    {
                        if (mSource[e.NewStartingIndex].GetType().IsEquivalentTo(type))
                        {
                            FilteredCollection.Add(mSource[e.NewStartingIndex]);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Removal goes by value: the first equal item in the view is removed, wherever it
                // sits. Actions not handled in this method, such as Move, leave the view
                // unchanged.
                foreach (var item in e.OldItems)
                {
                    if (item is T)
                    {
                        if (FilteredCollection.Contains((T)item))
                        {
                            FilteredCollection.Remove((T)item);
                        }
                    }
                }
                if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Each replacement item passes the same filter and type checks as the initial
                    // fill and is then appended at the end of the view.
                    foreach (T item in e.NewItems)
                    {
                        if ((mFilter == null || !mFilter.Contains(item)) &&
                            (mTypes == null || mTypes.Any(type => item.GetType().IsEquivalentTo(type))))
                        {
                            FilteredCollection.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the source in order. With types [A, B], an item of type B fails A, matches B and
        /// is added once, and the break skips any further types.
        /// </summary>
        private void SetFilteredCollection()
        {
            foreach (var item in mSource)
            {
                if (mFilter == null || !mFilter.Contains(item))
                {
                    if (mTypes == null)
                    {
                        FilteredCollection.Add(item);
                    }
                    else
                    {
                        foreach (var type in mTypes)
                        {
                            if (item.GetType().IsEquivalentTo(type))
                            {
                                this.FilteredCollection.Add(item);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
