/*
 * Implements IPlcStructDataResolver over an HslCommunication IByteTransform. Two paths are handled
 * here when the transform swaps bytes within 16-bit words, meaning a ReverseBytesTransform or a
 * ReverseWordTransform with IsInteger16Reverse. Single-bit reads swap the two bytes of the word
 * holding the bit before testing it, and packing exactly 16 bools swaps the two packed bytes. The
 * bool-array read goes through the single-bit read, and every other call is forwarded unchanged to
 * the transform.
 */
using System.Text;
using HslCommunication;
using HslCommunication.BasicFramework;
using HslCommunication.Core;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Hsl
{
    /// <summary>
    /// Hsl结构数据解析
    /// </summary>
    internal class HslStructDataResolver : IPlcStructDataResolver
    {
        /// <summary>
        /// Fixed at construction, this transform decides the byte order of every call and is never
        /// replaced.
        /// </summary>
        private readonly IByteTransform _byteTransform;

        public HslStructDataResolver(IByteTransform byteTransform)
        {
            this._byteTransform = byteTransform;
        }

        public bool TransBool(byte[] buffer, int index)
        {
            // The same condition appears in TransByte(bool[]); other transforms decode bits with
            // their own TransBool.
            if (this._byteTransform is ReverseBytesTransform || (this._byteTransform is ReverseWordTransform reverseWordTransform && reverseWordTransform.IsInteger16Reverse))
            {
                // index is a bit offset into buffer. For example, index 19 gives byte 2 and bit 3.
                int nIndex = index / 8;
                int nBitIndex = index % 8;
                byte[] arr = new byte[2];
                // An even byte pairs with the next byte and an odd byte with the previous one. arr
                // holds the word in swapped order, so byte 2 gives {buffer[3], buffer[2]}. The
                // buffer must contain both bytes of the word, or indexing throws
                // IndexOutOfRangeException.
                if ((nIndex % 2) == 0)
                {
                    arr[0] = buffer[nIndex + 1];
                    arr[1] = buffer[nIndex];
                }
                else
                {
                    arr[0] = buffer[nIndex];
                    arr[1] = buffer[nIndex - 1];
                }
                // Byte position nIndex % 2 and bit nBitIndex select the bit inside the swapped
                // pair; for index 19 that is position 0 and bit 3.
                return HslExtension.GetBoolValue(arr, nIndex % 2, nBitIndex);
            }
            else
            {
                return this._byteTransform.TransBool(buffer, index);
            }
        }

        public bool[] TransBool(byte[] buffer, int index, int length)
        {
            // Reads length consecutive bits starting at bit index; a length of 0 returns an empty
            // array.
            bool[] array = new bool[length];
            for (int i = 0; i < length; ++i)
            {
                // 调用单个 bool 解析，内部已含逆位处理
                array[i] = this.TransBool(buffer, i + index);
            }
            return array;
        }

        public byte TransByte(byte[] buffer, int index)
        {
            // Byte reads pass straight through, and no word swap is applied to them.
            return this._byteTransform.TransByte(buffer, index);
        }

        public byte[] TransByte(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransByte(buffer, index, length);
        }

        public byte[] TransByte(bool value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(bool[] values)
        {
            // 这里处理反转
            if (values.Length == 16)
            {
                if (this._byteTransform is ReverseBytesTransform || (this._byteTransform is ReverseWordTransform reverseWordTransform && reverseWordTransform.IsInteger16Reverse))
                {
                    // The two packed bytes are exchanged, mirroring the swap that TransBool
                    // applies when reading the word back.
                    byte[] res = SoftBasic.BoolArrayToByte(values);
                    byte temp = res[0];
                    res[0] = res[1];
                    res[1] = temp;
                    return res;
                }
            }
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(byte value)
        {
            return this._byteTransform.TransByte(value);
        }

        /// <summary>
        /// All numeric encoders defer entirely to the transform's own byte and word ordering.
        /// </summary>
        public byte[] TransByte(short value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(short[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(ushort value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(ushort[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(int value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(int[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(uint value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(uint[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(long value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(long[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(ulong value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(ulong[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(float value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(float[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(double value)
        {
            return this._byteTransform.TransByte(value);
        }

        public byte[] TransByte(double[] values)
        {
            return this._byteTransform.TransByte(values);
        }

        public byte[] TransByte(string value, Encoding encoding)
        {
            // String encoding, including the fixed-length overload, is left entirely to the
            // transform.
            return this._byteTransform.TransByte(value, encoding);
        }
        public byte[] TransByte(string value, int length, Encoding encoding)
        {
            return this._byteTransform.TransByte(value, length, encoding);
        }

        public double TransDouble(byte[] buffer, int index)
        {
            // All numeric decoders forward to the transform, so its data format alone decides word
            // order for multi-byte values.
            return this._byteTransform.TransDouble(buffer, index);
        }

        public double[] TransDouble(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransDouble(buffer, index, length);
        }

        public short TransInt16(byte[] buffer, int index)
        {
            return this._byteTransform.TransInt16(buffer, index);
        }

        public short[] TransInt16(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransInt16(buffer, index, length);
        }

        public int TransInt32(byte[] buffer, int index)
        {
            return this._byteTransform.TransInt32(buffer, index);
        }

        public int[] TransInt32(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransInt32(buffer, index, length);
        }

        public long TransInt64(byte[] buffer, int index)
        {
            return this._byteTransform.TransInt64(buffer, index);
        }

        public long[] TransInt64(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransInt64(buffer, index, length);
        }

        public float TransSingle(byte[] buffer, int index)
        {
            return this._byteTransform.TransSingle(buffer, index);
        }

        public float[] TransSingle(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransSingle(buffer, index, length);
        }

        public string TransString(byte[] buffer, Encoding encoding)
        {
            // String decoding is forwarded as well; the 16-bit swap used for bools is not applied
            // to strings.
            return this._byteTransform.TransString(buffer, encoding);
        }
        public string TransString(byte[] buffer, int index, int length, Encoding encoding)
        {
            return this._byteTransform.TransString(buffer, index, length, encoding);
        }

        public ushort TransUInt16(byte[] buffer, int index)
        {
            return this._byteTransform.TransUInt16(buffer, index);
        }

        public ushort[] TransUInt16(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransUInt16(buffer, index, length);
        }

        public uint TransUInt32(byte[] buffer, int index)
        {
            return this._byteTransform.TransUInt32(buffer, index);
        }

        public uint[] TransUInt32(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransUInt32(buffer, index, length);
        }

        public ulong TransUInt64(byte[] buffer, int index)
        {
            return this._byteTransform.TransUInt64(buffer, index);
        }

        public ulong[] TransUInt64(byte[] buffer, int index, int length)
        {
            return this._byteTransform.TransUInt64(buffer, index, length);
        }
    }
}
