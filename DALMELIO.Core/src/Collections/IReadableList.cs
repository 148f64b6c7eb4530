/*
 * Describes a read-only indexed list with membership checks, position lookup and an emptiness
 * check.
 */
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public interface IReadableList<T> : IEnumerable<T>
    {
        int Count { get; }

        T this[int index] { get; }

        bool IsEmpty { get; }

        bool Contains(T item);

        int IndexOf(T item);
    }
}
