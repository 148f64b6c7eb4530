/*
 * Splits strings into tokens, dropping empty entries, and strips text after '#'. A null input to
 * any split overload returns the shared empty array.
 */
using System;

namespace DALMELIO.Core.Utilities
{
    public class TokenHelper
    {
        /// <summary>
        /// The same instance is returned for every null input.
        /// </summary>
        private static string[] EmptyStringArray = [];
        public static string[] FromString(string tokens)
        {
            if (tokens == null)
                return EmptyStringArray;

            // Splits on spaces, tabs and line breaks. For example, "a  b\n" gives ["a", "b"].
            return tokens.Split([' ', '\t', '\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
        }
        public static string[] FromString(string tokens, string mask)
        {
            if (tokens == null)
                return EmptyStringArray;

            // Wraps the single mask in an array and delegates to the string[] overload.
            return FromString(tokens, new string[] { mask });
        }
        public static string[] FromString(string tokens, string[] masks)
        {
            if (tokens == null)
                return EmptyStringArray;

            return tokens.Split(masks, StringSplitOptions.RemoveEmptyEntries);
        }
        public static string[] FromString(string tokens, char[] masks)
        {
            if (tokens == null)
                return EmptyStringArray;

            return tokens.Split(masks, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 刪除 xxx # commemt 系統語法
        /// </summary>
        /// <param name="text">原始文字</param>
        /// <returns>刪除註解後的文字</returns>
        public static string DeleteComment(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '#')
                {
                    return new string(chars, 0, i);
                }
            }
            return text;
        }
    }
}
