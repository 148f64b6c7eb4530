/*
 * Extends IDataItems with editing: adding or inserting either a ready item or one built from an
 * id, name, fixed flag, type and value, plus moving, removing by item or id, and renaming or
 * retyping by id.
 */
using System;

namespace DALMELIO.Models.Base.Specific
{
    public interface IModifiableDataItems<T> : IDataItems<T>, ISerialize
    {
        void Add(T item);

        T Add(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false);

        void Insert(int index, T item);

        T Insert(int index, string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false);

        void Move(int oldIndex, int newIndex);

        void Remove(T item);

        void Remove(string id);

        void MoveForeward(string id);

        void MoveBackward(string id);

        void Rename(string id, string newName);

        void ChangeType(string id, Type newType);
    }
}
