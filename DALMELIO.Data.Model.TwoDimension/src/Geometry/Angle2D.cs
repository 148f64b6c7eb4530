/*
 * Wraps a native angle feature and caches its value in mInfo; the constructor adopts the given
 * pointer and fills the cache at once, and the cache stays as it is until Update or ChangeNode
 * reloads it.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Angle2D : FeatureInterface
    {
        private float mInfo;

        public float Angle => mInfo;

        /// <summary>
        /// Valid unless the cached angle equals the native float sentinel.
        /// </summary>
        public override bool IsValid => Angle != AlgorithmNative.GetFloatInvalidValue();

        public Angle2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeleteAngle2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodeAngle2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetAngleInfo(NativePtr);
        }

        public Angle2D Clone()
        {
            return new Angle2D(AlgorithmNative.CloneAngle2D(NativePtr));
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
