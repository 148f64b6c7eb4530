// Stand-in for the outside pinyin converter's ChineseChar, which no package registry serves.
// It knows which characters are Chinese, but it holds no pronunciation table: every character's
// reading list is empty.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        private const char FirstChar = '\u4E00';
        private const char LastChar = '\u9FA5';

        public ChineseChar(char ch)
        {
            if (!IsValidChar(ch))
            {
                throw new NotSupportedException("Not a Chinese character: " + ch);
            }
            ChineseCharacter = ch;
            Pinyins = new ReadOnlyCollection<string>(new string[0]);
        }

        public char ChineseCharacter { get; }

        /// <summary>
        /// The readings with their tone digit; always empty here, since no table is held.
        /// </summary>
        public ReadOnlyCollection<string> Pinyins { get; }

        /// <summary>
        /// True for the CJK unified ideographs U+4E00 to U+9FA5.
        /// </summary>
        public static bool IsValidChar(char ch)
        {
            return ch >= FirstChar && ch <= LastChar;
        }
    }
}
