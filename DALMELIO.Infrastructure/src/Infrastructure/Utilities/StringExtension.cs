/*
 * String and byte helpers: splitting a string into fixed-length pieces, and converting between
 * byte arrays and uppercase hexadecimal text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DALMELIO.Infrastructure.Utilities
{
    public static class StringExtension
    {
        /// <summary>
        /// Lazily yields consecutive pieces of maxLength characters, with a shorter last piece; for
        /// example, "abcdefg" with 3 gives "abc", "def", "g". An empty string yields nothing, and
        /// str is not read until enumeration starts.
        /// </summary>
        public static IEnumerable<string> Split(this string str, int maxLength)
        {
            int index = 0;
            while (index < str.Length)
            {
                // We will check whether the maxLength value
                // exceeds the actual length of text parameter.
                yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
                index += maxLength;
            }
        }

        /// <summary>
        /// Emits two uppercase hex digits per byte with no separator, so {0x0A, 0xFF} gives "0AFF".
        /// A null array gives an empty string.
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    strB.Append(bytes[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        public static byte[] ToBytes(this string hexString)
        {
            // Spaces are removed first. An odd length is then padded with a space so the last pair
            // becomes a single digit after Trim; for example, "ABC" gives {0xAB, 0x0C}. Non-hex
            // characters make Convert.ToByte throw FormatException.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            {
                hexString += " ";
            }
            byte[] bytes = new byte[hexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2).Trim(), 16);
            }
            return bytes;
        }
    }
}
