/*
 * Describes a read-only dictionary of named objects. Each value is a reference type that carries
 * its own key as Name.
 */
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public interface IReadableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TValue : class, INamedObject<TKey>
    {
        TValue this[TKey key] { get; }

        int Count { get; }

        bool ContainsKey(TKey key);

        /// <summary>
        /// The out parameter receives the value found for the key, and the bool result reports
        /// whether the lookup matched.
        /// </summary>
        bool TryGetValue(TKey key, out TValue item);
    }

    /// <summary>
    /// A readable dictionary keyed by string names.
    /// </summary>
    public interface IReadableDictionary<TValue> : IReadableDictionary<string, TValue> where TValue : class, INamedObject<string>
    {
    }
}
