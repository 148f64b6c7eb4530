/*
 * Static helpers for converting hex text to and from byte arrays and for marshalling structs to
 * and from raw bytes. It also computes a bitwise CRC16 and an XOR checksum, creates directories
 * while reporting failure as false, and splits a sequence into its first item and the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;


namespace DALMELIO.Models.Base
{
    public class UtilityHelper
    {

        /// <summary>
        /// String => ByteArray
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] HexStringToByteArray(string s)
        {
            // Spaces are removed first, so "0A 1B" and "0A1B" both give {0x0A, 0x1B}. An odd
            // length makes the last Substring(i, 2) throw ArgumentOutOfRangeException, and a
            // non-hex pair makes Convert.ToByte throw FormatException.
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
            {
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            }
            return buffer;

        }

        /// <summary>
        /// ByteArray => String
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // Each byte becomes two hex digits followed by a space, and the text is uppercased
                // at the end. {0x0A, 0xFF} gives "0A FF " with a trailing space, which
                // HexStringToByteArray accepts back because it strips spaces.
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            }
            return sb.ToString().ToUpper();

        }

        /// <summary>
        /// Marshals the struct into unmanaged memory of Marshal.SizeOf bytes and copies that into a
        /// new array, so the bytes follow the struct's marshalled layout. The block is freed in
        /// finally even if marshalling throws.
        /// </summary>
        public static byte[] StructToBytes<T>(T structObj) where T : struct
        {
            //get dataset legth
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(structObj);
            //alocate memory space
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                //locked memory
                System.Runtime.InteropServices.Marshal.StructureToPtr(structObj, ptr, false);
                //paste the alocated memory to byte array
                byte[] bytes = new Byte[rawsize];
                System.Runtime.InteropServices.Marshal.Copy(ptr, bytes, 0, rawsize);
                return bytes;
            }
            finally
            {
                //free memory
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            }

        }

        /// <summary>
        /// ByteArray => Struct
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T BytesToStruct<T>(byte[] bytes) where T : struct
        {
            // Reads from the start of the array.
            return BytesToStruct<T>(bytes, 0, 0);
        }

        /// <summary>
        /// index and offset are added together to give the start position; index 4 with offset 2
        /// reads from byte 6.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes, int index, int offset) where T : struct
        {
            // If fewer than SizeOf(T) bytes remain after index + offset, default(T) is returned
            // instead of throwing. For example, an 8-byte struct read from a 10-byte array at
            // position 4 gives default, since only 6 bytes remain. A null array throws at the
            // length check.
            Type type = typeof(T);
            //get struct size
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(type);
            //if the buffer is too small return default struct
            if (rawsize > bytes.Length - index - offset)
                return default(T);
            //allocate memory
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                //locked the unmanaged memory
                if (bytes != null)
                    System.Runtime.InteropServices.Marshal.Copy(bytes, index + offset, ptr, rawsize);
                //memory copy from unmanaged memory to struct
                var temp = (T)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, type);
                //return the refresh struct
                return temp;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            }

        }

        /// <summary>
        /// Create the directory if it does not exist
        /// </summary>
        /// <param name="directoryPath">directory path</param>
        /// <returns></returns>
        public static bool CreateDirectory(string directoryPath)
        {
            try
            {
                // A directory that already exists counts as success. Any exception from the check
                // or the creation is reported as false.
                if (!VPDirectory.Exists(directoryPath))
                {
                    VPDirectory.CreateDirectory(directoryPath);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// CRC16
        /// </summary>
        /// <param name="data">data</param>
        /// <returns></returns>
        public static byte[] CRC16(byte[] data)
        {
            // Null or empty input returns two zero bytes.
            if (data == null || data.Length == 0)
            {
                return new byte[2];
            }

            int length = data.Length;
            // Bitwise long division with polynomial 0x8005 and initial value 0. Each byte is fed
            // in least significant bit first, and the polynomial is XORed in whenever a 1 shifts
            // out of bit 15.
            ushort crc = 0;
            ushort poly = 0x8005;
            int count = 0;
            int index = 0;
            while (length > 0)
            {
                int carryFlag = crc >> 15;
                crc = (ushort)(crc << 1);
                crc = (ushort)(crc | ((data[index] >> count) & 0x01));
                count++;
                if (count > 7)
                {
                    count = 0;
                    index++;
                    length--;
                }
                if (carryFlag > 0)
                {
                    crc = (ushort)(crc ^ poly);
                }
            }

            // Sixteen zero bits are then shifted through to flush the register, as the augmented
            // form of the division requires.
            for (int i = 0; i < 16; i++)
            {
                int carryFlag = crc >> 15;
                crc = (ushort)(crc << 1);
                if (carryFlag > 0)
                {
                    crc = (ushort)(crc ^ poly);
                }
            }

            // Reverses the 16 result bits, so bit 15 of crc becomes bit 0 of newCrc; for example,
            // 0x8000 becomes 0x0001.
            ushort newCrc = 0;
            ushort temp = 0x8000;
            ushort widthBit = 1;
            while (temp != 0)
            {
                if ((temp & crc) > 0)
                {
                    newCrc |= widthBit;
                }
                temp = (ushort)(temp >> 1);
                widthBit = (ushort)(widthBit << 1);
            }
            // BitConverter follows the machine's byte order, so on little-endian platforms the low
            // byte comes first.
            return BitConverter.GetBytes(newCrc);

        }

        /// <summary>
        /// XOR 校验
        /// </summary>
        /// <param name="data">data</param>
        /// <returns></returns>
        public static byte XOR(byte[] data)
        {
            // An empty array gives 0, and {0x01, 0x03} gives 0x02. A null array throws.
            byte res = 0x00;
            for (int i = 0; i < data.Length; i++)
            {
                res ^= data[i];
            }
            return res;
        }

        /// <summary>
        /// Walks the sequence only once, so single-pass enumerables work: the first item is
        /// returned and the rest are copied into a new list. An empty sequence and a single
        /// default(T) item both return default(T) with an empty rest. For the empty case, rest is a
        /// zero-length array that throws NotSupportedException on Add.
        /// </summary>
        public static T GetFirstAndRest<T>(IEnumerable<T> items, out IList<T> rest)
        {
            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    rest = new T[] { };
                    return default(T);
                }
                var first = enumerator.Current;
                rest = new List<T>();
                while (enumerator.MoveNext())
                {
                    rest.Add(enumerator.Current);
                }
                return first;
            }
        }
    }
}
