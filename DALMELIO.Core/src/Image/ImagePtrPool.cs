/*
 * Pools unmanaged blocks from Marshal.AllocHGlobal, keyed by exact byte size, so image buffers can
 * be reused instead of reallocated. Rent pops the newest block for a size or allocates a fresh
 * one, and Return pushes a block back with a timestamp or frees it when the pool is full. A timer
 * frees blocks left idle too long. One global lock guards the dictionary and each list has its own
 * lock. When pooling is disabled by configuration, Rent and Return simply allocate and free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

namespace DALMELIO.Core.Image
{
    /// <summary>
    /// Pairs a pooled pointer with the time it was returned, which the timer compares against the
    /// idle limit.
    /// </summary>
    class PtrData
    {
        public PtrData(IntPtr ptr)
        {
            Ptr = ptr;
            UpdateTime = DateTime.Now;
        }

        public IntPtr Ptr { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    public static class ImagePtrPool
    {
        /// <summary>
        /// 对象池: <图像字节大小,指针>
        /// 为方便使用，约定图像数据指针列表为线程安全的栈
        /// </summary>
        private static readonly Dictionary<int, List<PtrData>> _pools;
        private static readonly object _lock;
        /// <summary>
        /// Counts blocks sitting in the lists, not blocks handed out: Return raises it, while Rent
        /// and the timer lower it.
        /// </summary>
        private static long _totalCount;
        /// <summary>
        /// Caps each size's list and, in Return, the pooled total across all sizes.
        /// </summary>
        private static readonly int _maxStackSize;
        private static readonly int _maxFreeTime;
        private static readonly int _checkInterval;
        private static readonly System.Timers.Timer _timer;
        private static bool _enabled;

        static ImagePtrPool()
        {
            _pools = new Dictionary<int, List<PtrData>>();
            _lock = new object();
            _totalCount = 0;
            _maxFreeTime = 600;
            _checkInterval = 30 * 1000;
            _timer = null;
            _enabled = false;

            // Pooling stays off unless the setting reads exactly "1". If any read or parse throws,
            // the later assignments and the timer are skipped and the exception is swallowed.
            try
            {
                _enabled = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
                _maxStackSize = int.Parse(ResourceManager.AppSettings("ImageMemoryPool", "MaxStackSize", "100"));
                _maxFreeTime = int.Parse(ResourceManager.AppSettings("ImageMemoryPool", "MaxFreeTime", "600"));
                _checkInterval = int.Parse(ResourceManager.AppSettings("ImageMemoryPool", "CheckInterval", "30000"));
                _timer = new System.Timers.Timer(_checkInterval);
                _timer.Elapsed += OnTimedEvent;
                _timer.AutoReset = true;
                _timer.Enabled = true;
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Return appends and Rent pops from the end, so each list runs from oldest at index 0 to
        /// newest. The scan frees from the front and stops at the first entry still within the
        /// limit, since every later one is newer. With a 600-second limit, a block returned 601
        /// seconds ago is freed, and one returned 599 seconds ago ends the scan.
        /// </summary>
        private static void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;
            lock (_lock)
            {
                foreach (var kv in _pools)
                {
                    lock (kv.Value)
                    {
                        for(int i=0;i< kv.Value.Count;i++)
                        {
                            if ((now - kv.Value[i].UpdateTime).TotalSeconds > _maxFreeTime)
                            {
                                Marshal.FreeHGlobal(kv.Value[i].Ptr);
                                kv.Value.RemoveAt(i);
                                i--;
                                Interlocked.Decrement(ref _totalCount);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A block is reused only for the identical byte count, so requests of 1000 and 1001 bytes
        /// use separate lists. Neither path clears the memory it hands out.
        /// </summary>
        public static IntPtr Rent(int bytes)
        {
            if (!_enabled)
            {
                return Marshal.AllocHGlobal(bytes);
            }

            List<PtrData> ptrs = null;
            lock (_lock)
            {
                if (!_pools.TryGetValue(bytes, out ptrs))
                {
                    ptrs = new List<PtrData>(_maxStackSize);
                    _pools[bytes] = ptrs;
                }
            }

            lock(ptrs) //为线程安全的栈
            {
                if (ptrs.Count > 0)
                {
                    PtrData ptr = ptrs[ptrs.Count - 1];
                    ptrs.RemoveAt(ptrs.Count - 1);
                    Interlocked.Decrement(ref _totalCount);
                    return ptr.Ptr;
                }

                return Marshal.AllocHGlobal(bytes);
            }
        }

        /// <summary>
        /// The caller must pass the byte count the block was rented with, because that count alone
        /// chooses which future requests receive it.
        /// </summary>
        public static void Return(int bytes, IntPtr ptr)
        {
            if (!_enabled)
            {
                Marshal.FreeHGlobal(ptr);
                return;
            }

            List<PtrData> ptrs = null;

            lock (_lock)
            {
                // Global cap: once more than _maxStackSize blocks are pooled across all sizes, a
                // returned block is freed instead of kept.
                if (Interlocked.Read(ref _totalCount) > _maxStackSize)
                {
                    Marshal.FreeHGlobal(ptr);
                    return;
                }

                if (!_pools.TryGetValue(bytes, out ptrs))
                {
                    ptrs = new List<PtrData>(_maxStackSize);
                    _pools[bytes] = ptrs;
                }
            }

            lock (ptrs)
            {
                if (ptrs.Count < _maxStackSize)
                {
                    ptrs.Add(new PtrData(ptr));
                    Interlocked.Increment(ref _totalCount);
                }
                else
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        /// <summary>
        /// 获取对象池中保存的图像数据大小列表
        /// </summary>
        public static List<int> GetPoolDataSizeList()
        {
            // Includes sizes whose lists are now empty, because dictionary entries are never
            // removed.
            return _pools.Keys.ToList();
        }

        /// <summary>
        /// 根据图像大小获取对象池中缓存的图像数据个数
        /// </summary>
        public static int GetPtrCountsByDataSize(int dataSize)
        {
            if(_pools.ContainsKey(dataSize))
            {
                return _pools[dataSize].Count;
            }
            else
            {
                return 0;
            }
        }
    }
}
