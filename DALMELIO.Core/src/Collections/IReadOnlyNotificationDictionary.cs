/*
 * Describes a read-only dictionary view. Its Keys and Values are typed as the framework
 * Dictionary's own KeyCollection and ValueCollection, so they come from a Dictionary<TKey,
 * TValue>.
 */
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public interface IReadOnlyNotificationDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        int Count { get; }

        TValue this[TKey key] { get; }

        bool ContainsKey(TKey key);

        Dictionary<TKey, TValue>.KeyCollection Keys { get; }

        Dictionary<TKey, TValue>.ValueCollection Values { get; }
    }
}
