// Stand-in for HslCommunication: the byte-order transforms that decode and encode PLC values.
// Values of 4 and 8 bytes follow DataFormat; 16-bit values are swapped only by the transforms
// that reverse words.
using System;
using System.Text;
using HslCommunication.BasicFramework;

namespace HslCommunication.Core
{
    /// <summary>Order of the bytes A (highest) to D of a 4-byte value as they stand in the buffer.</summary>
    public enum DataFormat
    {
        ABCD,
        BADC,
        CDAB,
        DCBA,
    }

    public interface IByteTransform
    {
        DataFormat DataFormat { get; set; }
        /// <summary>Strings have the two bytes of every word swapped.</summary>
        bool IsStringReverseByteWord { get; set; }

        bool TransBool(byte[] buffer, int index);
        byte TransByte(byte[] buffer, int index);
        byte[] TransByte(byte[] buffer, int index, int length);
        short TransInt16(byte[] buffer, int index);
        short[] TransInt16(byte[] buffer, int index, int length);
        ushort TransUInt16(byte[] buffer, int index);
        ushort[] TransUInt16(byte[] buffer, int index, int length);
        int TransInt32(byte[] buffer, int index);
        int[] TransInt32(byte[] buffer, int index, int length);
        uint TransUInt32(byte[] buffer, int index);
        uint[] TransUInt32(byte[] buffer, int index, int length);
        long TransInt64(byte[] buffer, int index);
        long[] TransInt64(byte[] buffer, int index, int length);
        ulong TransUInt64(byte[] buffer, int index);
        ulong[] TransUInt64(byte[] buffer, int index, int length);
        float TransSingle(byte[] buffer, int index);
        float[] TransSingle(byte[] buffer, int index, int length);
        double TransDouble(byte[] buffer, int index);
        double[] TransDouble(byte[] buffer, int index, int length);
        string TransString(byte[] buffer, Encoding encoding);
        string TransString(byte[] buffer, int index, int length, Encoding encoding);

        byte[] TransByte(bool value);
        byte[] TransByte(bool[] values);
        byte[] TransByte(byte value);
        byte[] TransByte(short value);
        byte[] TransByte(short[] values);
        byte[] TransByte(ushort value);
        byte[] TransByte(ushort[] values);
        byte[] TransByte(int value);
        byte[] TransByte(int[] values);
        byte[] TransByte(uint value);
        byte[] TransByte(uint[] values);
        byte[] TransByte(long value);
        byte[] TransByte(long[] values);
        byte[] TransByte(ulong value);
        byte[] TransByte(ulong[] values);
        byte[] TransByte(float value);
        byte[] TransByte(float[] values);
        byte[] TransByte(double value);
        byte[] TransByte(double[] values);
        byte[] TransByte(string value, Encoding encoding);
        byte[] TransByte(string value, int length, Encoding encoding);
    }

    /// <summary>
    /// Shared conversion: a value's little-endian bytes are put into buffer order by Order, which
    /// undoes itself, so the same step serves reading and writing.
    /// </summary>
    public abstract class ByteTransformBase : IByteTransform
    {
        protected ByteTransformBase(DataFormat dataFormat)
        {
            DataFormat = dataFormat;
        }

        public DataFormat DataFormat { get; set; }
        public bool IsStringReverseByteWord { get; set; }

        /// <summary>16-bit values stand high byte first.</summary>
        protected abstract bool Reverse16 { get; }

        private byte[] Order(byte[] bytes)
        {
            if (bytes.Length == 2)
            {
                if (Reverse16) Array.Reverse(bytes);
                return bytes;
            }
            if (DataFormat == DataFormat.ABCD || DataFormat == DataFormat.BADC) Array.Reverse(bytes);
            if (DataFormat == DataFormat.BADC || DataFormat == DataFormat.CDAB) SwapWords(bytes);
            return bytes;
        }

        private static void SwapWords(byte[] bytes)
        {
            for (int i = 0; i + 1 < bytes.Length; i += 2)
            {
                byte b = bytes[i];
                bytes[i] = bytes[i + 1];
                bytes[i + 1] = b;
            }
        }

        private T Get<T>(byte[] buffer, int index, int size, Func<byte[], int, T> convert)
        {
            var bytes = new byte[size];
            Array.Copy(buffer, index, bytes, 0, size);
            return convert(Order(bytes), 0);
        }

        private T[] Get<T>(byte[] buffer, int index, int length, int size, Func<byte[], int, T> convert)
        {
            var values = new T[length];
            for (int i = 0; i < length; i++) values[i] = Get(buffer, index + i * size, size, convert);
            return values;
        }

        private byte[] Put<T>(T[] values, int size, Func<T, byte[]> convert)
        {
            var bytes = new byte[values.Length * size];
            for (int i = 0; i < values.Length; i++) Order(convert(values[i])).CopyTo(bytes, i * size);
            return bytes;
        }

