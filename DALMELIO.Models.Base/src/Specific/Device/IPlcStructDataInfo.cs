/*
 * PLC structure made of ordered item infos. Items can be added, inserted at an index, removed,
 * added as a range, moved and cleared, and ItemsChanged reports changes to the collection. Compile
 * is paired with the CompileCompleted event. LockOnCollectionChanged returns an IDisposable scope
 * tied to collection changes.
 */
using System;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IPlcStructDataInfo : IPlcDataAddressInfo, IPlcDataInfo, ISerialize
    {
        event EventHandler<CollectionChangedArgs<IPlcStructItemInfo>> ItemsChanged;
        event EventHandler<PlcStructCompileCompletedEventArgs> CompileCompleted;
        System.Collections.Generic.IReadOnlyCollection<IPlcStructItemInfo> Items { get; }

        void AddItem();
        void Remove(IPlcStructItemInfo info);
        void InsertNew(int index);
        void AddRange(System.Collections.Generic.IEnumerable<IPlcStructItemInfo> infos);
        IDisposable LockOnCollectionChanged();

        void Clear();
        void MoveIndex(int oldIndex, int newIndex);
        bool Contains(IPlcStructItemInfo info);
        bool Contains(string addressId);
        void Compile();
    }
}
