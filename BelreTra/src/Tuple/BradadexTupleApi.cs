using System;
using System.Runtime.InteropServices;
using BelreTra.Tuple.Params;

namespace BelreTra.Tuple
{
    internal class BradadexTupleApi
    {
        /// <summary>
        /// Shared by every DllImport in this class and kept const because attribute arguments must
        /// be compile-time constants, so renaming it retargets all imports at once. No extension is
        /// given, so on Windows the runtime appends .dll and searches the usual loader paths,
        /// starting with the application directory. If the file cannot be found, each method throws
        /// DllNotFoundException on its first call rather than when the class loads. If the library
        /// loads but a name is missing, that call throws EntryPointNotFoundException. The native
        /// binary must match the process bitness, otherwise loading fails with
        /// BadImageFormatException.
        /// </summary>
        private const string dllName = "MvsFilters64";

        /// <summary>
        /// Create an empty tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexCreateEmptyTuple(ref BradadexTupleInternal tuple);

        /// <summary>
        /// Release a tuple and free memory
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexReleaseTuple(ref BradadexTupleInternal tuple);

        /// <summary>
        /// Compute the absolute value of a [d]decimal tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleAbs(ref BradadexTupleInternal intuple, ref BradadexTupleInternal outtuple);

        /// <summary>
        /// Add element-by-element a [d]decimal tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleAdd(ref BradadexTupleInternal tupleSrc1, ref BradadexTupleInternal tupleSrc2, ref BradadexTupleInternal tupleSum);


        /// <summary>
        /// Compute the cosine of a tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleCos(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tCos);

        /// <summary>
        /// Compute the degree equivalent of [d]decimal tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleDeg(ref BradadexTupleInternal tuple, ref BradadexTupleInternal deg);

        /// <summary>
        /// Compute the logarithm of a [d]decimal tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleLog(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tupleLog);

