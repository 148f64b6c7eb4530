/*
 * Wraps a Windows private heap as an IVPHeap. The constructor creates it with HeapCreate and
 * registers its handle with HeapManager; Allocate and Deallocate go through HeapAlloc and
 * HeapFree; Dispose destroys the heap and unregisters it. Creating, allocating, freeing and
 * destroying all take one static lock, and the native alloc and free calls also hold the heap's
 * own HeapLock. When the HeapRobust/CheckHeapValidate setting is on, each block is checked with
 * HeapValidate before it is freed. After Dispose the handle is zero, and Allocate and Deallocate
 * throw InvalidOperationException.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;

using System.Threading;



namespace DALMELIO.Core.DataManager.Memory
{
    public class NativeHeap :  IVPHeap
    {
        #region .ctor
        internal static bool DebugHeapAlloc = false;
        /// <summary>
        /// Static, so it serializes heap work across all NativeHeap instances, not only within one.
        /// </summary>
        private static object _syncObject = new object();
        private IntPtr _heapPtr;
        /// <summary>
        /// Read once from configuration in the constructor; defaults to false.
        /// </summary>
        private bool _checkHeapValidate = false;
        public NativeHeap(string name, long sizeInBytes, long maxSize)
        {
            _checkHeapValidate = ResourceManager.GetValue<bool>("HeapRobust", "CheckHeapValidate", false);
            HeapName = name;
            CreateHeap(sizeInBytes, maxSize);
            // Registration comes after CreateHeap, so a failed creation throws before the heap is
            // registered.
            HeapManager.Instance.Register(this, Handle);
        }
        #endregion
        #region IVPHeap


        public IntPtr Handle
        {
            get { return _heapPtr; }
        }

        public long UsedSize
        {
            // Allocations are not tracked here, so this always reports 0.
            get { return 0;}
        }

        private void CreateHeap(long sizeInBytes, long maxSize)
        {
            lock (_syncObject)
            {
                // With maxSize 0 the heap can grow; a nonzero maxSize caps it, and HeapAlloc then
                // fails once the heap is full.
                _heapPtr = HeapAPI.HeapCreate(0, (IntPtr)sizeInBytes, (IntPtr)maxSize);
                // The handle is logged before the zero check, so a failed creation logs 0x0.
                Logger.ForceWriteLine("Create NativeHeap:(0x{0:X},{1})", (long) _heapPtr, sizeInBytes);
                if (_heapPtr == IntPtr.Zero)
                {
                    throw new DMMemoryCrashException(string.Format("Create heap {0} failed. size:({1} bytes)", HeapName, sizeInBytes));
                }
            }
        }
        public void Dispose()
        {
            // The handle is captured first so that UnRegister still gets the original key after
            // _heapPtr is cleared.
            var  heap = _heapPtr;
            lock (_syncObject)
            {
                if (_heapPtr != IntPtr.Zero)
                {
                    // Give this process back its heap.
                    HeapAPI.HeapDestroy(_heapPtr);
                    _heapPtr = IntPtr.Zero;
                }
            }
            HeapManager.Instance.UnRegister(this, heap);
        }


        #endregion

        #region ISafeHeap
        public IntPtr Allocate(long sizeInBytes, object debugObj = null)
        {
            lock (_syncObject)
            {
                if (_heapPtr == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Heap not created yet");
                }

                IntPtr mem;
                if (!HeapAPI.HeapLock(_heapPtr))
                {
                    throw new DMMemoryCrashException(string.Format("Lock heap {0} failed. size:({1} bytes)", HeapName, sizeInBytes));
                }
                // With flags 0 the block is not zeroed, and failure returns zero instead of
                // raising an exception.
                mem = HeapAPI.HeapAlloc(_heapPtr, 0, (IntPtr)sizeInBytes);
                if (mem == IntPtr.Zero)
                {

                    // Reads the Win32 error right after HeapAlloc, before other calls can
                    // overwrite it, and logs it with the global memory status.
                    Logger.WriteLineError("Heap:{0}. Failed to allocate memory. Size:{1}, error:{2}.\r\nHeapInfo:{3}. \r\nSys:{4}", HeapName, sizeInBytes, Marshal.GetLastWin32Error(), this, NativeMemory.DumpGlobalMemoryStatus());

                    // Unlocks before throwing so a failed allocation does not leave the heap
                    // locked.
                    HeapAPI.HeapUnlock(_heapPtr);
                    throw new DMMemoryCrashException(string.Format("Allocate memory failed. size:({0} bytes)", sizeInBytes));
                }
                HeapAPI.HeapUnlock(_heapPtr);
                return mem;
            }
        }
        public void Deallocate(IntPtr address, long sizeInBytes)
        {
            lock (_syncObject)
            {
                if (_heapPtr == IntPtr.Zero)
                {
                    throw new InvalidOperationException("Heap not created yet");
                }
                // Only a zero address together with a size of 0 returns early; any other
                // combination goes on to validation and HeapFree.
                if (address == IntPtr.Zero && sizeInBytes == 0)
                {
                    return;
                }
                // With validation on, a bad block is logged, and can break into the debugger,
                // before HeapFree runs.
                Verify(address);
                if (!HeapAPI.HeapLock(_heapPtr))
                {
                    throw new DMMemoryCrashException(string.Format("Lock heap {0} failed. size:({1} bytes)", HeapName, sizeInBytes));
                }
                HeapAPI.HeapFree(_heapPtr, 0, address);
                HeapAPI.HeapUnlock(_heapPtr);
            }
        }

        public override string ToString()
        {
            return string.Format("Name:{0}", HeapName);
        }
        #endregion

        public bool Verify(IntPtr address)
        {
            // Returns true without checking when validation is off.
            if (!_checkHeapValidate)
            {
                return true;
            }
            if (!HeapAPI.HeapValidate(_heapPtr, 0, address))
            {
                Logger.WriteLineError("CheckHeapValidate failed. Addr: 0x{0:X}", (long)address);
                // The DebugBreaks/DMCriticalError setting decides whether to stop in the debugger.
                if (ResourceManager.GetValue<bool>("DebugBreaks", "DMCriticalError", false))
                {
                    Debugger.Break();
                }
                return false;
            }

            return true;
        }

        public string HeapName { get; set; }
    }
}
