using System;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// An ordered list of MPA items or groups, with the edits the editor makes on it.
    /// </summary>
    public interface IMPASetting<T> : ISerialize
    {
        /// <summary>
        /// Raised by Rename with the item as sender and the name to use (the old one when the new
        /// name is taken).
        /// </summary>
        event EventHandler<string> RenameEventHandler;

        NotificationList<T> DataTemplates { get; }

        /// <summary>Appends a new item with a free name.</summary>
        T Add();

        void Remove(T data);

        /// <summary>Appends a copy of the item with a free name.</summary>
        void Copy(T data);

        void ChangeIndex(int oldIndex, int newIndex);

        void Rename(T data, string newName);

        /// <summary>Releases what the items hold.</summary>
        void Clean();
    }
}
