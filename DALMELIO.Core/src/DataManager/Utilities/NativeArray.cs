/*
 * Owns a byte buffer in native memory taken from an ISharedMemory, by default one shared static
 * instance named NativeArray. A static count of live arrays drives MonitorIf, which logs the count
 * whenever it has moved far enough since the last log line. MonitorIf also asks the memory to dump
 * itself when its heap reports more than 102,400,000 bytes in use. With the
 * DebugLog/NativeArrayStack setting on, each construction records its call stack and raises a
 * per-stack count that Dispose lowers; DumpDelta prints those counts and clears them. Resize frees
 * and reallocates, so the contents are not kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using DALMELIO.Core.DataManager.Memory;

namespace DALMELIO.Core.DataManager.Utilities
{
    /// <summary>
    /// 用来替换数据C层的数组，这个类本身会在C>地址空间开辟一块内存,
    /// ISharedMemory,事实上NativeArray之间共享SharedMemory的适应在更细的粒度，
    /// 事实上每次会分配新的空间, 在分配的空间中进行数组间共享不会很容易做到，太复杂了
    /// </summary>
    public class NativeArray : IDisposable
    {
        private long _size;
        private IntPtr _ptr;
        /// <summary>
        /// Typed view of _ptr; null when no buffer is held.
        /// </summary>
        private unsafe byte* _rawAddress; //0 base address of the native array

        /// <summary>
        /// Starts at 1. Each construction adds one, and the first Dispose of an array subtracts
        /// one.
        /// </summary>
        static volatile int _nativeArrayCounter = 1;
        /// <summary>
        /// Counter value at the last MonitorIf log line.
        /// </summary>
        static volatile int _lastNativeArrayCounter = 0;
        static bool DebugNativeArray = false;

        /// <summary>
        /// Default memory for the one-argument constructor, created in the static constructor.
        /// </summary>
        static ISharedMemory _memory;
        ISharedMemory _myMemory;
        /// <param name="size">数组大小,单位Byte</param>
        public NativeArray(long size)
            : this(size, _memory)
        {

        }

        static NativeArray()
        {
            _memory = SharedMemoryFactory.Create("NativeArray");
            // Field initialisers such as _stacks run before this body, so tracking is configured
            // once, before any instance exists.
            _trackAllocationStack = ResourceManager.GetValue<bool>("DebugLog", "NativeArrayStack", false);
        }

        public static void DumpDelta()
        {
            Logger.ForceWriteLine("NativeArray.DumpDelta,Total: {0}", _nativeArrayCounter);
            lock (((ICollection)_stacks).SyncRoot)
            {
                foreach (var pair in _stacks)
                {
                    Logger.ForceWriteLine("Repeat counter:{0} Stack:\r\n{1}", pair.Value, pair.Key);
                }
                // Clearing means later Dispose calls find no entry for their stack and skip the
                // decrement.
                _stacks.Clear();
            }


        }
        public unsafe NativeArray(long size, ISharedMemory memory)
        {
            // Size 0 is allowed; it allocates nothing and leaves Start as IntPtr.Zero.
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size", "size must not be negative");
            }
            if (memory == null)
            {
                throw new ArgumentNullException("memory");
            }
            // Counted even for size 0; Dispose decrements it once either way.
            _nativeArrayCounter++;
            if (_trackAllocationStack)
            {
                _stack = new StackTrace(true);
                lock (((ICollection)_stacks).SyncRoot)
                {
                    // The stack text is the key, so arrays built from the same call path share one
                    // count.
                    _stackText = _stack.ToString();
                    int count;
                    _stacks.TryGetValue(_stackText, out count);
                    _stacks[_stackText] = count + 1;

                }
            }

            _size = size;
            _myMemory = memory;
            if (size > 0)
            {
                // This memory object is kept and used for every later Free and Allocate of the
                // array.
                _ptr = _myMemory.Allocate(size);
                _rawAddress = (byte*)_ptr.ToPointer();
                MonitorIf(true);
            }
        }

        public void VerifyHeap(string callerName)
        {
            // Passes this array's start and length so the memory checks just this block.
            _myMemory.VerifyHeap(Start, Length, callerName);
        }

        private void MonitorIf(bool allocate)
        {
            // The logging threshold depends on the count: at 200 or below a change of 50 is
            // needed, above 200 a change of 20. With 0 last logged, the next line appears when the
            // count reaches 50; with 210 last logged, at 230.
            if (_nativeArrayCounter <= 200 && Math.Abs(_nativeArrayCounter - _lastNativeArrayCounter) >= 50
                || _nativeArrayCounter > 200 && Math.Abs(_nativeArrayCounter - _lastNativeArrayCounter) >= 20)
            {
                _lastNativeArrayCounter = _nativeArrayCounter;
                Logger.ForceWriteLine("NativeArray.MonitorIf({0}), Total: {1}", allocate, _nativeArrayCounter);
                // Dumps the memory only when its heap reports more than 102,400,000 bytes used.
                if (_myMemory.Heap.UsedSize > 102400000)
                {
                    _myMemory.Dump();
                }
            }
        }

        public long Length
        {
            get { return _size; }
        }

        public unsafe void Resize(long newSize)
        {
            if (_size != newSize)
            {
                if (newSize == 0)
                {
                    // Resizing to 0 disposes the array, which also marks it disposed and lowers
                    // the live count.
                    Dispose();
                }
                else
                {
                    if (_size == 0)
                    {
                        // From an empty array a fresh block is allocated, with nothing to free
                        // first.
                        _ptr = _myMemory.Allocate(newSize);
                    }
                    else
                    {

                        // The old block is freed before the new one is allocated. No bytes are
                        // copied, so the contents are lost and any earlier Start value no longer
                        // points at this array's buffer.
                        _myMemory.Free(_ptr, _size);
                        _ptr = _myMemory.Allocate(newSize);

                    }

                    MonitorIf(true);
                    _rawAddress = (byte*)_ptr.ToPointer();
                }
                _size = newSize;
            }
        }

        public IntPtr Start
        {
            get { return _ptr; }
        }

        public unsafe void Dispose()
        {
            // Frees the block and clears pointer and length, so a second Dispose frees nothing.
            if (_ptr != IntPtr.Zero)
            {
                _myMemory.Free(_ptr, _size);
                _ptr = IntPtr.Zero;
                _rawAddress = null;
                _size = 0;
                MonitorIf(false);
            }
            // _disposed makes the counter decrement and the stack bookkeeping happen once, even if
            // Dispose is called again.
            if (!_disposed)
            {
                _disposed = true;
                if (_stack != null)
                {
                    lock (((ICollection)_stacks).SyncRoot)
                    {
                        int count;
                        // An entry already removed by DumpDelta is not recreated here.
                        if (_stacks.TryGetValue(_stackText, out count))
                        {
                            count--;
                            // A stack whose count drops to 0 is removed, so DumpDelta shows only
                            // stacks that still have undisposed arrays.
                            if (count == 0)
                            {
                                _stacks.Remove(_stackText);
                            }
                            else
                            {
                                _stacks[_stackText] = count;
                            }
                        }
                        _stack = null;
                    }
                }
                _nativeArrayCounter--;
            }
        }

        bool _disposed;

        #region Stack Tracing

        /// <summary>
        /// Maps call-stack text to the number of undisposed arrays created from it, guarded by its
        /// SyncRoot.
        /// </summary>
        static Dictionary<string, int> _stacks = new Dictionary<string, int>();
        static bool _trackAllocationStack = false;
        StackTrace _stack;
        string _stackText;
        #endregion
    }

}
