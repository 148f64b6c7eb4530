/*
 * Matrix that maps rectangle regions between image and tree-node coordinates through native calls,
 * and that can also be turned into a DMatrix read from its raw data.
 */
using System;
using System.Linq;
using OpenCVMatrix = DALMELIO.Data.Model.TwoDimension.OpenCV.OpenCVMatrix;
using OpenCVMatrixSerializable = DALMELIO.Data.Model.TwoDimension.OpenCV.OpenCVMatrixSerializable;
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Data.Model.TwoDimension
{
    public class TreeNodeMatrix : OpenCVMatrix
    {
        private DMatrix? mMatrix = null;
        /// <summary>
        /// Computed on first read and cached; if ToMatrix throws, nothing is stored and the next
        /// read tries again.
        /// </summary>
        public DMatrix Matrix => mMatrix ?? (mMatrix = ToMatrix()).Value;

        public TreeNodeMatrix(IntPtr ptr) : base(ptr)
        {
        }

        public unsafe RectangleRegion TransformFromImgToTreeNode(RectangleRegion from)
        {
            var result = new RectangleRegion();
            var error = string.Empty;
            // Addresses of the local copies are passed so the native side fills result in place; a
            // non-empty returned string means failure and is thrown.
            error = AlgorithmNative.TransformFromImgToTreeNode(NativePtr, (IntPtr)(&from), (IntPtr)(&result));

            if (!string.IsNullOrEmpty(error)) throw AlgorithmException.Create(error);

            return result;
        }

        public unsafe RectangleRegion TransformFromTreeNodeToImg(RectangleRegion from)
        {
            var result = new RectangleRegion();
            var error = string.Empty;
            error = AlgorithmNative.TransformFromTreeNodeToImg(NativePtr, (IntPtr)(&from), (IntPtr)(&result));

            if (!string.IsNullOrEmpty(error)) throw AlgorithmException.Create(error);

            return result;
        }

        public DMatrix ToMatrix()
        {
            var serializable = OpenCVMatrixSerializable.ToSerializable(this);
            var matrix = new double[9];
            // Only nine 8-byte elements, 72 bytes in all, are accepted.
            if (serializable.ElementSize != 8 || serializable.Data.Length != 72)
            {
                throw new Exception("将 cv::Mat 转换到 Matrix 时失败，数据长度不符合预期");
            }

            for (int i = 0; i < matrix.Length; i++)
            {
                matrix[i] = BitConverter.ToDouble(serializable.Data, i * 8);
            }

            // Reading the data as a row-major 3×3, indices 0, 3, 1, 4, 2 and 5 take the first two
            // rows column by column, and the third row is dropped.
            return new DMatrix(matrix[0], matrix[3], matrix[1], matrix[4], matrix[2], matrix[5]);
        }
    }
}
