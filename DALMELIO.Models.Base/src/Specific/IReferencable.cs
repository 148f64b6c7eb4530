/*
 * Declares an object that links its RefItemBase entries to source ids. It sets, reads and removes
 * those links, resolves referenced data and types, creates, clones and deserializes ref items and
 * input items, and rewrites source atom ids when atom or group ids change.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IReferencable
    {
        event EventHandler<ExtendedValueChangedEventArgs<string>> ReferenceChanged;

        IReadOnlyDictionary<string, RefInfo> RefSources { get; }

        string GetReference(RefItemBase item);

        void RemoveReference(RefItemBase item);

        void RemoveReference(string refItemId);

        void SetReference(RefItemBase item, string sourceId, string info = null);

        bool ContainsReference(string sourceId);

        bool ContainsReference(RefItemBase item);

        /// <summary>
        /// The generic overloads infer T from the RefItem&lt;T&gt; argument and return a T
        /// directly, while the RefItemBase and RefInputItem overloads return object for the caller
        /// to cast.
        /// </summary>
        T GetReferencedData<T>(RefItem<T> item);

        T GetReferencedDataOrCustomValue<T>(RefItem<T> item);

        object GetReferencedData(RefItemBase item);

        object GetReferencedDataOrCustomValue(RefItemBase item);

        object GetReferencedData(RefInputItem inputItem);

        object GetReferencedDataOrCustomValue(RefInputItem inputItem);

        Type GetReferencedType(RefItemBase item);

        Type GetReferencedType(string sourceID);

        Type GetReferencedType(RefInputItem inputItem);

        RefItem<T> CreateRefItem<T>(IList<Type> compatibleTypes = null);

        RefItemBase CreateRefItem(Type type, IList<Type> compatibleTypes = null);

        RefItemBase CreateRefItem(string id, Type type, IList<Type> compatibleTypes = null);

        RefItemBase CreateRefItem(XElement ele, IList<Type> compatibleTypes = null);
        
        /// <summary>
        /// refItem is passed by ref, so an implementation may replace the caller's variable with
        /// another instance instead of filling the existing one.
        /// </summary>
        void DeserializeRefItem(XElement ele, ref RefItemBase refItem);

        /// <summary>
        /// withReference defaults to true here and in CloneRefInputItem, so a call that omits it
        /// passes true.
        /// </summary>
        RefItemBase CloneRefItem(RefItemBase source, bool withReference = true);

        RefInputItem CreateRefInputItem(string name, Type type);

        RefInputItem CreateRefInputItem(string id, string name, Type type);

        RefInputItem CreateRefInputItem(XElement ele);

        RefInputItem CloneRefInputItem(RefInputItem source, bool withReference = true);

        bool ValidateRefItem(RefItemBase item);

        void UpdateSoureAtomId(string oldId, string newId);

        void UpdateSoureAtomIdInGroup(string oldAtomId, string newAtomId, string oldGroupId, string newGroupId);

        void UpdateRefItemInfo(string refItemId, string info);

        void CleanUpInvalidReference();
    }
}
