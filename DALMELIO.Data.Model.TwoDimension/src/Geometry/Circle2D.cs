/*
 * Wraps a native circle feature, copying its centre and radius into mInfo whenever Update or
 * ChangeNode runs, and the properties read only that copy. The parameterless constructor creates a
 * new native circle, the IntPtr one adopts an existing pointer, and in both cases disposal deletes
 * the pointer held.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Circle2D : FeatureInterface
    {
        private Circle2DInfo mInfo;

        public Point2f CenterPoint => mInfo.centerPoint;

        public float Radius => mInfo.radius;

        public override bool IsValid
        {
            get
            {
                var invalid = AlgorithmNative.GetFloatInvalidValue();
                // All three values must differ from the native sentinel, so a single sentinel
                // centre coordinate makes the whole circle invalid.
                return Radius != invalid && CenterPoint.x != invalid && CenterPoint.y != invalid;
            }
        }

        public Circle2D()
        {
            NativePtr = AlgorithmNative.CreateCircle2D();
            Update();
        }

        public Circle2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeleteCircle2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodeCircle2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetCircle2DInfo(NativePtr);
        }

        public Circle2D Clone()
        {
            return new Circle2D(AlgorithmNative.CloneCircle2D(NativePtr));
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
