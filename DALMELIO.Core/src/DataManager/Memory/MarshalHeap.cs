/*
 * Implements IVPHeap on the process global heap through Marshal.AllocHGlobal and FreeHGlobal,
 * counting live blocks and bytes as it goes. It has no heap handle of its own, so Handle is
 * IntPtr.Zero and Dispose releases nothing. A block must be freed through Deallocate with its
 * original size for UsedSize to return to zero.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace DALMELIO.Core.DataManager.Memory
{
    class MarshalHeap : IVPHeap
    {

        #region ISafeHeap

        public IntPtr Allocate(long sizeInBytes, object debugObj)
        {
            // debugObj is ignored. A failed allocation throws OutOfMemoryException from Marshal
            // before the counters change.
            var ret = Marshal.AllocHGlobal(new IntPtr(sizeInBytes));
            UsedSize += sizeInBytes;
            Items++;
            return ret;
        }
        public void Deallocate(IntPtr address, long sizeInBytes)
        {
            Marshal.FreeHGlobal(address);
            Items--;
            UsedSize -= sizeInBytes;
        }
        #endregion

        #region IVPHeap
        /// <summary>
        /// Never assigned in this class, so it reads 0.
        /// </summary>
        public long Size { get; private set; }

        public long UsedSize { get; private set; }

        public int Items { get; private set; }

        public IntPtr Handle
        {
            get{ return IntPtr.Zero;}
        }

        public void Dispose()
        {
        
        }

        #endregion
   
    }
}
