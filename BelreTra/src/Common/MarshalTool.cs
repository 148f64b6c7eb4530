/*
 * Moves data between managed values and unmanaged memory. The ...ToPtr methods allocate with
 * Marshal.AllocHGlobal and return the pointer, so the caller owns it and must free it with
 * Marshal.FreeHGlobal, as HandEyeCalibProcess does. The PtrTo... methods read count elements,
 * stepping Marshal.SizeOf(T) bytes at a time; the string readers instead read up to a terminator
 * or a given length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace BelreTra.Common
{
    public static class MarshalTool
    {
        /// <summary>
        ///     Intptr 类型转换为 数组 
        /// </summary>
        /// <param name="count">要转换的数组个数</param>
        public static List<T> MarshalPtrToStructArray<T>(IntPtr p, int count)
        {
            // A zero pointer gives null rather than an empty list, so callers must check for null;
            // a count of zero gives an empty list.
            if (p == IntPtr.Zero)
                return null;
            List<T> results = new List<T>();

            for (int i = 0; i < count; p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(T))), i++)
            {
                T _struct = (T)Marshal.PtrToStructure(p, typeof(T));


                // For double and float element types, a NaN read from memory is replaced by zero;
                // other types are added exactly as read.
                if (typeof(T) == typeof(double))
                {
                    double ttt = ((double)Marshal.PtrToStructure(p, typeof(double)));
                    if (double.IsNaN(ttt))
                    { _struct = (T)Convert.ChangeType(0, typeof(T)); }
                }
                if (typeof(T) == typeof(float))
                {
                    float ttt = ((float)Marshal.PtrToStructure(p, typeof(float)));
                    if (float.IsNaN(ttt))
                    {
                        _struct = (T)Convert.ChangeType(0, typeof(T));
                    }
                }
                results.Add(_struct);
            }


            return results;
        }

        /// <summary>
        ///     Intptr 类型转换为 string 类型 有\0
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr)
        {
            int index = 0;

            List<byte> bytes = new List<byte>();
            while (true)
            {
                // Reads until the first zero byte with no upper bound, so the pointer must
                // reference NUL-terminated UTF-8 data; the terminator is not included.
                byte by = Marshal.ReadByte(ptr, index);
                if (by == 0) break;
                bytes.Add(by);
                index++;
            }

            Encoding ed = Encoding.UTF8;
            return (ed.GetString(bytes.ToArray(), 0, bytes.Count()));

        }
        /// <summary>
        /// Collects exactly len bytes regardless of their values, so zero bytes inside the range
        /// are kept in the decoded string.
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr, int len)
        {
            int index = 0;

            List<byte> bytes = new List<byte>();
            while (true)
            {
                byte by = Marshal.ReadByte(ptr, index);
                if (index == len) break;

                bytes.Add(by);
                index++;
            }
            return (Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count()));
        }

        /// <summary>
        ///   Intptr  返回数组
        /// </summary>
        public static T[] MarshalPtrToStructArray1<T>(IntPtr p, int count)
        {
            // Uses the same stepping as MarshalPtrToStructArray, but fills an array and does no
            // NaN replacement.
            if (p == IntPtr.Zero)
                return null;
            T[] result;

            result = new T[count];
            for (int i = 0; i < count; p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(T))), i++)
            {
                T _struct = (T)Marshal.PtrToStructure(p, typeof(T));
                result[i] = _struct;
            }

            return result;
        }
        /// <summary>
        ///Intptr  转 结构体
        /// </summary>
        public static T MarshalPtrToStruct<T>(IntPtr p)
        {
            // A zero pointer yields default(T), which for a struct cannot be told apart from an
            // all-zero value read from memory.
            if (p == IntPtr.Zero)
                return default(T);

            T result;


            result = ((T)Marshal.PtrToStructure(p, typeof(T)));


            return result;
        }

        /// <summary>
        ///  结构体  转 Intptr 
        /// </summary>
        public static IntPtr MarshalStructArrayToPtr<T>(T[] _struct, int count)
        {
            // Element size comes from the first element, so the array must be non-empty and count
            // must not exceed its length. For example, with 8-byte elements and count 4, 32 bytes
            // are allocated and element 3 lands at offset 24.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);
            for (int i = 0; i < count; i++)
            {
                IntPtr structPtr = ptr + (Marshal.SizeOf(_struct[0]) * i);
                Marshal.StructureToPtr(_struct[i], structPtr, false);
            }
            return ptr;
        }

        /// <summary>
        /// The primitive overloads copy in one Marshal.Copy call; like the generic version, they
        /// read element 0 for the size, so an empty array throws.
        /// </summary>
        public static IntPtr MarshalStructArrayToPtr(double[] _struct, int count)
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);
            Marshal.Copy(_struct, 0, ptr, count);
            return ptr;
        }

        public static IntPtr MarshalStructArrayToPtr(int[] _struct, int count)
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);
            Marshal.Copy(_struct, 0, ptr, count);
            return ptr;
        }
        public static IntPtr MarshalStructArrayToPtr(float[] _struct, int count)
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);
            Marshal.Copy(_struct, 0, ptr, count);
            return ptr;
        }
        public static IntPtr MarshalStructArrayToPtr(byte[] _struct, int count)
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);
            Marshal.Copy(_struct, 0, ptr, count);
            return ptr;
        }
        public static IntPtr MarshalStructArrayToPtr(char[] _struct, int count)
        {
            // Sized with sizeof(char), two bytes per element, matching the UTF-16 units
            // Marshal.Copy writes from a char array.
            IntPtr ptr = Marshal.AllocHGlobal(sizeof(char) * count);
            Marshal.Copy(_struct, 0, ptr, count);
            return ptr;
        }

        /// <summary>
        /// 单个结构体  转 Intptr
        /// </summary>
        public static IntPtr MarshalStructureToPtr(object maskRoi)
        {
            // Size comes from the runtime type of the boxed argument, so it must be a struct or
            // formatted class that Marshal.SizeOf accepts.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(maskRoi));
            Marshal.StructureToPtr(maskRoi, ptr, false);
            return ptr;
        }
    }
}
