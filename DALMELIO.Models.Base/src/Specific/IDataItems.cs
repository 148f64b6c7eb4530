/*
 * Declares a keyed collection of items of type T, exposed as a read-only list and addressed by id
 * or by name, with XML serialization and a single DataItemChanged event.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDataItems<T> : ISerialize
    {
        IReadOnlyList<T> Items { get; }

        int FixedItemCount { get; }

        /// <summary>
        /// The setters return bool and the resets return nothing, so a caller can test the outcome
        /// of a set but gets no result from a reset.
        /// </summary>
        bool SetValueByName(string name, object value);

        bool SetValueById(string id, object value);

        void ResetValueByName(string name);

        void ResetValueById(string id);

        object GetValueByName(string name);

        object GetValueById(string id);

        T GetItemById(string id);

        T GetItemByName(string name);

        bool ContainsById(string id);

        bool ContainsByName(string name);

        int IndexOf(T dataItem);

        void Clear();

        void UpdateItemId(string oldId, string newId);

        event EventHandler<DataItemEventArgs> DataItemChanged;
    }
}
