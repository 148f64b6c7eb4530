using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// List helpers for any collection.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void Foreach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Removes each given item once; items not in the collection are skipped.
        /// </summary>
        public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Position of the first item that matches, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (match(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Position of the first item equal to the given one, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, T value)
        {
            var comparer = EqualityComparer<T>.Default;
            return source.FindIndex(x => comparer.Equals(x, value));
        }
    }
}
