/*
 * Wraps a native coordinate tree of named nodes over one image, together with the OpenCVImage that
 * holds that image. Size and bitmap queries go through OpenCVImage and give 0 or null when it is
 * missing, while node queries give 0, empty text or an empty list when NativePtr is zero.
 * SetImage, GetNodeIds and the matrix getters lock on the instance, so they serialize only with
 * each other.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Data.Model.TwoDimension.OpenCV;

namespace DALMELIO.Data.Model.TwoDimension
{
    public class ImageTreeGroup : CppObjectBase
    {
        public int NodeCount => NativePtr == IntPtr.Zero ? 0 : AlgorithmNative.CountNodeImageTreeGroup(NativePtr);

        public IBitmap OriginalImage => OpenCVImage?.OriginalImage;
        public int Width => OpenCVImage?.Width ?? 0;
        public int Height => OpenCVImage?.Height ?? 0;

        public string ImageTreeNode => (NativePtr == IntPtr.Zero) ? string.Empty : AlgorithmNative.GetImageTreeNode(NativePtr);

        public OpenCVImage OpenCVImage { get; protected set; }

        public ImageTreeGroup()
        {
            NativePtr = AlgorithmNative.CreateImageTreeGroup();
        }

        /// <summary>
        /// The OpenCVImage is stored after the native group is built from it, so the wrapper keeps
        /// a reference to it while the group lives.
        /// </summary>
        public ImageTreeGroup(IBitmap bmp)
        {
            var cvImage = new OpenCVImage(bmp);
            NativePtr = CreateImageTreeGroupFromOpenCVImage(cvImage);
            OpenCVImage = cvImage;
        }

        /// <summary>
        /// Adopts an existing native group and rebuilds OpenCVImage from the image the group
        /// already holds.
        /// </summary>
        public ImageTreeGroup(IntPtr ptr)
        {
            NativePtr = ptr;

            ReloadCvImage();
        }

        /// <summary>
        /// Takes over the old wrapper's image and then invalidates the old wrapper, so disposing it
        /// later frees nothing; the new pointer is owned here.
        /// </summary>
        public ImageTreeGroup(ImageTreeGroup oldImage, IntPtr newPtr)
        {
            OpenCVImage = oldImage.OpenCVImage;
            oldImage.MakeInvalid();
            NativePtr = newPtr;
        }

        public ImageTreeGroup(OpenCVImage cvImage, IntPtr newPtr)
        {
            NativePtr = newPtr;
            OpenCVImage = cvImage;
        }

        private IntPtr CreateImageTreeGroupFromOpenCVImage(OpenCVImage openCVImage)
        {
            return AlgorithmNative.CreateImageTreeGroup2(openCVImage.NativePtr);
        }

        /// <summary>
        /// Does nothing without a native pointer; if the group holds no image, OpenCVImage becomes
        /// null, so Width and Height read 0.
        /// </summary>
        public void ReloadCvImage()
        {
            if (NativePtr == IntPtr.Zero) return;

            var ptr = AlgorithmNative.GetCvImageFromImageTreeGroup(NativePtr);
            if (ptr == IntPtr.Zero)
            {
                OpenCVImage = null;
                return;
            }

            var cvImage = new OpenCVImage(ptr, false);
            OpenCVImage = cvImage;
        }

        /// <summary>
        /// With AutoFree off and the pointer zeroed, disposal skips the native delete, NodeCount
        /// reads 0 and ImageTreeNode reads empty.
        /// </summary>
        public void MakeInvalid()
        {
            AutoFree = false;
            NativePtr = IntPtr.Zero;
            OpenCVImage = null;
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr != IntPtr.Zero)
            {
                AlgorithmNative.DeleteImageTreeGroup(NativePtr);
            }
        }

        /// <summary>
        /// Checks run cheapest first, and equal wrapper pointers already return true, so two
        /// wrappers with zero pointers count as equal; only non-zero pointers reach the native
        /// raw-pointer comparison, which also matches distinct handles over one group.
        /// </summary>
        public static bool UnmanagedEquals(ImageTreeGroup tree1, ImageTreeGroup tree2)
        {
            if (ReferenceEquals(tree1, tree2)) return true;
            if (tree1 == null || tree2 == null) return false;
            if (tree1.NativePtr == tree2.NativePtr) return true;
            if (tree1.NativePtr == IntPtr.Zero || tree2.NativePtr == IntPtr.Zero) return false;

            return AlgorithmNative.GetRawPtrImageTreeGroup(tree1.NativePtr) == AlgorithmNative.GetRawPtrImageTreeGroup(tree2.NativePtr);
        }

        public bool UnmanagedEquals(ImageTreeGroup anotherTree)
        {
            return UnmanagedEquals(this, anotherTree);
        }

        public virtual void SetImage(IBitmap bmp)
        {
            lock (this)
            {
                // Setting the bitmap that is already wrapped returns early, with no new
                // OpenCVImage and no native call.
                if (ReferenceEquals(bmp, OpenCVImage?.OriginalImage)) return;

                var cvImage = new OpenCVImage(bmp);
                OpenCVImage = cvImage;
                AlgorithmNative.SetImageTreeGroupImage(NativePtr, cvImage.NativePtr);
            }
        }

        public List<string> GetNodeIds()
        {
            var nodeList = new List<string>();
            if (NativePtr == IntPtr.Zero) return nodeList;
            lock (this)
            {
                // NodeCount is a native query and is read again on every loop test.
                for (int i = 0; i < NodeCount; i++)
                {
                    nodeList.Add(AlgorithmNative.GetNodeIdByIndex(NativePtr, i));
                }

                return nodeList;
            }
        }

        public TreeNodeMatrix GetMatrixImgToSelectedTreeNode(string node)
        {
            lock (this)
            {
                var matrixPtr = AlgorithmNative.CreateMatrixImgToSelectedTreeNode(NativePtr, node);
                // A zero matrix pointer, for instance when no node chain is found, becomes an
                // AlgorithmException; the caller owns the returned matrix and must dispose it.
                if (IntPtr.Zero == matrixPtr) throw AlgorithmException.Create("Coordinate tree find node chain error");

                return new TreeNodeMatrix(matrixPtr);
            }
        }

        public TreeNodeMatrix GetMatrixSelectedTreeNodeToImg(string node)
        {
            lock (this)
            {
                var matrixPtr = AlgorithmNative.CreateMatrixSelectedTreeNodeToImg(NativePtr, node);
                if (IntPtr.Zero == matrixPtr) throw AlgorithmException.Create("Coordinate tree find node chain error");

                return new TreeNodeMatrix(matrixPtr);
            }
        }

        public RectangleRegion TransformFromImgToTreeNode(RectangleRegion from, string node)
        {
            var matrix = GetMatrixImgToSelectedTreeNode(node);
            var result = matrix.TransformFromImgToTreeNode(from);
            matrix.Dispose();

            // Brings the angle to zero or above by whole turns: -30 becomes 330 and -400 becomes
            // 320, while values of 360 or more are left as they are.
            while (result.angle < 0)
            {
                result.angle += 360;
            }

            return result;
        }

        public RectangleRegion TransformFromTreeNodeToImg(RectangleRegion from, string node)
        {
            var matrix = GetMatrixSelectedTreeNodeToImg(node);
            var result = matrix.TransformFromTreeNodeToImg(from);
            matrix.Dispose();

            // Same normalization as in TransformFromImgToTreeNode.
            while (result.angle < 0)
            {
                result.angle += 360;
            }

            return result;
        }

        public RectangleRegion TransformFromNodeToNode(RectangleRegion inputPoint, string inputNode, string targetNode)
        {
            var allNodes = GetNodeIds();
            // Both node ids must exist in a freshly built node list, or a plain Exception is
            // thrown.
            if (!allNodes.Contains(inputNode) || !allNodes.Contains(targetNode)) throw new Exception("无法转换坐标，原因：指定的坐标不存在");
            // Identical nodes return the region untouched, with no native matrix created.
            if (inputNode?.Equals(targetNode) ?? true) return inputPoint;

            var point = TransformFromImgToTreeNode(inputPoint, inputNode);
            point = TransformFromTreeNodeToImg(point, targetNode);

            return point;
        }
    }
}