        public bool TransBool(byte[] buffer, int index) => HslExtension.GetBoolValue(buffer, index / 8, index % 8);
        public byte TransByte(byte[] buffer, int index) => buffer[index];
        public byte[] TransByte(byte[] buffer, int index, int length)
        {
            var bytes = new byte[length];
            Array.Copy(buffer, index, bytes, 0, length);
            return bytes;
        }
        public short TransInt16(byte[] buffer, int index) => Get(buffer, index, 2, BitConverter.ToInt16);
        public short[] TransInt16(byte[] buffer, int index, int length) => Get(buffer, index, length, 2, BitConverter.ToInt16);
        public ushort TransUInt16(byte[] buffer, int index) => Get(buffer, index, 2, BitConverter.ToUInt16);
        public ushort[] TransUInt16(byte[] buffer, int index, int length) => Get(buffer, index, length, 2, BitConverter.ToUInt16);
        public int TransInt32(byte[] buffer, int index) => Get(buffer, index, 4, BitConverter.ToInt32);
        public int[] TransInt32(byte[] buffer, int index, int length) => Get(buffer, index, length, 4, BitConverter.ToInt32);
        public uint TransUInt32(byte[] buffer, int index) => Get(buffer, index, 4, BitConverter.ToUInt32);
        public uint[] TransUInt32(byte[] buffer, int index, int length) => Get(buffer, index, length, 4, BitConverter.ToUInt32);
        public long TransInt64(byte[] buffer, int index) => Get(buffer, index, 8, BitConverter.ToInt64);
        public long[] TransInt64(byte[] buffer, int index, int length) => Get(buffer, index, length, 8, BitConverter.ToInt64);
        public ulong TransUInt64(byte[] buffer, int index) => Get(buffer, index, 8, BitConverter.ToUInt64);
        public ulong[] TransUInt64(byte[] buffer, int index, int length) => Get(buffer, index, length, 8, BitConverter.ToUInt64);
        public float TransSingle(byte[] buffer, int index) => Get(buffer, index, 4, BitConverter.ToSingle);
        public float[] TransSingle(byte[] buffer, int index, int length) => Get(buffer, index, length, 4, BitConverter.ToSingle);
        public double TransDouble(byte[] buffer, int index) => Get(buffer, index, 8, BitConverter.ToDouble);
        public double[] TransDouble(byte[] buffer, int index, int length) => Get(buffer, index, length, 8, BitConverter.ToDouble);
        public string TransString(byte[] buffer, Encoding encoding) => TransString(buffer, 0, buffer.Length, encoding);
        public string TransString(byte[] buffer, int index, int length, Encoding encoding)
        {
            var bytes = TransByte(buffer, index, length);
            if (IsStringReverseByteWord) SwapWords(bytes);
            return encoding.GetString(bytes);
        }

        public byte[] TransByte(bool value) => new byte[] { (byte)(value ? 1 : 0) };
        public byte[] TransByte(bool[] values) => SoftBasic.BoolArrayToByte(values);
        public byte[] TransByte(byte value) => new byte[] { value };
        public byte[] TransByte(short value) => TransByte(new[] { value });
        public byte[] TransByte(short[] values) => Put(values, 2, BitConverter.GetBytes);
        public byte[] TransByte(ushort value) => TransByte(new[] { value });
        public byte[] TransByte(ushort[] values) => Put(values, 2, BitConverter.GetBytes);
        public byte[] TransByte(int value) => TransByte(new[] { value });
        public byte[] TransByte(int[] values) => Put(values, 4, BitConverter.GetBytes);
        public byte[] TransByte(uint value) => TransByte(new[] { value });
        public byte[] TransByte(uint[] values) => Put(values, 4, BitConverter.GetBytes);
        public byte[] TransByte(long value) => TransByte(new[] { value });
        public byte[] TransByte(long[] values) => Put(values, 8, BitConverter.GetBytes);
        public byte[] TransByte(ulong value) => TransByte(new[] { value });
        public byte[] TransByte(ulong[] values) => Put(values, 8, BitConverter.GetBytes);
        public byte[] TransByte(float value) => TransByte(new[] { value });
        public byte[] TransByte(float[] values) => Put(values, 4, BitConverter.GetBytes);
        public byte[] TransByte(double value) => TransByte(new[] { value });
        public byte[] TransByte(double[] values) => Put(values, 8, BitConverter.GetBytes);

        /// <summary>The encoded text, padded with a zero to whole words when words are swapped.</summary>
        public byte[] TransByte(string value, Encoding encoding)
        {
            var bytes = encoding.GetBytes(value);
            if (!IsStringReverseByteWord) return bytes;
            return TransByte(value, bytes.Length + bytes.Length % 2, encoding);
        }

        /// <summary>The encoded text cut or zero-padded to length bytes.</summary>
        public byte[] TransByte(string value, int length, Encoding encoding)
        {
            var bytes = new byte[length];
            var text = encoding.GetBytes(value);
            Array.Copy(text, bytes, Math.Min(length, text.Length));
            if (IsStringReverseByteWord) SwapWords(bytes);
            return bytes;
        }
    }

    /// <summary>Lowest byte first (DCBA), as the PC holds values.</summary>
    public class RegularByteTransform : ByteTransformBase
    {
        public RegularByteTransform() : base(DataFormat.DCBA) { }
        protected override bool Reverse16 => false;
    }

    /// <summary>Highest byte first (ABCD) for every width.</summary>
    public class ReverseBytesTransform : ByteTransformBase
    {
        public ReverseBytesTransform() : base(DataFormat.ABCD) { }
        protected override bool Reverse16 => true;
    }

    /// <summary>Words high byte first when IsInteger16Reverse; wider values by DataFormat.</summary>
    public class ReverseWordTransform : ByteTransformBase
    {
        public ReverseWordTransform(DataFormat dataFormat) : base(dataFormat) { }
        public bool IsInteger16Reverse { get; set; } = true;
        protected override bool Reverse16 => IsInteger16Reverse;
    }
}
