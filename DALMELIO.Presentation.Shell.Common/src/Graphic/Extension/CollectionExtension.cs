using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Extension
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Runs the action on every item that is not among <paramref name="excepts"/>; with no
        /// excepts, on every item.
        /// </summary>
        public static void DoActionForCollection<T>(this IEnumerable<T> collection, Action<T> action, IEnumerable<T> excepts = null)
        {
            foreach (var item in collection)
            {
                if (excepts == null || !excepts.Contains(item))
                {
                    action(item);
                }
            }
        }
    }
}
