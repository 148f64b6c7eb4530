/*
 * A reference-counted block of unmanaged memory for image pixels. Initialize allocates stride ×
 * height bytes, from a pool or from the unmanaged heap depending on a setting read once per
 * process, and takes the first reference. AddRef and Release adjust the count. The Release that
 * brings the count to zero gives the block back the same way and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Core.Image
{
    internal class VPImagePtr
    {
        private static bool UseMemoryPool;

        static VPImagePtr()
        {
            // bool.Parse throws if the setting is not "true" or "false" text, and that exception
            // fails the type's static initialization.
            UseMemoryPool = bool.Parse(ResourceManager.AppSettings("ImageMemoryPool", "UseMemoryPool", "false"));
        }

        internal int RefCount { get; private set; }
        internal int Size { get; private set; }
        internal Guid ID { get; } = Guid.NewGuid();
        internal IntPtr DataPtr { get; private set; } = IntPtr.Zero;

        private object _lock = new Object();

        internal void Initialize(int width, int height, int stride)
        {
            Size = stride * height;
            if (UseMemoryPool)
            {
                DataPtr = ImagePtrPool.Rent(Size);
            }
            else
            {
                DataPtr = Marshal.AllocHGlobal(stride * height);
            }
            // Memory pressure is reported only for a positive size, and Release removes the same
            // amount, so the garbage collector's accounting stays balanced.
            if (Size > 0)
            {
                System.GC.AddMemoryPressure(Size);
            }
            RefCount++;
        }

        internal void Release()
        {
            lock (_lock)
            {
                RefCount--;
                if(RefCount == 0 && DataPtr != IntPtr.Zero)
                {
                    if (UseMemoryPool)
                    {
                        ImagePtrPool.Return(Size, DataPtr);
                    }
                    else
                    {
                        Marshal.FreeHGlobal(DataPtr);
                    }
                    if (Size > 0)
                    {
                        System.GC.RemoveMemoryPressure(Size);
                    }
                    DataPtr = IntPtr.Zero;
                }
            }
        }

        internal void AddRef()
        {
            lock (_lock)
            {
                RefCount++;
            }
        }

        internal byte[] ToByteArray(int width, int height, int stride)
        {
            // The copy length is stride × height, the same as Size, so it includes any row
            // padding; the width argument is not used.
            byte[] data = new byte[stride * height];
            Marshal.Copy(DataPtr, data, 0, data.Length);
            return data;
        }
    }
}
