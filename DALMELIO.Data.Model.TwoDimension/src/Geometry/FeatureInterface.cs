/*
 * Abstract base for native geometry features: subclasses supply the node switch, cache refresh,
 * validity test and clone, while this class decides when they run. ChangeNode calls
 * InnerChangeNode and then InnerUpdate, because subclasses serve their properties from a cached
 * copy that would otherwise keep the values of the old node.
 */
using System;
using DALMELIO.Data.Model.TwoDimension.Geometry;

namespace DALMELIO.Data.Model.TwoDimension.Geometry
{
    public abstract class FeatureInterface : CppObjectBase
    {
        public string UsedNode
        {
            get
            {
                if (IntPtr.Zero == NativePtr) return string.Empty;
                return AlgorithmNative.GetUsedNodeFeatureInterface(NativePtr);
            }
        }

        public abstract bool IsValid { get; }

        protected abstract void InnerChangeNode(string node);
        protected abstract void InnerUpdate();

        public abstract FeatureInterface BaseClone();

        public void ChangeNode(string node)
        {
            // Without a native pointer nothing runs, not even the node comparison.
            if (NativePtr == IntPtr.Zero) return;

            /*指定的节点不为空，并且与原有节点不同时，重计算数据。*/
            if (!string.IsNullOrEmpty(node) && !string.Equals(node, UsedNode))
            {
                InnerChangeNode(node);
                InnerUpdate();
            }
        }

        public void Update()
        {
            if (NativePtr != IntPtr.Zero) InnerUpdate();
        }

        // 性能不高，谨慎使用
        public bool OnTheSameTree(ImageTreeGroup image) { return OnTheSameTree(this, image); }

        public static bool OnTheSameTree(FeatureInterface fi, ImageTreeGroup image)
        {
            if (fi == null || image == null) return false;
            if (IntPtr.Zero == fi.NativePtr || IntPtr.Zero == image.NativePtr) return false;
            // Compares the raw native pointer behind the feature with the one behind the group's
            // coordinate tree; a null object or a zero pointer on either side gives false.
            return AlgorithmNative.GetRawPtrFeatureInterface(fi.NativePtr) == AlgorithmNative.GetRawPtrCoordinateTreeImageTreeGroup(image.NativePtr);
        }
    }
}
