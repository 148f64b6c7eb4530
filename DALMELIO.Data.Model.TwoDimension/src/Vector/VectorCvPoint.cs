/*
 * Wraps a native vector of integer points; Count is 0 without a pointer, and with autoFree false
 * disposal leaves the native vector alive.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Data.Model.TwoDimension.Vector
{
    public class VectorCvPoint : CppObjectBase
    {
        public VectorCvPoint()
        {
            NativePtr = AlgorithmNative.CreateVectorCvPoint();
        }

        public VectorCvPoint(IntPtr ptr, bool autoFree = true)
        {
            NativePtr = ptr;
            AutoFree = autoFree;
        }

        public int Count => (NativePtr == IntPtr.Zero) ? 0 : AlgorithmNative.GetCountOfVectorCvPoint(NativePtr);

        public IEnumerable<Point2i> GetAllPoints()
        {
            // The count is read once, when enumeration starts, so points added meanwhile are not
            // yielded.
            var count = Count;
            if (count == 0) yield break;

            for (int i = 0; i < count; i++)
            {
                yield return AlgorithmNative.GetAtVectorCvPoint(NativePtr, i);
            }
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeleteVectorCvPoint(NativePtr);
        }

        public void AddPoint(Point2i point)
        {
            AlgorithmNative.AddVectorCvPoint(NativePtr, point);
        }
    }
}
