/*
 * Hands out and takes back raw memory blocks by address and byte size. It also verifies heap
 * blocks, looks up allocated sizes, dumps its state and exposes its IVPHeap.
 */
using System;

namespace DALMELIO.Core.DataManager.Memory
{
	public interface ISharedMemory : IDisposable
    {
        IntPtr Allocate(long size, object debugObj = null);
        bool Reset();
        void Free(IntPtr address, long size);

        bool VerifyHeap(IntPtr address, long size, string callerName);

        long getAllocatedSize(IntPtr address);
        void Dump();

        IVPHeap Heap { get; }

    }
}
