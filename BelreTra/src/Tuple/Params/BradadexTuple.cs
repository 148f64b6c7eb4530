/*
 * Declares managed tuple holders that pair a dataType code with a list or pointer, plus extension
 * methods that copy a native BradadexTupleInternal into a managed list. Each reader checks that
 * dataType names the array kind it expects and that nData is nonzero; otherwise it returns an
 * empty list rather than null. Numeric arrays are read through the pData.s32 pointer and string
 * arrays through pData.v.
 */
using BelreTra.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Tuple.Params
{
    public class BradadexDoubleTuple  
    {
        public int dataType;
        public List<double> pData;
    }

    public class BradadexFloatTuple
    {
        public int dataType;
        public List<float> pData;
    }

    /// <summary>
    /// Unlike the other holders, this one stores a pointer rather than a list of values.
    /// </summary>
    public class BradadexIntPtrTuple
    {
        public int dataType;
        public IntPtr pData;
    }

    public class BradadexIntTuple
    {
        public int dataType;
        public List<int> pData;
    }

    public static class BradadexTupleExtension
    {
        public static List<int> GetBradadexTupleIntValue(this BradadexTupleInternal bradadexTuple)
        {
            List<int> param = new List<int>();
            if (bradadexTuple.dataType == (int)BradadexDataTuple.BRADADEX_TUPLE_INT_ARR)
            {
                if (bradadexTuple.nData != 0)
                {
                    // ToList copies the values into a new list, so the result no longer depends on
                    // the native buffer.
                    List<int> pValue = MarshalTool.MarshalPtrToStructArray<int>(bradadexTuple.pData.s32, bradadexTuple.nData).ToList();
                    param.AddRange(pValue);
                }
            }
            return param;
        }

        public static List<double> GetBradadexTupleDoubleValue(this BradadexTupleInternal bradadexTuple)
        {
            List<double> param = new List<double>();
            if (bradadexTuple.dataType == (int)BradadexDataTuple.BRADADEX_TUPLE_DOUDLE_ARR)
            {
                if (bradadexTuple.nData != 0)
                {
                    // Doubles are read through the same s32 pointer member as the int case.
                    List<double> pValue = MarshalTool.MarshalPtrToStructArray<double>(bradadexTuple.pData.s32, bradadexTuple.nData).ToList();
                    param.AddRange(pValue);
                }
            }
            return param;
        }

        public static List<float> GetBradadexTupleFloatValue(this BradadexTupleInternal bradadexTuple)
        {
            List<float> param = new List<float>();
            if (bradadexTuple.dataType == (int)BradadexDataTuple.BRADADEX_TUPLE_FLOAT_ARR)
            {
                if (bradadexTuple.nData != 0)
                {
                    List<float> pValue = MarshalTool.MarshalPtrToStructArray<float>(bradadexTuple.pData.s32, bradadexTuple.nData).ToList();
                    param.AddRange(pValue);
                }
            }
            return param;
        }

        public static List<string> GetBradadexTupleStringValue(this BradadexTupleInternal bradadexTuple)
        {
            List<string> param = new List<string>();
            if (bradadexTuple.dataType == (int)BradadexDataTuple.BRADADEX_TUPLE_CONST_STRING_ARR)
            {
                if (bradadexTuple.nData != 0)
                {
                    IntPtr pArray = bradadexTuple.pData.v;
                    for (int i = 0; i < bradadexTuple.nData; i++)
                    {
                        // pData.v points to an array of string pointers, and entry i sits at byte
                        // offset i times IntPtr.Size; in a 64-bit process the third entry is at
                        // offset 16.
                        IntPtr ptrString = Marshal.ReadIntPtr(pArray, i * IntPtr.Size);
                        // A zero entry becomes a null element in the list.
                        string str = Marshal.PtrToStringAnsi(ptrString); //一个字符串
                        param.Add(str);
                    }
                }
            }
            return param;
        }
    }
}
