/*
 * Extension helpers for collections: a chainable AddRange, max/min selectors that return every
 * item tied for the extreme, an in-place sort for ObservableCollection, and disposal of
 * IDisposable list elements. All four Max/Min entry points funnel into one Comparison-based
 * CompareItems. The key-selector overloads are first wrapped into a Comparison.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Utilities
{
    public static class CollectionExtensions
    {
        #region Collection & IEnumerable
        /// <summary>
        /// Adds items in enumeration order and returns the same collection so calls can be chained.
        /// A null argument throws ArgumentNullException before anything is added.
        /// </summary>
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new System.ArgumentNullException("collection");
            }
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
            foreach (T current in items)
            {
                collection.Add(current);
            }
            return collection;

        }
        #endregion

        #region IEnumerable
        public static IEnumerable<TSource> MaxItems<TSource, TValue>(this IEnumerable<TSource> source, System.Func<TSource, TValue> value)
        {
            return CompareItems(source, value, true);
        }

        public static IEnumerable<TSource> MaxItems<TSource>(this IEnumerable<TSource> source, System.Comparison<TSource> comparison)
        {
            return CompareItems(source, comparison, true);
        }

        public static IEnumerable<TSource> MinItems<TSource, TValue>(this IEnumerable<TSource> source, System.Func<TSource, TValue> value)
        {
            return CompareItems(source, value, false);
        }

        public static IEnumerable<TSource> MinItems<TSource>(this IEnumerable<TSource> source, System.Comparison<TSource> comparison)
        {
            return CompareItems(source, comparison, false);
        }

        /// <summary>
        /// Sorts a stable OrderBy copy, then moves each element to its target slot one at a time,
        /// so the collection raises Move notifications instead of being rebuilt. After step i,
        /// positions 0..i are already in order.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection) where T : System.IComparable<T>
        {
            List<T> sortedList = collection.OrderBy(x => x).ToList();
            for (int i = 0; i < sortedList.Count(); i++)
            {
                collection.Move(collection.IndexOf(sortedList[i]), i);
            }
        }

        private static IEnumerable<TSource> CompareItems<TSource, TValue>(IEnumerable<TSource> source, System.Func<TSource, TValue> value, bool maxValues)
        {
            // Projects both items through the selector and compares the keys with
            // Comparer<TValue>.Default. If TValue has no default ordering, that comparer throws
            // when two items are compared.
            return CompareItems(source, (s1, s2) => Comparer<TValue>.Default.Compare(value(s1), value(s2)), maxValues);
        }

        private static IEnumerable<TSource> CompareItems<TSource>(IEnumerable<TSource> source, System.Comparison<TSource> comparison, bool maxValues)
        {
            Validator.CheckArgumentNotNull(source, "source");
            // comparison(kept, current) is negative when current is larger, so -1 keeps larger
            // items for max and 1 keeps smaller items for min.
            int compareForKeep = maxValues ? -1 : 1;
            List<TSource> list = new List<TSource>();
            // The source is materialized so it is enumerated only once. An empty source returns an
            // empty list.
            List<TSource> items = source.ToList<TSource>();
            if (items.Count != 0)
            {
                TSource kept = items[0];
                // The first pass compares items[0] with itself, gets 0, and so seeds the result.
                // Example for max over 3,5,5,2: [3], then 5 replaces it, the second 5 joins, and 2
                // is skipped, giving [5,5].
                foreach (TSource current in items)
                {
                    int sign = System.Math.Sign(comparison(kept, current));
                    if (sign == 0)
                    {
                        list.Add(current);
                    }
                    else if (sign == compareForKeep)
                    {
                        kept = current;
                        list.Clear();
                        list.Add(current);
                    }
                }
            }
            return list;
        }
        #endregion

        #region IList
        /// <summary>
        /// Calls Dispose on every element that implements IDisposable and skips the rest. A null
        /// list does nothing, and the elements stay in the list.
        /// </summary>
        public static void DisposeRemoveItems(this IList removeItems)
        {
            if (removeItems != null)
            {
                foreach (var item in removeItems)
                {
                    var disposeObj = item as System.IDisposable;
                    disposeObj?.Dispose();
                }
            }
        }

        /// <summary>
        /// Generic twin of the non-generic overload, with the same behavior for IList&lt;T&gt;.
        /// </summary>
        public static void DisposeRemoveItems<T>(this IList<T> removeItems)
        {
            if (removeItems != null)
            {
                foreach (var item in removeItems)
                {
                    var disposeObj = item as System.IDisposable;
                    disposeObj?.Dispose();
                }
            }
        }
        #endregion
    }
}
