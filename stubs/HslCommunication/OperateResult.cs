// Stand-in for HslCommunication: the operation results and the two byte/string helpers that the
// PLC connectors and atoms of DALMELIO.Services.Zalnovio call.
using System;

namespace HslCommunication
{
    /// <summary>Outcome of a device operation; a negative ErrorCode means the device was not reached.</summary>
    public class OperateResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int ErrorCode { get; set; }

        public override string ToString() => IsSuccess ? "Success" : $"ErrorCode:{ErrorCode} Message:{Message}";
    }

    /// <summary>Outcome of a read, carrying the value read.</summary>
    public class OperateResult<T> : OperateResult
    {
        public T Content { get; set; }
    }

    public static class HslExtension
    {
        /// <summary>The bit boolIndex (0 = lowest) of bytes[byteIndex].</summary>
        public static bool GetBoolValue(byte[] bytes, int byteIndex, int boolIndex)
        {
            return (bytes[byteIndex] & (1 << boolIndex)) != 0;
        }

        /// <summary>The text without its last length characters.</summary>
        public static string RemoveLast(this string value, int length)
        {
            return value.Substring(0, Math.Max(0, value.Length - length));
        }
    }
}

namespace HslCommunication.BasicFramework
{
    public static class SoftBasic
    {
        /// <summary>Packs the bits eight to a byte, the first bit into the lowest bit of the first byte.</summary>
        public static byte[] BoolArrayToByte(bool[] array)
        {
            var bytes = new byte[(array.Length + 7) / 8];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i]) bytes[i / 8] |= (byte)(1 << (i % 8));
            }
            return bytes;
        }
    }
}
