/*
 * Wraps a native ellipse feature; axes, axis angle and centre come from an Ellipse2DInfo copy
 * taken by InnerUpdate, so they reflect the native object only as of the last Update or
 * ChangeNode. Creating without a pointer allocates a new native ellipse, and disposal deletes
 * whichever pointer is held.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Ellipse2D : FeatureInterface
    {
        private Ellipse2DInfo mInfo;

        public float XAxis => mInfo.xAxis;

        public float YAxis => mInfo.yAxis;

        public double XAxisAngle => mInfo.xAxisAngle;

        public Point2f Center => mInfo.center;

        public override bool IsValid
        {
            get
            {
                var invalid = AlgorithmNative.GetFloatInvalidValue();
                // The two axes and the axis angle are compared with the sentinel, the double angle
                // against the float sentinel widened to double.
                return XAxis != invalid && YAxis != invalid && XAxisAngle != invalid;
            }
        }

        public Ellipse2D()
        {
            NativePtr = AlgorithmNative.CreateEllipse2D();
            Update();
        }

        public Ellipse2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeleteEllipse2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodeEllipse2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetEllipse2DInfo(NativePtr);
        }

        public Ellipse2D Clone()
        {
            return new Ellipse2D(AlgorithmNative.CloneEllipse2D(NativePtr));
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
