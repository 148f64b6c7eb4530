/*
 * Wraps a native point feature and caches its coordinates as a Point2f, refreshed by Update or
 * ChangeNode; the parameterless constructor allocates a native point, and the other adopts one.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Point2D : FeatureInterface
    {
        private Point2f mInfo;

        public float X => mInfo.x;

        public float Y => mInfo.y;

        /// <summary>
        /// Only X is checked, so the point is invalid as soon as X equals the sentinel.
        /// </summary>
        public override bool IsValid => X != AlgorithmNative.GetFloatInvalidValue();

        public Point2D()
        {
            NativePtr = AlgorithmNative.CreatePoint2D();
            Update();
        }

        public Point2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeletePoint2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodePoint2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetPoint2DInfo(NativePtr);
        }

        public Point2D Clone()
        {
            // Yields null for a zero pointer or a failed native clone instead of a wrapper over
            // zero.
            if (NativePtr == IntPtr.Zero) return null;
            var rawPtr = AlgorithmNative.ClonePoint2D(NativePtr);
            if (rawPtr == IntPtr.Zero) return null;
            return new Point2D(rawPtr);
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
