/*
 * Keeps a process-wide singleton that maps Win32 heap handles to the IVPHeap objects registered
 * under them, and can dump every heap in the process to the log. Dump lists each heap and names
 * the registered ones. For every other heap it takes HeapLock, walks the region entries to total
 * their size, data and count, and compares the result with the snapshot kept from earlier dumps.
 * New or changed heaps are logged as old-to-new and their totals become the next snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;



namespace DALMELIO.Core.DataManager.Memory
{
    public class HeapManager
    {
        /// <summary>
        /// Last recorded totals per unregistered heap handle; they persist across Dump calls.
        /// </summary>
        private Dictionary<IntPtr, HeapInfo> _heapSizes = new Dictionary<IntPtr, HeapInfo>();
        /// <summary>
        /// Registry filled by Register and UnRegister under the dictionary's SyncRoot.
        /// </summary>
        private Dictionary<IntPtr, IVPHeap> _heaps = new Dictionary<IntPtr, IVPHeap>();
        /// <summary>
        /// Divisor for the megabyte figures in the log: 1,024,000 bytes, so 2,048,000 bytes prints
        /// as 2.00.
        /// </summary>
        static double Mb = 1024 * 1000;
        public void Register(IVPHeap heap, IntPtr handle)
        {
            lock (((ICollection)_heaps).SyncRoot)
            {
                // Indexer assignment means registering the same handle again replaces the earlier
                // heap.
                _heaps[handle] = heap;
            }
        }



        private HeapManager()
        {

        }

        static HeapManager _heapManager;
        static HeapManager()
        {
            _heapManager = new HeapManager();
        }

        public static HeapManager Instance
        {
            get { return _heapManager; }
        }

        /// <summary>
        /// Totals of one heap's region entries from a single walk.
        /// </summary>
        struct HeapInfo
        {
            public int Index;
            public int Items;
            public long Size;
            public long cbData;

            /// <summary>
            /// Index is left out, so two snapshots of the same heap compare equal even if its
            /// position in the process heap list has changed.
            /// </summary>
            public bool Equals(HeapInfo other)
            {
                return Items == other.Items && Size == other.Size && cbData == other.cbData;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj is HeapInfo && Equals((HeapInfo)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Combines the fields by multiplying by 397 and XOR-ing; unchecked lets the
                    // product wrap on overflow.
                    var hashCode = Items;
                    hashCode = (hashCode * 397) ^ Size.GetHashCode();
                    hashCode = (hashCode * 397) ^ cbData.GetHashCode();
                    return hashCode;
                }
            }

            public static bool operator ==(HeapInfo left, HeapInfo right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(HeapInfo left, HeapInfo right)
            {
                return !left.Equals(right);
            }

            public HeapInfo(int index, int items, long size)
            {
                Index = index;
                Items = items;
                Size = size;
                cbData = 0;
            }

        }

        private static IntPtr[] GetProcessHeaps()
        {

            // The first call, with an empty buffer, returns the number of heaps, which sizes the
            // array for the second call.
            uint heapCount = HeapAPI.GetProcessHeaps(0, null);
            IntPtr[] processHeaps = new IntPtr[heapCount];
            HeapAPI.GetProcessHeaps(heapCount, processHeaps);
            return processHeaps;
        }

        public void Dump()
        {
            IntPtr[] heaps = GetProcessHeaps();
            Logger.ForceWriteLine("DumpHeaps:");

            var changedHeaps = new Dictionary<IntPtr, HeapInfo>();

            for (int i = 0; i < heaps.Length; i++)
            {

                var heap = heaps[i];
                IVPHeap vheap;
                // Registered heaps are only named in the log; the walk and comparison below run
                // only for unregistered heaps.
                if (_heaps.TryGetValue(heap, out vheap))
                {
                    Logger.ForceWriteLine("{0}\t:0x{1:X} - {2}", i, heap.ToInt64(), vheap);
                    continue;
                }
                else
                {
                    Logger.ForceWriteLine("{0}\t:0x{1:X}", i, heap.ToInt64());
                }


                var h = new HeapInfo(i, 0, 0);

                PROCESS_HEAP_ENTRY phe = new PROCESS_HEAP_ENTRY();

                // The heap stays locked during the walk so its entries cannot change
                // mid-enumeration. If locking fails, the heap is logged and skipped without a
                // snapshot.
                if (HeapAPI.HeapLock(heap))
                {
                    while (HeapAPI.HeapWalk(heap, ref phe))
                    {
                        // Only region entries are counted. Each adds its committed plus
                        // uncommitted bytes to Size, its cbData to cbData, and one to Items.
                        if ((phe.wFlags & HeapFlags.PROCESS_HEAP_REGION) != 0)
                        {
                            h.Size += phe.dwCommittedSize + phe.dwUnCommittedSize;

                            h.cbData += phe.cbData;
                            h.Items += 1;
                        }
                    }
                    HeapInfo lastHeap;
                    if (_heapSizes.TryGetValue(heap, out lastHeap))
                    {
                        // Compares Items, Size and cbData; an unchanged heap is not reported.
                        if (lastHeap != h)
                        {
                            changedHeaps[heap] = h;
                        }
                    }
                    else
                    {
                        // A heap seen for the first time becomes its own baseline, so its log line
                        // shows equal old and new values.
                        _heapSizes[heap] = h;
                        changedHeaps[heap] = h;
                    }

                    HeapAPI.HeapUnlock(heap);
                }
                else
                {
                    Logger.WriteLineError("Failed to lock heap {0:X}", heap.ToInt64());
                }



            }
            if (changedHeaps.Count > 0)
            {
                Logger.ForceWriteLine("Modified heaps:");
                foreach (var h in changedHeaps)
                {
                    // The old snapshot is read before being overwritten, so the line prints
                    // old->new.
                    var last = _heapSizes[h.Key];
                    Logger.ForceWriteLine("{5}-0x:{0:X}\t: items:{1}->{2}, mem:{3:F2}M->{4:F2}M, data:{6:F2}M->{7:F2}M", h.Key.ToInt64(), last.Items, h.Value.Items, last.Size / Mb, h.Value.Size / Mb, h.Value.Index, last.cbData, h.Value.cbData);

                    _heapSizes[h.Key] = h.Value;
                }


            }
        }


        public void UnRegister(IVPHeap heap, IntPtr handle)
        {
            lock (((ICollection)_heaps).SyncRoot)
            {
                _heaps.Remove(handle);
            }
        }
    }
}