        /// <summary>
        /// Generate a decimal tuple with a constant value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenConstF32(int length, float constant, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a double tuple with a constant value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenConstF64(int length, double constant, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a signed integer tuple with a constant value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenConstS32(int length, int constant, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a [d]decimal tuple with an increasing value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenSequenceF32(float start, float end, float step, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a double tuple with an increasing value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName)]
        public static extern int bradadexTupleGenSequenceF64(double start, double end, double step, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate an signed integer tuple with an increasing value
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenSequenceS32(int start, int end, int step, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Sorting a tuple element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSort(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal tupleDst);

        /// <summary>
        /// Sorting the index of the tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSortIndex(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tIdx);

        /// <summary>
        /// Return the tuple length
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleLength(ref BradadexTupleInternal tuple, ref int length);

        /// <summary>
        /// Return a tuple with the max value
        /// </summary>
        /// <param name="tupleSrc">Input tuple</param>
        /// <param name="maxTuple">Output tuple</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleMax(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal maxTuple);

        /// <summary>
        /// Return a tuple with the mean value
        /// </summary>
        /// <param name="tupleSrc">Input tuple</param>
        /// <param name="meanTuple">Output tuple</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
           CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleMean(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal meanTuple);

        /// <summary>
        /// Extract the middle value of a [d]decimal tuple
        /// </summary>
        /// <param name="tuple">Input tuple</param>
        /// <param name="tMedian">Output tuple</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleMedian(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tMedian);

        /// <summary>
        /// Return a tuple with the min value
        /// </summary>
        /// <param name="tupleSrc">Input tuple</param>
        /// <param name="minTuple">Output tuple</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleMin(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal minTuple);


        /// <summary>
        /// Return a tuple with the sum value
        /// </summary>
        /// <param name="tupleSrc">Input tuple</param>
        /// <param name="sumTuple">Output tuple</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSum(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal sumTuple);

        /// <summary>
        /// Read a tuple from a file
        /// </summary>
        /// <param name="fileName">The File path</param>
        /// <param name="tuple">The BradadexTuple to read</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexReadTuple(string fileName, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Save a tuple into a file
        /// </summary>
        /// <param name="tuple">The tuple to write</param>
        /// <param name="fileName">The file path</param>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexWriteTuple(ref BradadexTupleInternal tuple, string fileName);

        /// <summary>
        /// Generate a [d]Decimal tuple from an array of [d]Decimal
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenFromArrayF32(int length, IntPtr pData, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a [d]Double tuple from an array of [d]Double
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenFromArrayF64(int length, IntPtr pData, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Generate a Signed Integer tuple from an array of Signed Integer
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenFromArrayS32(int length, IntPtr pData, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Remove an element from an idx tuple that will always be a signed integer tuple and output to a [d]decimal tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleRemove(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal idx, ref BradadexTupleInternal tupleDst);

        /// <summary>
        /// Replace element at the index given 
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleReplace(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal idx, ref BradadexTupleInternal tupleReplace, ref BradadexTupleInternal tupleDst);

        /// <summary>
        /// Find a tuple into a Tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleFind(ref BradadexTupleInternal tuple, ref BradadexTupleInternal toFind, ref BradadexTupleInternal idx);

        /// <summary>
        /// Select an element by index extraction
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSelect(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal idx, ref BradadexTupleInternal tupleDst);

        /// <summary>
        /// Select a tuple by applying a mask
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSelectMask(ref BradadexTupleInternal tupleSrc, ref BradadexTupleInternal mask, ref BradadexTupleInternal tupleDst);

        /// <summary>
        /// Select a range on the tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSelectRange(ref BradadexTupleInternal tuple, int leftIdx, int rightIdx, ref BradadexTupleInternal tSelected);

        /// <summary>
        /// Select the element of the given rank in the tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSelectRank(ref BradadexTupleInternal tuple, int idx, ref BradadexTupleInternal tSelected);

        /// <summary>
        /// Multiply element-by-element to tuple
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleMult(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleMult);

        /// <summary>
        /// Compute the radian equivalent of [d]decimal tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleRad(ref BradadexTupleInternal tuple, ref BradadexTupleInternal rad);

        /// <summary>
        /// Compute the sine of a tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSin(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tSin);

        /// <summary>
        /// Compute the square root of a [d]decimal tuple, element by element
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSqrt(ref BradadexTupleInternal tuple, ref BradadexTupleInternal sqrt);

        /// <summary>
        /// Subtract element by element two tuples
        /// </summary>
        /// <returns>Error code or 0 on success</returns>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSub(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleSub);

        /// <summary>
        /// Check the greater value elements in two tuples
        /// </summary>
        /// <param name="tuple1">the first tuple</param>
        /// <param name="tuple2">the second tuple</param>
        /// <param name="greater">two binary tuple which indicate if the element 1 is greater or not</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGreaterElem(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal greater);

        /// <summary>
        /// Check the elements greater or equals in two tuples
        /// </summary>
        /// <param name="tuple1">The first tuple</param>
        /// <param name="tuple2">The second tuple</param>
        /// <param name="greaterEq">Two tuple binary which indicates if element 1 greater or equal to element 2</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGreaterEqualElem(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal greaterEq);

        /// <summary>
        /// Check the elements less in two tuples
        /// </summary>
        /// <param name="tuple1">The first tuple</param>
        /// <param name="tuple2">The second tuple</param>
        /// <param name="less">two tuple binary which indicates if the element 1 is less than element 2</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleLessElem(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal less);

        /// <summary>
        /// Check the elements less or equals in two tuples
        /// </summary>
        /// <param name="tuple1">The first tuple</param>
        /// <param name="tuple2">The second tuple</param>
        /// <param name="lessEq">Two tuple binary which indicates if element 1 less or eual than element 2</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleLessEqualElem(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal lessEq);

        /// <summary>
        /// Convert a tuple into double
        /// </summary>
        /// <param name="tuple">The tuple to convert</param>
        /// <param name="tDouble">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleDouble(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tDouble);

        /// <summary>
        /// Convert a tuple into float
        /// </summary>
        /// <param name="tuple">The tuple to convert</param>
        /// <param name="tFloat">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleFloat(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tFloat);

        /// <summary>
        /// Convert a tuple into string
        /// </summary>
        /// <param name="tuple">The tuple to convert</param>
        /// <param name="format">The data format</param>
        /// <param name="tString">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleString(ref BradadexTupleInternal tuple, string format, ref BradadexTupleInternal tString);

        /// <summary>
        /// Concatenate two tuples
        /// </summary>
        /// <param name="tuple1">The first tuple</param>
        /// <param name="tuple2">The second tuple</param>
        /// <param name="concat">The tuple with both of the tuple link together</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleConcat(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal concat);

        /// <summary>
        /// Create a tuple with a constant value
        /// </summary>
        /// <param name="length">The length of the tuple</param>
        /// <param name="constant">the constant value</param>
        /// <param name="tuple">the tuple to create</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenConstString(int length, string constant, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Using for get an array of 8-bit string to tuple
        /// </summary>
        /// <param name="length">Length of the array</param>
        /// <param name="pStr">The char* array</param>
        /// <param name="tuple">Tuple resultat</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleGenFromArrayString(int length, ref IntPtr pStr, ref BradadexTupleInternal tuple);

        /// <summary>
        /// Apply logical And between two tuple binary
        /// </summary>
        /// <param name="tuple1">The first tuple binary</param>
        /// <param name="tuple2">The second tuple binary</param>
        /// <param name="tupleAnd">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleAnd(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleAnd);

        /// <summary>
        /// Apply logical Not to a tuple binary
        /// </summary>
        /// <param name="tuple">The tuple to apply</param>
        /// <param name="tNot">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleNot(ref BradadexTupleInternal tuple, ref BradadexTupleInternal tNot);

        /// <summary>
        /// Apply logical Or between two tuple binary
        /// </summary>
        /// <param name="tuple1">The first tuple to operate Or</param>
        /// <param name="tuple2">The second tuple to operate Or</param>
        /// <param name="tOr">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleOr(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal tOr);

        /// <summary>
        /// Apply logical Xor between two tuple binary
        /// </summary>
        /// <param name="tuple1">The first tuple to apply the logical Xor</param>
        /// <param name="tuple2">The second tuple to apply the logical Xor</param>
        /// <param name="tXor">The resulting tuple</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleXor(ref BradadexTupleInternal tuple1, ref BradadexTupleInternal tuple2, ref BradadexTupleInternal tXor);

        /// <summary>
        /// Select string with a BradadexTuple
        /// </summary>
        /// <param name="tuple">The BradadexTuple to select</param>
        /// <param name="idx">The index to select</param>
        /// <param name="str">The resulting string</param>
        [DllImport(dllName,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int bradadexTupleSelectString(ref BradadexTupleInternal tuple, int idx, IntPtr str);
    }
}
