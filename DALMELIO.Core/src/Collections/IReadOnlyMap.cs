/*
 * Describes a read-only key/value lookup that can also enumerate its pairs.
 */
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public interface IReadOnlyMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        TValue this[TKey key] { get; }

        int Count { get; }

        bool ContainsKey(TKey key);

        bool TryGetValue(TKey key, out TValue item);

        /// <summary>
        /// Returns the first pair in the map's enumeration order.
        /// </summary>
        KeyValuePair<TKey, TValue> First();
    }
}
