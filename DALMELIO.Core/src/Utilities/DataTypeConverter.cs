using System;
using System.ComponentModel;
using System.Text;

namespace DALMELIO.Core.Utilities
{
    ///<summary>
    ///資料型態轉換
    ///</summary>
    public static class DataTypeConverter
    {
        #region  將 byte[] 轉成 string (Hex)

        ///<summary>
        ///將 byte[] 轉成 string (Hex)
        ///</summary>
        ///<param name="Bytes">byte[]</param>
        ///<returns>Hex format string</returns>
        public static string ToHexString(this byte[] Bytes)
        {
            string Result = string.Empty;

            foreach (var Byte in Bytes)
            {
                Result += $"{Byte:X2}";
            }

            return Result.Trim();
        }

        ///<summary>
        ///將 byte[] 轉成 string (Hex)
        ///</summary>
        ///<param name="Bytes">byte[]</param>
        ///<returns>Hex format string</returns>
        public static string ToHexString(this byte[] Bytes, string separator)
        {
            string Result = string.Empty;

            foreach (var Byte in Bytes)
            {
                // Every byte gets the separator after it, and Trim strips only whitespace: with "
                // " the result is "0A 1B", with "-" it is "0A-1B-".
                Result += $"{Byte:X2}" + separator;
            }

            return Result.Trim();
        }

        /// <summary>
        /// 將 string  依ASCII碼表轉換成  Hex
        /// </summary>
        /// <param name="source">string</param>        
        /// <returns>Hex format string</returns>
        public static string ToHexString(this string source)
        {
            // ASCII encoding turns characters above 127 into '?' (0x3F), so such text does not
            // round-trip.
            return ToHexString(source, Encoding.ASCII);
        }

        /// <summary>
        /// 將 string  依encoding轉換成  Hex
        /// </summary>
        /// <param name="source">string</param>
        /// <param name="encoding">指定轉換時所依循的字元編碼方式</param>   
        /// <returns>Hex format string</returns>
        public static string ToHexString(this string source, Encoding encoding)
        {
            // Output is space separated, e.g. "AB" gives "41 42", which HexStringToByte reads
            // back.
            return ToHexString(encoding.GetBytes(source), " ");
        }

        #endregion

        #region 將 string 轉成 byte

        /// <summary>
        /// 將 Hex string 依ASCII碼表  string
        /// </summary>
        /// <param name="hexStr">Hex string</param>        
        /// <returns>Hex format string</returns>
        public static string HexStringToString(this string hexStr)
        {
            return HexStringToString(hexStr, Encoding.ASCII);
        }

        /// <summary>
        /// 將 Hex string 依encoding轉換成  string
        /// </summary>
        /// <param name="hexStr">Hex string</param>        
        /// <returns>Hex format string</returns>
        public static string HexStringToString(this string hexStr, Encoding encoding)
        {
            //首先將 Hex 字串轉成 Hex Bytes
            var Bytes = HexStringToByte(hexStr);

            //再將 Hex Bytes 依編碼方式(encoding)轉成 string
            return encoding.GetString(Bytes);
        }

        /// <summary>
        /// 將以空格區隔的hex碼字串 轉換成 byte[] , 例如"16 5C 04 69 EA"
        /// </summary>
        /// <param name="hexStr">字串hex碼</param>
        /// <returns>轉換成byte[]資料</returns>
        public static byte[] HexStringToByte(this string hexStr)
        {
            // Null, empty or all-space input returns an empty array instead of throwing.
            if (string.IsNullOrEmpty(hexStr = hexStr?.Trim()))
                return [];

            // Only spaces are stripped; tabs, dashes or other non-hex characters make
            // Convert.ToByte throw FormatException.
            hexStr = hexStr.Replace(" ", string.Empty);

            // An odd last digit is dropped: "ABC" gives the single byte 0xAB.
            if ((hexStr.Length % 2) != 0)
                hexStr = hexStr.Substring(0, hexStr.Length - 1);

            byte[] returnBytes = new byte[hexStr.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexStr.Substring(i * 2, 2), 16);

            return returnBytes;
        }

        ///<summary>
        ///整數陣列轉換成字串
        ///</summary>
        ///<param name="ints">整數陣列</param>
        ///<returns>字串</returns>
        public static string ToIntString(this int[] ints)
        {
            string ret = string.Empty;
            foreach (int item in ints)
            {
                // Items are joined with single spaces, e.g. {1, -2, 3} gives "1 -2 3".
                ret += item.ToString() + " ";
            }

            return ret.Trim();
        }

        /// <summary>
        /// 字串轉16進制，若字串長度為奇數會自動變成偶數
        /// </summary>
        /// <param name="hexString">指定字串</param>
        /// <returns>字串轉16進制資料</returns>
        public static byte[]? ToHexByte(this string hexString)
        {
            // Any failure, including null input or non-hex digits, is logged and yields null.
            try
            {
                hexString = hexString.Replace(" ", "");
                // Unlike HexStringToByte, an odd digit is padded: "ABC" becomes "ABC0", giving
                // 0xAB and 0xC0.
                if ((hexString.Length % 2) != 0)
                    hexString += "0";

                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

                return returnBytes;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("StrToToHexByte ex:{0}", ex);
                return null;
            }
        }

        ///<summary>
        ///Double陣列轉換成字串
        ///</summary>
        ///<param name="doubles">Double陣列</param>
        ///<returns>字串</returns>
        public static string ToDoubleString(this double[] doubles)
        {
            string ret = string.Empty;
            foreach (double item in doubles)
            {
                // ToString uses the current culture, so 1.5 may come out as "1,5".
                ret += item.ToString() + " ";
            }

            return ret.Trim();
        }
        #endregion

        /// <summary>
        /// Returns the text of the member's first DescriptionAttribute, or the plain name when it
        /// has none.
        /// </summary>
        public static string ToDescription(this Enum enumeration)
        {
            Type type = enumeration.GetType();
            // A value with no single named member, such as combined flags or an undefined number,
            // finds no member and falls back to ToString.
            var memInfo = type.GetMember(enumeration.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return enumeration.ToString();
        }
    }
}
