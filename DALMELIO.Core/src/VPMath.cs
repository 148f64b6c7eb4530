/*
 * Min and Max overloads for the built-in numeric types, plus FindMinAndMax extension methods over
 * int and ushort arrays. The integer and decimal overloads delegate directly to System.Math. The
 * Double and Single overloads avoid an infinite operand in the direction being sought: Max ignores
 * positive infinity and Min ignores negative infinity unless both operands are that infinity. The
 * DebugInconsist flags can make those infinity cases log a short stack trace built by DumpStack.
 * The FindMinAndMax methods scan the array once and return a bool that tells whether any element
 * qualified.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime;
using System.Text;

namespace DALMELIO.Core
{
    public static class VPMath
    {
        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Byte Max(Byte val1, Byte val2)
        {
            // Math.Max has a Byte overload, so the result stays a byte with no widening; Max(200,
            // 7) is 200.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Decimal Max(Decimal val1, Decimal val2)
        {
            // Decimal comparison is exact, so values that differ only beyond double precision are
            // still ordered correctly.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     打印堆栈信息
        /// </summary>
        /// <param name="st">堆栈信息</param>
        /// <param name="maxFrames">打印最大堆栈帧的数量</param>
        /// <returns>堆栈信息</returns>
        private static String DumpStack(StackTrace st, int maxFrames)
        {
            StringBuilder dump = new StringBuilder();

            // Splits the rendered trace on CRLF into one line per frame and keeps at most
            // maxFrames of them, bounded by FrameCount; the Min and Max overloads ask for 4.
            string[] stackTraceLines = st.ToString().Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < Math.Min(maxFrames, st.FrameCount); i++)
            {
                dump.AppendLine(stackTraceLines[i]);
            }
            return dump.ToString();
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Double Max(Double val1, Double val2)
        {
            // Positive infinity is dropped in favour of the other operand: Max(3.0, +∞) returns
            // 3.0, Max(+∞, -2.0) returns -2.0, and only Max(+∞, +∞) returns +∞. Negative infinity
            // gets no special handling here.
            if (Double.IsPositiveInfinity(val1) || Double.IsPositiveInfinity(val2))
            {
                if (DebugInconsistMax)
                {
                    // Skipping one frame starts the trace at the caller of Max, and true includes
                    // file and line information when it is available.
                    var st = new StackTrace(1, true);

                    Logger.WriteLineError("VMath.Max({0},{1}) is inconsist. stack:\r\b{2}", val1, val2, DumpStack(st, 4));
                }

                if (!Double.IsPositiveInfinity(val1))
                {
                    return val1;
                }

                return val2;
            }

            // Finite operands and negative infinity follow Math.Max, which returns NaN when either
            // operand is NaN.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Single Max(Single val1, Single val2)
        {
            // Same rule as the Double overload: Max(1.5f, +∞) is 1.5f, and only two positive
            // infinities give +∞.
            if (Single.IsPositiveInfinity(val1) || Single.IsPositiveInfinity(val2))
            {
                if (DebugInconsistMax)
                {
                    var st = new StackTrace(1, true);

                    Logger.WriteLineError("VMath.Max({0},{1}) is inconsist. stack:\r\b{2}", val1, val2, DumpStack(st, 4));
                }

                if (!Single.IsPositiveInfinity(val1)) return val1;
                return val2;
            }

            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int32 Max(Int32 val1, Int32 val2)
        {
            // Integers have no special values, so this is a plain delegation; Max(-5, 3) is 3.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int64 Max(Int64 val1, Int64 val2)
        {
            // The comparison is done in 64 bits, so values outside the Int32 range keep their
            // order.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static SByte Max(SByte val1, SByte val2)
        {
            // The signed byte range is -128 to 127; Max(-128, -1) is -1.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int16 Max(Int16 val1, Int16 val2)
        {
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt32 Max(UInt32 val1, UInt32 val2)
        {
            // Unsigned comparison: Max(0u, UInt32.MaxValue) is UInt32.MaxValue, which is never
            // read as -1.
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt64 Max(UInt64 val1, UInt64 val2)
        {
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the maximum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt16 Max(UInt16 val1, UInt16 val2)
        {
            return Math.Max(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Byte Min(Byte val1, Byte val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Decimal Min(Decimal val1, Decimal val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Double Min(Double val1, Double val2)
        {
            // Mirror of Max: negative infinity is dropped in favour of the other operand, so
            // Min(-∞, 4.0) returns 4.0 and only Min(-∞, -∞) returns -∞; positive infinity is left
            // to Math.Min.
            if (Double.IsNegativeInfinity(val1) || Double.IsNegativeInfinity(val2))
            {
                if (DebugInconsistMin)
                {
                    var st = new StackTrace(1, true);

                    Logger.WriteLineError("VMath.Min({0},{1}) is inconsist. stack:\r\b{2}", val1, val2, DumpStack(st, 4));
                }

                if (!Double.IsNegativeInfinity(val1)) return val1;
                return val2;
            }

            // NaN in either operand makes Math.Min return NaN.
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Single Min(Single val1, Single val2)
        {
            // Same rule as the Double overload: Min(-∞, 0.5f) is 0.5f.
            if (Single.IsNegativeInfinity(val1) || Single.IsNegativeInfinity(val2))
            {
                if (DebugInconsistMin)
                {
                    var st = new StackTrace(1, true);
                    Logger.WriteLineError("VMath.Min({0},{1}) is inconsist. stack:\r\b{2}", val1, val2, DumpStack(st, 4));

                }

                if (!Single.IsNegativeInfinity(val1)) return val1;
                return val2;
            }

            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int32 Min(Int32 val1, Int32 val2)
        {
            // Plain delegation; Min(-5, 3) is -5.
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int64 Min(Int64 val1, Int64 val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static SByte Min(SByte val1, SByte val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Int16 Min(Int16 val1, Int16 val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt32 Min(UInt32 val1, UInt32 val2)
        {
            // Unsigned comparison: Min(UInt32.MaxValue, 1u) is 1.
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt64 Min(UInt64 val1, UInt64 val2)
        {
            return Math.Min(val1, val2);
        }

        /// <summary>
        ///     Calculate the minimum of val1 and val2.
        /// </summary>
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static UInt16 Min(UInt16 val1, UInt16 val2)
        {
            return Math.Min(val1, val2);
        }

        #region inner func.

        /// <summary>
        /// 求数组序列中的最大最小值
        /// </summary>
        /// <param name="data">需要求最大最小值的数组</param>
        /// <param name="min">求出的序列中最小值</param>
        /// <param name="max">求出的序列中最大值</param>
        public static bool FindMinAndMax(this int[] data, out int min, out int max)
        {
            // These sentinels stay in place when nothing qualifies: on an empty array the method
            // returns false with min = Int32.MaxValue and max = Int32.MinValue, so callers must
            // check the result before using them.
            min = Int32.MaxValue;
            max = Int32.MinValue;
            bool isSuccess = false;
            foreach (var v in data)
            {
                // The first element seeds both bounds, so a one-element array gives min == max.
                // Example: [4, -2, 9] gives min -2, max 9 and true.
                if (isSuccess)
                {
                    if (v > max) max = v;
                    if (v < min) min = v;
                }
                else
                {
                    min = v;
                    max = v;
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        public static bool FindMinAndMax(this int[] data, out int min, out int max, Func<int, bool> match)
        {
            // A null predicate is replaced by one that accepts every value, so this overload then
            // behaves like the unfiltered one.
            if (match == null) match = _ => true;
            min = Int32.MaxValue;
            max = Int32.MinValue;
            bool isSuccess = false;
            foreach (var v in data)
            {
                // Rejected values are skipped and never seed the bounds; the result is false if
                // the predicate accepts nothing.
                if (match(v))
                {
                    if (isSuccess)
                    {
                        if (v > max) max = v;
                        if (v < min) min = v;
                    }
                    else
                    {
                        min = v;
                        max = v;
                        isSuccess = true;
                    }
                }
            }

            return isSuccess;
        }

        public static bool FindMinAndMax(this int[] data, int limitMin, int limitMax, out int min, out int max)
        {
            min = Int32.MaxValue;
            max = Int32.MinValue;
            bool isSuccess = false;
            foreach (var v in data)
            {
                // Both limits are inclusive. Example: limits 0..5 over [7, 3, -1, 5] accept 3 and
                // 5, giving min 3 and max 5; if limitMin exceeds limitMax, nothing qualifies and
                // false is returned.
                if (v >= limitMin && v <= limitMax)
                {
                    if (isSuccess)
                    {
                        if (v > max) max = v;
                        if (v < min) min = v;
                    }
                    else
                    {
                        min = v;
                        max = v;
                        isSuccess = true;
                    }
                }
            }

            return isSuccess;
        }

        public static bool FindMinAndMax(this ushort[] data, ushort limitMin, ushort limitMax, out ushort min, out ushort max)
        {
            // The unsigned sentinels 65535 and 0 are left in place when no element lies within the
            // inclusive limits.
            min = UInt16.MaxValue;
            max = UInt16.MinValue;
            bool isSuccess = false;
            foreach (var v in data)
            {
                if (v >= limitMin && v <= limitMax)
                {
                    if (isSuccess)
                    {
                        if (v > max) max = v;
                        if (v < min) min = v;
                    }
                    else
                    {
                        min = v;
                        max = v;
                        isSuccess = true;
                    }
                }
            }

            return isSuccess;
        }

        #endregion

        // Whether to log the stack when infinite min/max cases are met
        // It is not a constant, becuse the compiler will remove the if clause as unreachable
        private static readonly bool DebugInconsistMin = false;
        /// <summary>
        /// While both flags are false, the infinity branches of the Double and Single overloads
        /// skip StackTrace creation and logging and only apply the return rule.
        /// </summary>
        private static readonly bool DebugInconsistMax = false;
    }
}
