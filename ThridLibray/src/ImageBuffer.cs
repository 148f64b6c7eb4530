using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    /// <summary>
    /// Owns one block allocated with AllocHGlobal. There is no finalizer, so it is freed only
    /// through Dispose.
    /// </summary>
    public class ImageBuffer : IDisposable
    {
        /// <summary>
        /// buffer address.
        /// </summary>
        private IntPtr _pBuffer = IntPtr.Zero;

        /// <summary>
        /// Gets address of memory pointers.
        /// </summary>
        public IntPtr Buffer
        {
            get
            {
                return _pBuffer;
            }

            private set
            {
                // Replacing the pointer frees the old block first, so reallocation does not leak.
                if (_pBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_pBuffer);
                }

                _pBuffer = value;
            }
        }

        /// <summary>
        /// Gets free state of address.
        /// </summary>
        public bool Valid
        {
            get
            {
                return Buffer != IntPtr.Zero;
            }
        }

        private int _nSize;

        /// <summary>
        /// Gets size of the memory.
        /// </summary>
        public int Size
        {
            get
            {
                return _nSize;
            }

            private set
            {
                _nSize = value;
            }
        }

        /// <summary>
        /// release memory and allocate the new memory.
        /// </summary>
        /// <param name="size"></param>
        private void ReAlloc(int size)
        {
            Size = size;
            Buffer = Marshal.AllocHGlobal(size);
        }

        /// <summary>
        /// Prepare the buffer for save image.
        /// </summary>
        public void PrepareBuffer(int size)
        {
            // Reallocates only when the size changes. A size of 0 or less leaves the buffer as it
            // was.
            if (Buffer == IntPtr.Zero || Size != size)
            {
                if (size > 0)
                {
                    ReAlloc(size);
                }
            }
        }

        /// <summary>
        /// release the memory.
        /// </summary>
        private void DeallocBuffer()
        {
            if (Buffer != IntPtr.Zero)
            {
                // Clearing Buffer frees the block through the setter, so Valid turns false and a
                // second Dispose does nothing.
                Buffer = IntPtr.Zero;
                Size = 0;
            }
        }

        public void Dispose()
        {
            DeallocBuffer();
        }
    }
}
