/*
 * Wraps a native matrix and converts it to and from a serializable form. ToSerializable reads
 * element size, type, columns and rows, then copies the raw data into a byte array, and
 * FromSerializable builds a new native matrix from those values and wraps it in the requested
 * subclass.
 */
using System;

namespace DALMELIO.Data.Model.TwoDimension.OpenCV
{
    public class OpenCVMatrix : CppObjectBase
    {
        public OpenCVMatrix()
        {
            NativePtr = AlgorithmNative.CreateMatrix();
        }

        /// <summary>
        /// Adopts the pointer; disposal deletes it because AutoFree stays true.
        /// </summary>
        public OpenCVMatrix(IntPtr ptr)
        {
            NativePtr = ptr;
        }

        protected override void FreeUnmanagedResources()
        {
            if (NativePtr != IntPtr.Zero)
            {
                AlgorithmNative.DeleteMatrix(NativePtr);
            }
        }
    }

    [Serializable]
    public class OpenCVMatrixSerializable
    {
        public UInt64 ElementSize { get; set; }
        public UInt64 ElementType { get; set; }
        public Int32 Cols { get; set; }
        public Int32 Rows { get; set; }

        public byte[] Data { get; set; }

        public unsafe static OpenCVMatrixSerializable ToSerializable(OpenCVMatrix matrix)
        {
            UIntPtr elementSize = new UIntPtr();
            UIntPtr elementType = new UIntPtr();
            int cols = 0;
            int rows = 0;
            IntPtr dataBuffer = IntPtr.Zero;

            AlgorithmNative.GetMatrixInfo(matrix.NativePtr, ref elementSize, ref elementType, ref cols, ref rows, ref dataBuffer);

            var serializable = new OpenCVMatrixSerializable()
            {
                ElementSize = elementSize.ToUInt64(),
                ElementType = elementType.ToUInt64(),
                Cols = cols,
                Rows = rows
            };

            // The buffer size is element size times columns times rows, so a 3×3 matrix of 8-byte
            // elements needs 72 bytes; the array stays pinned only while the native copy writes
            // into it.
            var data = new byte[(int)serializable.ElementSize * serializable.Cols * serializable.Rows];

            fixed (byte* ptr = data)
            {
                AlgorithmNative.CopyMartixData(matrix.NativePtr, (IntPtr)ptr);
            }

            serializable.Data = data;
            return serializable;
        }

        public unsafe static T FromSerializable<T>(OpenCVMatrixSerializable serializable) where T : OpenCVMatrix
        {
            IntPtr matrixPtr;
            fixed (byte* ptr = serializable.Data)
            {
                // The data array is pinned only while the native side creates the matrix from it.
                matrixPtr = AlgorithmNative.CreateMatrixFromInfo((UIntPtr)serializable.ElementType, serializable.Cols, serializable.Rows, (IntPtr)ptr);
            }

            var targetType = typeof(T);
            // Reflection looks up a constructor of T that takes an IntPtr, as TreeNodeMatrix has,
            // and passes it the new pointer.
            return targetType.Assembly.CreateInstance(targetType.FullName, false, System.Reflection.BindingFlags.Default, null, new object[] { matrixPtr }, null, null) as T;
        }
    }
}
