using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A fixed-length array of plain values kept in native memory, off the managed heap. The
    /// items start at their default value; the memory is freed by Dispose or the finalizer.
    /// </summary>
    public unsafe class UnmanagedArray<T> : IEnumerable<T>, IDisposable where T : unmanaged
    {
        private IntPtr _pointer;

        public UnmanagedArray(int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            Length = length;
            long bytes = (long)length * sizeof(T);
            _pointer = Marshal.AllocHGlobal(new IntPtr(Math.Max(bytes, 1)));
            for (int i = 0; i < length; i++)
            {
                ((T*)_pointer)[i] = default(T);
            }
        }

        ~UnmanagedArray()
        {
            Free();
        }

        public int Length { get; }

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return ((T*)_pointer)[index];
            }
            set
            {
                CheckIndex(index);
                ((T*)_pointer)[index] = value;
            }
        }

        public UnmanagedArray<T> Clone()
        {
            var clone = new UnmanagedArray<T>(Length);
            long bytes = (long)Length * sizeof(T);
            Buffer.MemoryCopy((void*)_pointer, (void*)clone._pointer, bytes, bytes);
            return clone;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Length; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            Free();
            GC.SuppressFinalize(this);
        }

        private void CheckIndex(int index)
        {
            if (_pointer == IntPtr.Zero)
            {
                throw new ObjectDisposedException(nameof(UnmanagedArray<T>));
            }
            if ((uint)index >= (uint)Length)
            {
                throw new IndexOutOfRangeException();
            }
        }

        private void Free()
        {
            if (_pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_pointer);
                _pointer = IntPtr.Zero;
            }
        }
    }
}
