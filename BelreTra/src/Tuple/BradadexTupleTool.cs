/*
 * Forwards each tuple operation to the BradadexTupleApi native function of the same name and
 * returns its status. Input tuples arrive by value, and the native call receives a ref to the
 * method's local copy. Output tuples and lengths are ref parameters, so they are written into the
 * caller's own variables. The class keeps no fields, so one instance can serve any number of
 * calls. Only the four GenFromArray methods and bradadexTupleSelectString do managed work beyond
 * the forward: they copy data into unmanaged memory or a fixed buffer and free it once the native
 * call returns.
 */
using BelreTra.Common;
using BelreTra.Tuple.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Tuple
{
    /// <summary>
    /// Thin wrapper over BradadexTupleApi. Every method casts the native int status to ErrorInfoEnum
    /// without checking it, so an output tuple is meaningful only when the returned value indicates
    /// success.
    /// </summary>
    public class BradadexTupleTool
    {
        public ErrorInfoEnum bradadexCreateEmptyTuple(ref BradadexTupleInternal tuple)
        {
            // This is the one method here that produces a tuple from no input tuple; the ref hands
            // over the caller's variable itself.
            return (ErrorInfoEnum)BradadexTupleApi.bradadexCreateEmptyTuple(ref tuple);
        }

        public ErrorInfoEnum bradadexReleaseTuple(BradadexTupleInternal tuple)
        {
            return (ErrorInfoEnum)BradadexTupleApi.bradadexReleaseTuple(ref tuple);
        }

        public ErrorInfoEnum bradadexTupleAbs(BradadexTupleInternal intuple, ref BradadexTupleInternal outtuple)
        {
            // intuple is a local copy, so nothing the native call does to it reaches the caller;
            // only outtuple carries a result back.
            int status = BradadexTupleApi.bradadexTupleAbs(ref intuple, ref outtuple);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleAdd(BradadexTupleInternal tupleSrc1, BradadexTupleInternal tupleSrc2, ref BradadexTupleInternal tupleSum)
        {
            // Sub, Mult, Concat, the element comparisons and the logic methods below have the same
            // shape as this one: two inputs by value and one result through the last ref.
            int status = BradadexTupleApi.bradadexTupleAdd(ref tupleSrc1, ref tupleSrc2, ref tupleSum);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleCos(BradadexTupleInternal tuple, ref BradadexTupleInternal tCos)
        {
            // Deg, Log, Rad, Sin, Sqrt, Double and Float share this one-input, one-output shape.
            int status = BradadexTupleApi.bradadexTupleCos(ref tuple, ref tCos);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleDeg(BradadexTupleInternal tuple, ref BradadexTupleInternal deg)
        {
            int status = BradadexTupleApi.bradadexTupleDeg(ref tuple, ref deg);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleLog(BradadexTupleInternal tuple, ref BradadexTupleInternal tupleLog)
        {
            int status = BradadexTupleApi.bradadexTupleLog(ref tuple, ref tupleLog);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// length and constant go through unchanged; unlike the GenFromArray methods, this wrapper
        /// does not reject a negative length.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenConstF32(int length, float constant, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenConstF32(length, constant, ref tuple);
            return (ErrorInfoEnum)status;
        }
        /// <summary>
        /// Works like the F32 form but takes a double constant and calls the F64 entry point.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenConstF64(int length, double constant, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenConstF64(length, constant, ref tuple);
            return (ErrorInfoEnum)status;
        }
        /// <summary>
        /// An int constant form with the same unchecked length.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenConstS32(int length, int constant, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenConstS32(length, constant, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// start, end and step reach the native side unchanged, and no managed check is made on
        /// their order, sign or zero value.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenSequenceF32(float start, float end, float step, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenSequenceF32(start, end, step, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The double counterpart of the F32 sequence, with the same unchecked arguments.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenSequenceF64(double start, double end, double step, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenSequenceF64(start, end, step, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The int counterpart, forwarding start, end and step as given.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenSequenceS32(int start, int end, int step, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenSequenceS32(start, end, step, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// tupleDst receives the output while tupleSrc goes in as a ref to this method's copy.
        /// </summary>
        public ErrorInfoEnum bradadexTupleSort(BradadexTupleInternal tupleSrc, ref BradadexTupleInternal tupleDst)
        {
            int status = BradadexTupleApi.bradadexTupleSort(ref tupleSrc, ref tupleDst);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Input shape is the same as bradadexTupleSort, but the output goes to tIdx.
        /// </summary>
        public ErrorInfoEnum bradadexTupleSortIndex(BradadexTupleInternal tuple, ref BradadexTupleInternal tIdx)
        {
            int status = BradadexTupleApi.bradadexTupleSortIndex(ref tuple, ref tIdx);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleLength(BradadexTupleInternal tuple, ref int length)
        {
            // The count comes back through the ref int, and the return value carries only the
            // status.
            int status = BradadexTupleApi.bradadexTupleLength(ref tuple, ref length);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Max, Mean, Median, Min and Sum all take one source tuple and write one result tuple
        /// through the ref.
        /// </summary>
        public ErrorInfoEnum bradadexTupleMax(BradadexTupleInternal tupleSrc, ref BradadexTupleInternal maxTuple)
        {
            int status = BradadexTupleApi.bradadexTupleMax(ref tupleSrc, ref maxTuple);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleMean(BradadexTupleInternal tupleSrc, ref BradadexTupleInternal meanTuple)
        {
            int status = BradadexTupleApi.bradadexTupleMean(ref tupleSrc, ref meanTuple);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleMedian(BradadexTupleInternal tuple, ref BradadexTupleInternal tMedian)
        {
            int status = BradadexTupleApi.bradadexTupleMedian(ref tuple, ref tMedian);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleMin(BradadexTupleInternal tupleSrc, ref BradadexTupleInternal minTuple)
        {
            int status = BradadexTupleApi.bradadexTupleMin(ref tupleSrc, ref minTuple);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSum(BradadexTupleInternal tupleSrc, ref BradadexTupleInternal sumTuple)
        {
            int status = BradadexTupleApi.bradadexTupleSum(ref tupleSrc, ref sumTuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The tuple read from fileName lands in the caller's variable through the ref.
        /// </summary>
        public ErrorInfoEnum bradadexReadTuple(string fileName, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexReadTuple(fileName, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The argument order here is tuple then fileName, the reverse of bradadexReadTuple.
        /// </summary>
        public ErrorInfoEnum bradadexWriteTuple(BradadexTupleInternal tuple, string fileName)
        {
            int status = BradadexTupleApi.bradadexWriteTuple(ref tuple, fileName);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleGenFromArrayF32(int length, float[] pData, ref BradadexTupleInternal tuple)
        {
            // A negative length returns before any unmanaged memory is allocated, so there is
            // nothing to free on that path.
            if (length < 0)
                return ErrorInfoEnum.BRADADEX_TUPLE_ERR_LENGTH;
            // MarshalTool.MarshalStructArrayToPtr is called with length, not pData.Length, as the
            // count to marshal.
            IntPtr ptr = MarshalTool.MarshalStructArrayToPtr<float>(pData, length);
            // The native function gets length and a raw pointer instead of the managed array.
            int status = BradadexTupleApi.bradadexTupleGenFromArrayF32(length, ptr, ref tuple);
            // The block is released with Marshal.FreeHGlobal as soon as the call returns, so it
            // lives only for the duration of the native call.
            Marshal.FreeHGlobal(ptr);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleGenFromArrayF64(int length, double[] pData, ref BradadexTupleInternal tuple)
        {
            // The F64 and S32 forms repeat the same check, marshal, call and free steps with
            // double and int elements.
            if (length < 0)
                return ErrorInfoEnum.BRADADEX_TUPLE_ERR_LENGTH;
            IntPtr ptr = MarshalTool.MarshalStructArrayToPtr<double>(pData, length);
            int status = BradadexTupleApi.bradadexTupleGenFromArrayF64(length, ptr, ref tuple);
            Marshal.FreeHGlobal(ptr);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleGenFromArrayS32(int length, int[] pData, ref BradadexTupleInternal tuple)
        {
            if (length < 0)
                return ErrorInfoEnum.BRADADEX_TUPLE_ERR_LENGTH;
            IntPtr ptr = MarshalTool.MarshalStructArrayToPtr<int>(pData, length);
            int status = BradadexTupleApi.bradadexTupleGenFromArrayS32(length, ptr, ref tuple);
            Marshal.FreeHGlobal(ptr);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// idx is itself a tuple, passed by value like the source, and tupleDst receives the
        /// output.
        /// </summary>
        public ErrorInfoEnum bradadexTupleRemove(BradadexTupleInternal tupleSrc, BradadexTupleInternal idx, ref BradadexTupleInternal tupleDst)
        {
            int status = BradadexTupleApi.bradadexTupleRemove(ref tupleSrc, ref idx, ref tupleDst);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Three input tuples (source, idx and replacement) each go as a ref to a local copy.
        /// </summary>
        public ErrorInfoEnum bradadexTupleReplace(BradadexTupleInternal tupleSrc, BradadexTupleInternal idx, BradadexTupleInternal tupleReplace, ref BradadexTupleInternal tupleDst)
        {
            int status = BradadexTupleApi.bradadexTupleReplace(ref tupleSrc, ref idx, ref tupleReplace, ref tupleDst);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// toFind is passed as a whole tuple, not as a single element.
        /// </summary>
        public ErrorInfoEnum bradadexTupleFind(BradadexTupleInternal tuple, BradadexTupleInternal toFind, ref BradadexTupleInternal idx)
        {
            int status = BradadexTupleApi.bradadexTupleFind(ref tuple, ref toFind, ref idx);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Select and SelectMask take their selector as a tuple, while SelectRange and SelectRank
        /// below take plain ints.
        /// </summary>
        public ErrorInfoEnum bradadexTupleSelect(BradadexTupleInternal tupleSrc, BradadexTupleInternal idx, ref BradadexTupleInternal tupleDst)
        {
            int status = BradadexTupleApi.bradadexTupleSelect(ref tupleSrc, ref idx, ref tupleDst);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSelectMask(BradadexTupleInternal tupleSrc, BradadexTupleInternal mask, ref BradadexTupleInternal tupleDst)
        {
            int status = BradadexTupleApi.bradadexTupleSelectMask(ref tupleSrc, ref mask, ref tupleDst);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// leftIdx and rightIdx go straight to the native call, with no bounds or order check on
        /// the managed side.
        /// </summary>
        public ErrorInfoEnum bradadexTupleSelectRange(BradadexTupleInternal tuple, int leftIdx, int rightIdx, ref BradadexTupleInternal tSelected)
        {
            int status = BradadexTupleApi.bradadexTupleSelectRange(ref tuple, leftIdx, rightIdx, ref tSelected);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// idx is a plain int here and is forwarded unchanged.
        /// </summary>
        public ErrorInfoEnum bradadexTupleSelectRank(BradadexTupleInternal tuple, int idx, ref BradadexTupleInternal tSelected)
        {
            int status = BradadexTupleApi.bradadexTupleSelectRank(ref tuple, idx, ref tSelected);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleMult(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleMult)
        {
            int status = BradadexTupleApi.bradadexTupleMult(ref tuple1, ref tuple2, ref tupleMult);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleRad(BradadexTupleInternal tuple, ref BradadexTupleInternal rad)
        {
            int status = BradadexTupleApi.bradadexTupleRad(ref tuple, ref rad);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSin(BradadexTupleInternal tuple, ref BradadexTupleInternal tSin)
        {
            int status = BradadexTupleApi.bradadexTupleSin(ref tuple, ref tSin);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSqrt(BradadexTupleInternal tuple, ref BradadexTupleInternal sqrt)
        {
            int status = BradadexTupleApi.bradadexTupleSqrt(ref tuple, ref sqrt);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSub(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleSub)
        {
            int status = BradadexTupleApi.bradadexTupleSub(ref tuple1, ref tuple2, ref tupleSub);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The four element comparisons differ only in the native entry point they call and in the
        /// name of the output.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGreaterElem(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal greater)
        {
            int status = BradadexTupleApi.bradadexTupleGreaterElem(ref tuple1, ref tuple2, ref greater);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleGreaterEqualElem(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal greaterEq)
        {
            int status = BradadexTupleApi.bradadexTupleGreaterEqualElem(ref tuple1, ref tuple2, ref greaterEq);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleLessElem(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal less)
        {
            int status = BradadexTupleApi.bradadexTupleLessElem(ref tuple1, ref tuple2, ref less);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleLessEqualElem(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal lessEq)
        {
            int status = BradadexTupleApi.bradadexTupleLessEqualElem(ref tuple1, ref tuple2, ref lessEq);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The input tuple's element kind is not checked here, and the output goes to tDouble.
        /// </summary>
        public ErrorInfoEnum bradadexTupleDouble(BradadexTupleInternal tuple, ref BradadexTupleInternal tDouble)
        {
            int status = BradadexTupleApi.bradadexTupleDouble(ref tuple, ref tDouble);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Has the same form as bradadexTupleDouble but calls the Float entry point.
        /// </summary>
        public ErrorInfoEnum bradadexTupleFloat(BradadexTupleInternal tuple, ref BradadexTupleInternal tFloat)
        {
            int status = BradadexTupleApi.bradadexTupleFloat(ref tuple, ref tFloat);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// format is forwarded as a managed string, and this wrapper does not interpret it.
        /// </summary>
        public ErrorInfoEnum bradadexTupleString(BradadexTupleInternal tuple, string format, ref BradadexTupleInternal tString)
        {
            int status = BradadexTupleApi.bradadexTupleString(ref tuple, format, ref tString);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// The two inputs keep their order in the native call, and the output lands in concat.
        /// </summary>
        public ErrorInfoEnum bradadexTupleConcat(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal concat)
        {
            int status = BradadexTupleApi.bradadexTupleConcat(ref tuple1, ref tuple2, ref concat);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// As with the numeric GenConst methods, length is not checked before the call.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenConstString(int length, string constant, ref BradadexTupleInternal tuple)
        {
            int status = BradadexTupleApi.bradadexTupleGenConstString(length, constant, ref tuple);
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// Each string is copied to unmanaged memory, and ptr[0] is passed by ref, so the native
        /// side receives the address of the pointer array's first element.
        /// </summary>
        public ErrorInfoEnum bradadexTupleGenFromArrayString(int length, string[] pstr, ref BradadexTupleInternal tuple)
        {
            // The length test runs before any allocation, so a negative value leaves nothing to
            // free.
            if (length < 0)
                return ErrorInfoEnum.BRADADEX_TUPLE_ERR_LENGTH;
            // The array holds one unmanaged address per string, and its size comes from length,
            // not from pstr.Length.
            IntPtr[] ptr = new IntPtr[length];
            for (int i = 0; i < length; i++)
            {
                // StringToHGlobalAnsi makes a null-terminated ANSI copy of the string in unmanaged
                // memory.
                IntPtr strPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(pstr[i]);
                ptr[i] = strPtr;
            }
            // With length 0, ptr[0] throws IndexOutOfRangeException, so an empty string tuple
            // cannot be built here. The unmanaged strings from StringToHGlobalAnsi are freed
            // after the call.
            int status = BradadexTupleApi.bradadexTupleGenFromArrayString(length, ref ptr[0], ref tuple);
            // The loop runs over the same length as the allocation loop, so every copied string is
            // freed whatever the status.
            for (int i = 0; i < length; i++)
            {
                Marshal.FreeHGlobal(ptr[i]);
            }
            return (ErrorInfoEnum)status;
        }

        /// <summary>
        /// And, Or and Xor take two tuples and Not takes one, and each writes its result through
        /// the last ref argument.
        /// </summary>
        public ErrorInfoEnum bradadexTupleAnd(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal tupleAnd)
        {
            int status = BradadexTupleApi.bradadexTupleAnd(ref tuple1, ref tuple2, ref tupleAnd);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleNot(BradadexTupleInternal tuple, ref BradadexTupleInternal tNot)
        {
            int status = BradadexTupleApi.bradadexTupleNot(ref tuple, ref tNot);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleOr(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal tOr)
        {
            int status = BradadexTupleApi.bradadexTupleOr(ref tuple1, ref tuple2, ref tOr);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleXor(BradadexTupleInternal tuple1, BradadexTupleInternal tuple2, ref BradadexTupleInternal tXor)
        {
            int status = BradadexTupleApi.bradadexTupleXor(ref tuple1, ref tuple2, ref tXor);
            return (ErrorInfoEnum)status;
        }

        public ErrorInfoEnum bradadexTupleSelectString(BradadexTupleInternal tuple, int idx, ref string str)
        {
            // The output text goes into a fixed 2048-byte unmanaged buffer, and the native
            // function receives only its address, not its size.
            IntPtr ptr = Marshal.AllocHGlobal(2048);
            int status = BradadexTupleApi.bradadexTupleSelectString(ref tuple, idx, ptr);
            // str is assigned only on status 0, so any other status leaves the caller's variable
            // with its prior value.
            if (status == 0)
            {
                // MarshalTool.PtrToStringUtf8 reads the text from the buffer into a managed
                // string.
                str = MarshalTool.PtrToStringUtf8(ptr);
            }
            // The buffer is freed on every path, after any string has been read out of it.
            Marshal.FreeHGlobal(ptr);
            return (ErrorInfoEnum)status;
        }
    }
}
