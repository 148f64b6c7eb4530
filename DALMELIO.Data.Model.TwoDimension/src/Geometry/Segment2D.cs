/*
 * Wraps a native segment feature; start and end points, length and angle are a Segment2DInfo copy
 * refreshed by Update and ChangeNode, and the wrapper deletes its pointer on disposal.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public class Segment2D : FeatureInterface
    {
        private Segment2DInfo mInfo;

        public Point2f StartPoint => mInfo.startPoint;

        public Point2f EndPoint => mInfo.endPoint;

        public float Length => mInfo.length;

        public float Angle => mInfo.angle;

        /// <summary>
        /// Validity rests on the start point's x alone differing from the native sentinel.
        /// </summary>
        public override bool IsValid => StartPoint.x != AlgorithmNative.GetFloatInvalidValue();

        public Segment2D()
        {
            NativePtr = AlgorithmNative.CreateSegment2D();
            Update();
        }

        public Segment2D(IntPtr ptr)
        {
            NativePtr = ptr;
            Update();
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr == IntPtr.Zero) return;
            AlgorithmNative.DeleteSegment2D(NativePtr);
        }

        protected override void InnerChangeNode(string node)
        {
            AlgorithmNative.ChangeNodeSegment2D(NativePtr, node);
        }

        protected override void InnerUpdate()
        {
            mInfo = AlgorithmNative.GetSegment2DInfo(NativePtr);
        }

        public Segment2D Clone()
        {
            // The new wrapper adopts the pointer returned by the native clone and loads its info
            // at once.
            return new Segment2D(AlgorithmNative.CloneSegment2D(NativePtr));
        }

        public override FeatureInterface BaseClone() { return Clone(); }
    }
}
