using System;
using System.Threading;

namespace DALMELIO.Core.DataManager.Memory
{
    /// <summary>
    /// A NativeHeap that also counts what it hands out, so UsedSize and Items show the live
    /// allocations (NativeHeap itself reports 0).
    /// </summary>
    public class TrackableHeap : IVPHeap
    {
        private readonly NativeHeap _heap;
        private long _usedSize;
        private int _items;

        public TrackableHeap(string name, long sizeInBytes, long maxSize)
        {
            _heap = new NativeHeap(name, sizeInBytes, maxSize);
        }

        public IntPtr Handle => _heap.Handle;

        public long UsedSize => Interlocked.Read(ref _usedSize);

        public int Items => _items;

        public string HeapName => _heap.HeapName;

        public IntPtr Allocate(long sizeInBytes, object debugObj = null)
        {
            IntPtr address = _heap.Allocate(sizeInBytes, debugObj);
            Interlocked.Add(ref _usedSize, sizeInBytes);
            Interlocked.Increment(ref _items);
            return address;
        }

        public void Deallocate(IntPtr address, long sizeInBytes)
        {
            _heap.Deallocate(address, sizeInBytes);
            if (address != IntPtr.Zero)
            {
                Interlocked.Add(ref _usedSize, -sizeInBytes);
                Interlocked.Decrement(ref _items);
            }
        }

        public bool Verify(IntPtr address)
        {
            return _heap.Verify(address);
        }

        public void Dispose()
        {
            _heap.Dispose();
        }

        public override string ToString()
        {
            return string.Format("{0}, items:{1}, used:{2}", _heap, Items, UsedSize);
        }
    }
}
