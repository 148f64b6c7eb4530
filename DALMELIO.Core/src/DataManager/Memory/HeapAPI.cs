/*
 * Declares P/Invoke entry points into kernel32 for Windows private heaps. They cover creating and
 * destroying heaps; allocating, validating and freeing blocks; locking heaps; listing the
 * process's heaps; and walking a heap's entries. NativeHeap uses the allocation calls and
 * HeapManager the enumeration calls, and HeapManager walks a heap only between HeapLock and
 * HeapUnlock.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Core.DataManager.Memory
{
    /// <summary>
    /// HeapAlloc and HeapValidate declare SetLastError, so Marshal.GetLastWin32Error returns their
    /// failure codes. GetProcessHeaps called with 0 and null returns the heap count. HeapWalk
    /// starts from a zeroed entry and advances it in place on each call.
    /// </summary>
    internal class HeapAPI
    {
        //创建私有堆
        [DllImport("Kernel32.dll", EntryPoint = "HeapCreate")]
        internal static extern IntPtr HeapCreate(uint flOptions, IntPtr dwInitialSize, IntPtr dwMaximumSize);

        //销毁私有堆
        [DllImport("Kernel32.dll", EntryPoint = "HeapDestroy")]
        internal static extern IntPtr HeapDestroy(IntPtr heapPtr);

        //堆内存分配
        [DllImport("Kernel32.dll", EntryPoint = "HeapAlloc", SetLastError = true)]
        internal static extern IntPtr HeapAlloc(IntPtr heapPtr, uint flags, IntPtr size);

        //堆内存检查
        [DllImport("Kernel32.dll", EntryPoint = "HeapValidate", SetLastError = true)]
        internal static extern bool HeapValidate(IntPtr heapPtr, uint flags, IntPtr mem);

        //堆内存单次释放
        [DllImport("Kernel32.dll", EntryPoint = "HeapFree")]
        internal static extern bool HeapFree(IntPtr heapPtr, uint flags, IntPtr address);
        //锁定一个堆

        [DllImport("Kernel32.dll", EntryPoint = "HeapLock")]
        internal static extern bool HeapLock(IntPtr heapPtr);
        //解锁一个堆
        [DllImport("Kernel32.dll", EntryPoint = "HeapUnlock")]
        internal static extern Boolean HeapUnlock(IntPtr heapPtr);

        /// <summary>
        /// 获取进程的所有堆
        /// </summary>
        /// <param name="numberOfHeaps"></param>
        /// <param name="processHeaps"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "GetProcessHeaps", SetLastError = true)]
        public static extern uint GetProcessHeaps(uint numberOfHeaps, IntPtr[] processHeaps);

        /// <param name="hHeap">被锁定的堆</param>
        /// <param name="lpEntry">堆内存内容</param>
        [DllImport("kernel32.dll")]
        public static extern bool HeapWalk(IntPtr hHeap, ref PROCESS_HEAP_ENTRY lpEntry);

    }
}
