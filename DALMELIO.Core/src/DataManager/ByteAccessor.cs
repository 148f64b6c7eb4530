/*
 * Gives typed views over unmanaged memory and a few low-level helpers. Six partial accessor
 * classes each hold a raw pointer, cast to one element type, together with an element count, and a
 * DEBUG-only probe reads the last element to check the range. The file also declares the DM
 * exception types and NativeCPU, which wraps Windows performance counters for total CPU, per-core
 * CPU and this process's private working set. ByteHelper reads and sets single bits in bytes and
 * byte arrays. NativeCPU.Init must run before its getters return real readings; until then each
 * getter returns 0.
 */
using System;

using System.Diagnostics;


using System.Runtime.InteropServices;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Core.DataManager

{
    #region class ByteAccessor
    /// <summary>
    /// Byte 数据读取工具类
    /// </summary>
    public partial class ByteAccessor
    {
        /// <summary>
        /// Base address of the viewed bytes, taken from the caller's IntPtr; nothing is allocated
        /// here.
        /// </summary>
        private unsafe byte* _rawAddress;
        /// <summary>
        /// Count in elements, which for bytes is also the byte count.
        /// </summary>
        private long _sizeInType;

        #region .ctor

        /// <summary>
        /// Byte 数据读取工具类
        /// </summary>
        /// <param name="address">Byte数据指针所在的地址</param>
        /// <param name="sizeInType">Byte数据长度</param>
        public unsafe ByteAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (byte*)address.ToPointer();
            _sizeInType = sizeInType;
            // A zero or negative count is refused, because the last valid index, _sizeInType - 1,
            // would then be below zero.
            if (_sizeInType <= 0)
            {
                throw new ArgumentOutOfRangeException("sizeInType", "sizeInType must be greater than 0");
            }
        }
        #endregion

        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            // Calls to this method are compiled away unless DEBUG is defined. Reading element
            // _sizeInType - 1 touches the far end of the range: a count of 100 reads index 99, so
            // a bad tail shows up here rather than at first use.
            try
            {

                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                // The original failure is kept as InnerException, and the message carries the
                // address and the count.
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }
    }
    #endregion

    #region class UnsignedShortAccessor
    /// <summary>
    /// UShort类型的读取工具类
    /// </summary>
    public partial class UShortAccessor
    {
        /// <summary>
        /// A ushort pointer makes pointer arithmetic step 2 bytes per element.
        /// </summary>
        private unsafe ushort* _rawAddress;
        /// <summary>
        /// Count in ushort elements: 10 elements span 20 bytes.
        /// </summary>
        private long _sizeInType;

        #region .ctor

        /// <summary>
        /// short （无符号）类型的读取工具类
        /// </summary>
        /// <param name="address"></param>
        /// <param name="sizeInType"></param>
        public unsafe UShortAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (ushort*)address.ToPointer();
            // The count is stored as given; no positivity check is made here.
            _sizeInType = sizeInType;
        }

        #endregion

        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            try
            {

                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }
    }
    #endregion

    #region class ShortAccessor
    /// <summary>
    /// Short类型的读取工具类
    /// </summary>
    public partial class ShortAccessor
    {
        /// <summary>
        /// A short pointer steps 2 bytes per element, and the values are signed.
        /// </summary>
        private unsafe short* _rawAddress;
        private long _sizeInType;

        #region .ctor
        /// <summary>
        /// /// Short 类型的读取工具类
        /// </summary>
        /// <param name="address">Short数据指针所在的地址</param>
        /// <param name="sizeInType">Short数据的长度</param>
        public unsafe ShortAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (short*)address.ToPointer();
            _sizeInType = sizeInType;
        }
        #endregion

        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            try
            {

                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }
    }
    #endregion

    #region class UnsignedIntAccessor
    /// <summary>
    /// Uint类型的读取工具类
    /// </summary>
    public partial class UIntAccessor
    {
        /// <summary>
        /// A uint pointer steps 4 bytes per element.
        /// </summary>
        private unsafe uint* _rawAddress;
        private long _sizeInType;

        #region .ctor

        /// <summary>
        /// uint （无符号） 类型的读取工具类
        /// </summary>
        /// <param name="address"></param>
        /// <param name="sizeInType"></param>
        public unsafe UIntAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (uint*)address.ToPointer();
            _sizeInType = sizeInType;
        }
        #endregion
        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            try
            {
                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }


    }
    #endregion

    #region class IntAccessor
    /// <summary>
    /// int 类型的读取工具类
    /// </summary>
    public partial class IntAccessor
    {
        /// <summary>
        /// An int pointer steps 4 bytes per element, and the values are signed.
        /// </summary>
        private unsafe int* _rawAddress;
        private long _sizeInType;

        #region .ctor

        /// <summary>
        /// /// Int 类型的读取工具类
        /// </summary>
        /// <param name="address">Int数据指针所在的地址</param>
        /// <param name="sizeInType">Int数据的长度</param>
        public unsafe IntAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (int*)address.ToPointer();
            _sizeInType = sizeInType;
        }

        #endregion

        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            try
            {

                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }
    }
    #endregion

    #region class FloatAccessor
    /// <summary>
    /// float 数据类,float类型 对应C#中的float，对应C++中的tfloat
    /// </summary>
    public partial class FloatAccessor
    {
        /// <summary>
        /// A float pointer steps 4 bytes per element, holding single-precision values.
        /// </summary>
        private unsafe float* _rawAddress;
        private long _sizeInType;

        #region .ctor

        /// <summary>
        /// /// float数据读取工具类
        /// </summary>
        /// <param name="address">float数据指针所在的地址</param>
        /// <param name="sizeInType">数据长度</param>
        public unsafe FloatAccessor(IntPtr address, long sizeInType)
        {
            _rawAddress = (float*)address.ToPointer();
            _sizeInType = sizeInType;
        }

        #endregion

        /// <summary>
        /// 检测有效性
        /// </summary>
        /// <param name="address"></param>
        [Conditional("DEBUG")]
        private void AccessTest(IntPtr address)
        {
            try
            {
                var lastItem = this[_sizeInType - 1];
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(
                    string.Format("The specified address with length({0}:{1}) is invalid.", address, _sizeInType),
                    e);
            }
        }
    }
    #endregion
    #region exception
    /// <summary>
    /// DMMemoryCrashException
    /// </summary>
    public class DMMemoryCrashException : DMException
    {
        /// <summary>
        ///  DMMemoryCrashException
        /// </summary>
        /// <param name="apiError">异常信息</param>
        /// <param name="arguments">不定长度参数</param>
        public DMMemoryCrashException(ApiError apiError, params object[] arguments)
            : base(apiError, arguments)
        {
        }


        /// <summary>
        /// DMMemoryCrashException
        /// </summary>
        /// <param name="message"></param>
        public DMMemoryCrashException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// 自定义异常(通过异常枚举参数)
    /// </summary>
    public class DMException : Exception
    {

        /// <param name="message"></param>
        public DMException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// 自定义异常(通过异常枚举参数)
        /// </summary>
        /// <param name="apiError">异常信息</param>
        /// <param name="arguments">不定长度参数</param>
        public DMException(ApiError apiError, params object[] arguments)
        {
        }
    }

    #endregion
    #region NativeCPU
    /// <summary>
    /// NativeCPU
    /// </summary>
    public static class NativeCPU
    {
        /// <summary>
        /// One counter per logical processor, in processor order. It is null until Init runs, and
        /// it holds fewer than Count entries if creating one of them throws.
        /// </summary>
        private static System.Collections.Generic.List<System.Diagnostics.PerformanceCounter> counters;
        /// <summary>
        /// System-wide CPU counter. It stays null if neither counter category could be opened.
        /// </summary>
        private static System.Diagnostics.PerformanceCounter totalCpu;
        /// <summary>
        /// Private working set of this process, in bytes.
        /// </summary>
        private static System.Diagnostics.PerformanceCounter currentMemory;

        /// <summary>
        /// Whether NativeCPU is inited
        /// </summary>
        public static bool IsInited;

        /// <summary>
        /// Logical processor count from the runtime; it bounds the per-core loop in Init.
        /// </summary>
        public static int Count { get { return Environment.ProcessorCount; } }

        static NativeCPU()
        {
        }

        /// <summary>
        /// Inite
        /// </summary>
        public static void Init()
        {
            // Times the whole call, including the already-initialised case, and writes the elapsed
            // milliseconds to the console at the end.
            var sw = Stopwatch.StartNew();
            // IsInited is set even if every counter failed, so later calls never retry creating
            // them.
            if (!IsInited)
            {
                //Try Windows
                try
                {
                    totalCpu =
                        new System.Diagnostics.PerformanceCounter("Processor Information", "% Processor Utility", "_Total");
                    // The first NextValue of a rate counter returns 0. Calling it here primes the
                    // counter, so the getters' first reading is meaningful.
                    totalCpu.NextValue();
                }
                catch (Exception)
                {
                }
                // Falls back to the older Processor / % Processor Time counter only when the first
                // one could not be created.
                if (totalCpu == null)
                {
                    //In previous platform, query task CPU usage
                    try
                    {
                        totalCpu = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", "_Total");
                        totalCpu.NextValue();
                    }
                    catch (Exception)
                    {
                    }
                }
                    //Windows private memory size
                    try
                    {
                        // The counter instance is named after the current process and reports
                        // private working-set bytes.
                        var process = System.Diagnostics.Process.GetCurrentProcess();
                        currentMemory =
                            new System.Diagnostics.PerformanceCounter("Process", "Working Set - Private",
                                                                      process.ProcessName);
                        currentMemory.NextValue();
                    }
                    catch (Exception)
                    {
                    }

                    //Windows
                    try
                    {
                        counters = new System.Collections.Generic.List<System.Diagnostics.PerformanceCounter>();
                        // Instances are named "0", "1", and so on. An exception ends the loop,
                        // leaving only the counters created before it.
                        for (int i = 0; i < Count; i++)
                        {
                            var ctr = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time",
                                                                                string.Format("{0}", i));
                            ctr.NextValue();
                            counters.Add(ctr);
                        }
                    }
                    catch (Exception)
                    {
                    }

                IsInited = true;
            }
            sw.Stop();
            Console.WriteLine(string.Format("[{0}]({1})-NativeCPU.Init() TimeUsed : ",
                DateTime.Now.ToString("HH:mm:ss,fff"),
                System.Threading.Thread.CurrentThread.ManagedThreadId)
                + sw.ElapsedMilliseconds);
        }


        /// <summary>
        /// On .NET Framework this attribute lets the catch below also receive corrupted-state
        /// exceptions such as access violations.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static double GetCurrentMemoryUsage()
        {
            try
            {
                if (currentMemory != null)
                {
                    // Converts bytes to mebibytes: 52,428,800 / 1024 / 1024 = 50, rounded to two
                    // decimals.
                    return Math.Round((float)(currentMemory.NextValue() / 1024f / 1024f), 2);
                }
            }
            catch (Exception)
            {
                // Any failure reads as 0, as does a missing counter below.
                return 0;
            }
            return 0;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static double GetTotalUsage()
        {
            try
            {
                if (totalCpu != null)
                {
                    // Percentage of total CPU rounded to two decimals: 37.456 becomes 37.46.
                    return Math.Round((float)totalCpu.NextValue(), 2);
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static double GetCpuUsage(int index)
        {
            try
            {
                // If Init has not run, the null list throws here and the catch returns 0. A
                // negative index also throws and returns 0, and an index past the list returns 0.
                if (counters.Count > index && counters[index] != null)
                {
                    var counter = counters[index];
                    if (counter != null)
                    {
                        return Math.Round((float)counter.NextValue(), 2);
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
            return 0;
        }
    }
    #endregion

    /// <summary>
    /// Static Class defined to extend the byte type for bit operation.
    /// </summary>
    public static class ByteHelper
    {
        #region IByteHelper
        /// <summary>
        /// Set value on special byte
        /// </summary>
        /// <param name="byt"></param>
        /// <param name="offset"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte SetBoolOnByteIndex(this byte byt, int offset, bool value)
        {
            // Mask with only the bit at offset set, counting from the least significant bit:
            // offset 3 gives 8.
            byte data = GetDataByBitIndex(offset);

            if (value)
            {
                // OR sets the bit: 0x01 with offset 3 becomes 0x09.
                return (byte)(byt | data);
            }
            else
            {
                // AND with the inverted mask clears the bit: 0x09 with offset 3 becomes 0x01. For
                // an offset outside 0–7 the mask is 0, so both branches return the byte unchanged.
                return (byte)(byt & (~data));
            }
        }

        /// <summary>
        /// Read value from special byte
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static bool BoolOnByteIndex(this byte value, int offset)
        {
            //calculate the index value
            byte block = GetDataByBitIndex(offset);

            // Compares the masked value with the mask: 0x09 gives true at offset 3 and false at
            // offset 1.
            return ((value & block) == block);
        }

        /// <summary>
        /// Retrieve special bool value on a special byte array
        /// </summary>
        /// <param name="bytes">Byte array</param>
        /// <param name="bytIndex">Index of Byte array</param>
        /// <param name="boolIndex">Index of Bool value on a spedial byte </param>
        /// <returns></returns>
        public static bool GetBoolValue(this byte[] bytes, int bytIndex, int boolIndex)
        {
            // bytIndex must lie within the array; otherwise the indexer throws
            // IndexOutOfRangeException.
            byte byt = bytes[bytIndex];
            return byt.BoolOnByteIndex(boolIndex);
        }

        /// <summary>
        /// 通过二进制索引获取二进制的值
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="boolIndex"></param>
        /// <returns></returns>
        public static bool GetBoolByIndex(this byte[] bytes, int boolIndex)
        {
            // Splits a flat bit index into byte and bit: index 13 reads bit 5 (mask 32) of
            // bytes[1].
            return bytes[boolIndex / 8].BoolOnByteIndex(boolIndex % 8);
        }

        /// <summary>
        /// 获取dynamicAnalog数组中每字节所包含的位代表的值 若boolValue[i]=true,则代表dynamicAnalog[i]=true;
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool[] GetBoolValue(this byte[] bytes)
        {
            // Eight results per byte, least significant bit first: {0x05} yields true, false,
            // true, then five false. An empty array yields an empty result.
            bool[] boolValue = new bool[bytes.Length * 8];
            for (int bytIndex = 0; bytIndex < bytes.Length; bytIndex++)
            {
                for (int boolIndex = 0; boolIndex < 8; boolIndex++)
                {
                    boolValue[bytIndex * 8 + boolIndex] = bytes[bytIndex].BoolOnByteIndex(boolIndex);
                }
            }
            return boolValue;
        }
        #endregion

        /// <summary>
        /// Maps bit positions 0–7 to 1 &lt;&lt; offset; any other offset maps to 0.
        /// </summary>
        private static byte GetDataByBitIndex(int offset)
        {
            switch (offset)
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 4;
                case 3:
                    return 8;
                case 4:
                    return 16;
                case 5:
                    return 32;
                case 6:
                    return 64;
                case 7:
                    return 128;
                default:
                    return 0;
            }
        }


    }
}
