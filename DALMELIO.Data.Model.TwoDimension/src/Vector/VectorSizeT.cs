/*
 * Wraps a native vector of unsigned 64-bit values with indexed and enumerated reads; autoFree
 * false stops disposal from deleting the native vector.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Data.Model.TwoDimension.Vector
{
    public class VectorSizeT : CppObjectBase
    {
        public VectorSizeT()
        {
            NativePtr = AlgorithmNative.CreateVectorSizeT();
        }

        public VectorSizeT(IntPtr ptr, bool autoFree = true)
        {
            NativePtr = ptr;
            AutoFree = autoFree;
        }

        public ulong this[int index]
        {
            get
            {
                // Count is queried natively on each access; with Count 3, an index of 3 or -1
                // throws IndexOutOfRangeException before any native read.
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();

                return AlgorithmNative.GetAtVectorSizeT(NativePtr, index);
            }
        }

        protected override void FreeUnmanagedResources()
        {
            if (IntPtr.Zero == NativePtr) return;
            AlgorithmNative.DeleteVectorSizeT(NativePtr);
        }

        public int Count => (IntPtr.Zero == NativePtr) ? 0 : AlgorithmNative.GetCountOfVectorSizeT(NativePtr);


        public IEnumerable<ulong> GetAllNumbers()
        {
            // With no pointer nothing is yielded; otherwise the count is fixed when enumeration
            // begins.
            if (IntPtr.Zero == NativePtr) yield break;

            var count = Count;
            for (int i = 0; i < count; i++)
            {
                yield return AlgorithmNative.GetAtVectorSizeT(NativePtr, i);
            }
        }
    }


}
