/*
 * Converts between byte arrays, bool arrays and BitArray in most-significant-bit-first order. The
 * first bool is the top bit of the first byte, which is the opposite of BitArray's own byte
 * constructor, where the lowest bit comes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.Infrastructure.Utilities
{
    public class ByteUtil
    {
        public static BitArray BytesToBitArray(byte[] bytes)
        {
            return new BitArray(BytesToBools(bytes));
        }

        public static byte[] BitArrayToBytes(BitArray bits)
        {
            return BoolsToBytes(BitArrayToBools(bits));
        }

        public static bool[] BitArrayToBools(BitArray bits)
        {
            var ret = new bool[bits.Length];
            bits.CopyTo(ret, 0);
            return ret;
        }

        public static byte[] BoolsToBytes(bool[] bools)
        {
            // Reversing the bools before the copy and the bytes after it makes the last bool the
            // lowest bit of the last byte, so any padding lands in the high bits of the first
            // byte. For example, [1,0,0] gives {0x04}, and an empty array gives one zero byte.
            var bits = new BitArray(Enumerable.Reverse(bools).ToArray());
            var ret = new byte[(bits.Length - 1) / 8 + 1];
            bits.CopyTo(ret, 0);
            ret = Enumerable.Reverse(ret).ToArray();
            return ret;
        }

        public static bool[] BytesToBools(byte[] bytes)
        {
            // Example: {0x01} yields seven false values followed by one true.
            return Enumerable.Reverse(BitArrayToBools(new BitArray(Enumerable.Reverse(bytes).ToArray()))).ToArray();
        }
    }
}
