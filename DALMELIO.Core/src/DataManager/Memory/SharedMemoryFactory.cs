/*
 * Hands out ISharedMemory objects, each backed by its own TrackableHeap, plus two process-wide
 * instances. Static fields initialise in textual order. _shared, built over a null heap, therefore
 * exists before _io, which Create builds under the name ForIO with a 1,024,000-byte initial heap.
 */
using System;


namespace DALMELIO.Core.DataManager.Memory
{
    public class SharedMemoryFactory
    {
        static SharedMemory _shared = new SharedMemory(null);
        /// <summary>
        /// 每个Record都有自己的Shared Memory
        /// </summary>
        [Obsolete("Each record(including copied record or replayed record) shall has it's own shared memory")]
        public static ISharedMemory Shared
        {
            get { return _shared; }
        }

        static ISharedMemory _io = Create("ForIO");
        public static ISharedMemory IO
        {
            get { return _io; }
        }

        public static ISharedMemory Create(string name)
        {
            return new SharedMemory(CreateHeap(name, 1024000));
        }
        public static IVPHeap CreateHeap(string name, long sizeInBytes, long maxSize = 0 )
        {
            // Create passes no maxSize, so it is 0 here.
            return new TrackableHeap(name, sizeInBytes,maxSize);
        }
    }
}
