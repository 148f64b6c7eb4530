/*
 * Wraps a native line feature, caching start, end and centre points, the angle and the A, B and C
 * coefficients from Line2DInfo; the properties read that cache, which Update and ChangeNode
 * refresh. Disposal deletes the held pointer unless it is zero.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Line2D : FeatureInterface
    {
        private Line2DInfo mInfo;

        public Point2f CenterPoint => mInfo.centerPoint;

        public Point2f StartPoint => mInfo.startPoint;

        public Point2f EndPoint => mInfo.endPoint;

        public float Angle => mInfo.angle;

        public float A => mInfo.a;

        public float B => mInfo.b;

        public float C => mInfo.c;

        /// <summary>
        /// Only the angle is checked against the native sentinel.
        /// </summary>
        public override bool IsValid => Angle != AlgorithmNative.GetFloatInvalidValue();

        public Line2D()
        {
            NativePtr = AlgorithmNative.CreateLine2D();
            Update();
        }

        public Line2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (IntPtr.Zero == NativePtr) return;
            AlgorithmNative.DeleteLine2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodeLine2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetLine2DInfo(NativePtr);
        }

        public Line2D Clone()
        {
            // Returns null rather than a wrapper when there is no pointer to clone or the native
            // clone comes back zero, so callers of Clone and BaseClone must handle null.
            if (NativePtr == IntPtr.Zero) return null;
            var rawPtr = AlgorithmNative.CloneLine2D(NativePtr);
            if (rawPtr == IntPtr.Zero) return null;
            return new Line2D(rawPtr);
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
