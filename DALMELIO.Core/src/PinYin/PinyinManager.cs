/*
 * Expands a string into every pinyin spelling it can have. Each character becomes a list of
 * candidate readings: Chinese characters get theirs from the converter library, and any other
 * character stands for itself. A recursive walk then takes the cartesian product of these lists
 * into PinYinResult objects, which join the pieces into a full spelling or an initials string.
 */
using Microsoft.International.Converters.PinYinConverter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Core.PinYin
{
    public static class PinYinManager
    {
        /// <summary>
        /// 获取中文的全拼和简拼
        /// </summary>
        /// <param name="chinese">中文字符串</param>
        /// <returns>拼音列表，包含全拼和简拼</returns>
        public static List<PinYinResult> GetPinYins(string chinese)
        {
            var results = new List<PinYinResult>();

            var chineseChars = chinese.ToCharArray();
            var pinYinLists = new List<List<string>>();
            foreach (var chineseChar in chineseChars)
            {
                var pinYinList = new List<string>();
                if (ChineseChar.IsValidChar(chineseChar))
                {
                    var pinYinCharList = new ChineseChar(chineseChar).Pinyins;
                    if(pinYinCharList != null)
                    {
                        // Empty entries are dropped and each reading loses its last character, so
                        // Distinct then merges readings that become identical.
                        pinYinList.AddRange(pinYinCharList.Where(p => !string.IsNullOrEmpty(p)).Select(p => p.Substring(0, p.Length - 1)).Distinct());
                    }                    
                }
                else
                {
                    pinYinList.Add(chineseChar.ToString());
                }

                pinYinLists.Add(pinYinList);
            }

            if (pinYinLists.Count > 0)
            {
                GetPinYins(pinYinLists, 0, results, null);
            }

            return results;
        }

        /// <summary>
        /// Depth-first walk: each reading of the current character is written into its slot of one
        /// shared, mutable PinYinResult, and a result is stored only at the last character. Lists
        /// of sizes 2, 1 and 3 give 2×1×3 = 6 results. A character with an empty list stops every
        /// branch, so the whole result is empty.
        /// </summary>
        private static void GetPinYins(List<List<string>> arrayList, int currentArrayIndex, List<PinYinResult> results, PinYinResult pinYin)
        {
            var pinYinList = arrayList[currentArrayIndex];
            foreach (var pinYinChar in pinYinList)
            {
                if(pinYin == null)
                {
                    pinYin = new PinYinResult();
                }

                if (currentArrayIndex < pinYin.PinYinArray.Count)
                {
                    pinYin.PinYinArray[currentArrayIndex] = pinYinChar;
                }
                else
                {
                    pinYin.PinYinArray.Add(pinYinChar);
                }

                if (currentArrayIndex == arrayList.Count - 1)
                {
                    // Stores a copy, because later iterations overwrite the shared array.
                    results.Add(new PinYinResult { PinYinArray = pinYin.PinYinArray.ToList() });
                }
                else
                {
                    GetPinYins(arrayList, currentArrayIndex + 1, results, pinYin);
                }
            }
        }
    }

    public class PinYinResult
    {
        public List<string> PinYinArray { get; set; } = new List<string>();

        public string PinYinCombine
        {
            get { return string.Join("", PinYinArray); }
        }

        public string InitialCombine
        {
            // Takes the first letter of each piece; a non-Chinese character contributes itself.
            get { return string.Join("", PinYinArray.Select(p => p[0])); }
        }
    }
}
