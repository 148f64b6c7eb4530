using System;
using System.Collections.Generic;

namespace DALMELIO.Core.DataManager.Memory
{
    /// <summary>
    /// Hands out blocks of its heap and remembers each live block with its size, so Reset can
    /// give them all back. With no heap given it allocates from the global allocator.
    /// </summary>
    public class SharedMemory : ISharedMemory
    {
        private readonly Dictionary<IntPtr, long> _blocks = new Dictionary<IntPtr, long>();

        public SharedMemory(IVPHeap heap)
        {
            Heap = heap ?? new MarshalHeap();
        }

        public IVPHeap Heap { get; }

        public IntPtr Allocate(long size, object debugObj = null)
        {
            IntPtr address = Heap.Allocate(size, debugObj);
            lock (_blocks)
            {
                _blocks[address] = size;
            }
            return address;
        }

        public void Free(IntPtr address, long size)
        {
            lock (_blocks)
            {
                _blocks.Remove(address);
            }
            Heap.Deallocate(address, size);
        }

        /// <summary>
        /// Frees every block still allocated.
        /// </summary>
        public bool Reset()
        {
            KeyValuePair<IntPtr, long>[] blocks;
            lock (_blocks)
            {
                blocks = new KeyValuePair<IntPtr, long>[_blocks.Count];
                ((ICollection<KeyValuePair<IntPtr, long>>)_blocks).CopyTo(blocks, 0);
                _blocks.Clear();
            }
            foreach (var block in blocks)
            {
                Heap.Deallocate(block.Key, block.Value);
            }
            return true;
        }

        /// <summary>
        /// False when the block is not one of this memory's, has another size, or fails the
        /// heap's own check.
        /// </summary>
        public bool VerifyHeap(IntPtr address, long size, string callerName)
        {
            bool valid;
            lock (_blocks)
            {
                valid = _blocks.TryGetValue(address, out long allocated) && allocated == size;
            }
            if (valid && Heap is TrackableHeap trackable)
            {
                valid = trackable.Verify(address);
            }
            if (!valid)
            {
                Logger.WriteLineError("{0}: block 0x{1:X} of {2} bytes is not valid in {3}", callerName, (long)address, size, Heap);
            }
            return valid;
        }

        public long getAllocatedSize(IntPtr address)
        {
            lock (_blocks)
            {
                return _blocks.TryGetValue(address, out long size) ? size : 0;
            }
        }

        public void Dump()
        {
            lock (_blocks)
            {
                Logger.ForceWriteLine("SharedMemory {0}: {1} blocks, {2} bytes used", Heap, _blocks.Count, Heap.UsedSize);
            }
        }

        public void Dispose()
        {
            Reset();
            Heap.Dispose();
        }
    }
}
