/*
 * Declares one data item: an id, a name, an editable display name, a runtime Type and a value that
 * can be set, read, reset, renamed or retyped, with XML serialization through ISerialize and a
 * DataItemChanged event.
 */
using System;

namespace DALMELIO.Models.Base.Specific
{
    public interface IDataItem : ISerialize
    {
        string Id { get; }

        string Name { get; }

        string DisplayName { get; set; }


        Type Type { get; }

        bool IsFixed { get; }

        bool IsOtherItem { get; }

        object Value { get; }

        void Rename(string newName);

        void ChangeType(Type newType);

        /// <summary>
        /// isManual is an optional parameter, so a plain SetValue(x) call passes false.
        /// </summary>
        bool SetValue(object value, bool isManual = false);

        object GetValue();

        void ResetValue();


        void SetId(string id);

        string GetParentId();

        string GetSubId();

        void NotifyDataItemChanged(IDataItem source, DataItemChangeMode changeMode, object oldValue, object newValue);

        event EventHandler<DataItemEventArgs> DataItemChanged;
    }
}
