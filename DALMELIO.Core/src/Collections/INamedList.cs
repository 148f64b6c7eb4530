/*
 * Defines a read-only list of items that can be looked up by their own Name key as well as
 * enumerated.
 */
using System.Collections.Generic;

namespace DALMELIO.Core.Collections
{
    public interface INamedList<TKey, TValue> : IEnumerable<TValue> where TValue
        : INamedObject<TKey>
    {
        TValue this[TKey key] { get; }
        int Count { get; }
        bool ContainsKey(TKey key);
        int IndexOfKey(TKey key);
        TValue TryGetItem(TKey key);
        /// <summary>
        /// This generic overload returns the item already typed as a subtype of TValue.
        /// </summary>
        T GetItem<T>(TKey key) where T : TValue;
        TValue GetItem(TKey key);
    }

    /// <summary>
    /// A named list keyed by string names.
    /// </summary>
    public interface INamedList<TValue> : INamedList<string, TValue> where TValue : INamedObject<string>
    {
    }
}
