/*
 * Keeps a process-wide cache of HGlobal blocks keyed by size rounded up to a power of two, so that
 * blocks of similar sizes are reused. Rent pops from the matching stack or allocates a new block.
 * Return pushes the block onto that stack unless the block is over 64 MB or the stack already
 * holds 10 blocks. Rent and Return must be given sizes that round to the same power of two. Clear
 * frees every cached block.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    // =============================================
    // 非托管内存池（XL/ZMap专用）
    // =============================================
    public static class UnmanagedMemoryPool
    {
        // 池容量限制：最多缓存10个相同大小的内存块
        private static readonly ConcurrentDictionary<int, ConcurrentStack<IntPtr>> _pools
            = new ConcurrentDictionary<int, ConcurrentStack<IntPtr>>();
        /// <summary>
        /// The limit is checked only in Return; Rent still allocates blocks of any size, but those
        /// larger than 64 MB are freed instead of cached.
        /// </summary>
        private const int MaxSingleBlockSize = 64 * 1024 * 1024;  // 64MB上限，超过直接释放
        private const int MaxItemsPerSize = 10; // 相同大小容量上限

        /// <summary>
        /// 从池中获取一块非托管内存（自动对齐到2的幂次方）
        /// </summary>
        public static IntPtr Rent(int requiredSize)
        {
            // Zero or negative sizes give IntPtr.Zero; callers must check for it before using the
            // pointer.
            if (requiredSize <= 0) return IntPtr.Zero;

            // Rent(3000) allocates or reuses a 4096-byte block, so it can serve any later request
            // from 2049 to 4096 bytes.
            int alignedSize = AlignToPowerOfTwo(requiredSize);

            if (_pools.TryGetValue(alignedSize, out var pool) && pool.TryPop(out IntPtr ptr))
                return ptr;

            return Marshal.AllocHGlobal(alignedSize);
        }

        /// <summary>
        /// 归还内存到池（大块内存直接释放，避免内存泄漏）
        /// </summary>
        public static void Return(IntPtr ptr, int actualSize)
        {
            // Zero pointers and non-positive sizes are ignored, so a block returned with size 0 is
            // neither pooled nor freed.
            if (ptr == IntPtr.Zero || actualSize <= 0) return;

            // 超大块直接释放，不放入池
            if (actualSize > MaxSingleBlockSize)
            {
                Marshal.FreeHGlobal(ptr);
                return;
            }

            int poolKey = AlignToPowerOfTwo(actualSize);
            // The key is derived from actualSize with the same rounding as Rent. Returning a block
            // with the size it was rented with, such as 3000, puts it back in the 4096 bucket.
            var pool = _pools.GetOrAdd(poolKey, _ => new ConcurrentStack<IntPtr>());

            // Count and Push are separate operations, so under concurrent Return calls a bucket
            // can briefly exceed 10 blocks.
            if (pool.Count < MaxItemsPerSize)
            {
                pool.Push(ptr);
            }
            else
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// 清空池（程序退出时调用）
        /// </summary>
        public static void Clear()
        {
            // Frees every cached block and drops all buckets; blocks still held by callers are not
            // affected.
            foreach (var pool in _pools.Values)
            {
                while (pool.TryPop(out IntPtr ptr))
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
            _pools.Clear();
        }

        // 辅助方法：将大小对齐到2的幂次方（避免碎片）
        private static int AlignToPowerOfTwo(int size)
        {
            // Spreads the highest set bit of size - 1 into all lower bits, then adds 1. For 3000:
            // 2999 becomes 4095, which gives 4096. An exact power of two, such as 4096 → 4095 →
            // 4096, keeps its own value.
            if (size <= 1) return 1;
            size--;
            size |= size >> 1;
            size |= size >> 2;
            size |= size >> 4;
            size |= size >> 8;
            size |= size >> 16;
            return size + 1;
        }
    }
}
