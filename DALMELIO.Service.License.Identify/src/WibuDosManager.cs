/*
 * Reads CodeMeter container contents by running cmBoxPgm.exe through DosCMDHelper and parsing its
 * plain-text report. ListSerials cuts the listing into one block per container. GetProtectedData
 * then searches each block for a firm code heading chosen by the serial prefix, followed by the
 * product code heading, its extended protected data entries and the expiration time.
 * GetProtectedDataInfo turns each entry into an index and a list of byte values. IsSerialExist
 * only asks whether cmBoxPgm reports an error for one serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Service.License.Identify
{
    class WibuDosManager
    {
        #region Constant

        private const string PRODUCT_CODE_STRING = "Product Code 1";
        private const string PROTECTED_DATA_STRING = "Extended Protected Data";
        private const string PROTECTED_REGION_STRING = "Extended Type";
        private const string END_TIME_STRING = "Expiration Time";
        private const string CMD_LIST_LICENSE = "cmBoxPgm.exe /qn1,4 /l";

        #endregion

        /// <summary>
        /// Returns a map from each container serial to its protected data (entry index to byte
        /// values). Through endTimes it also returns each serial's expiration, which is
        /// DateTime.MinValue when none was parsed.
        /// </summary>
        public static Dictionary<string, Dictionary<int, List<int>>> ListSerials(out Dictionary<string, DateTime> endTimes)
        {
            Dictionary<string, Dictionary<int, List<int>>> keyValuePairs = new Dictionary<string, Dictionary<int, List<int>>>();
            endTimes = new Dictionary<string, DateTime>();
            try
            {
                List<string> serials = new List<string>();

                // Removing nulls and collapsing CRLF to CR lets every later split on '\r' yield
                // one entry per line. Header positions are searched in this same string.
                var output = DosCMDHelper.ExecuteCMD(CMD_LIST_LICENSE).Replace("\0", "").Replace("\r\n", "\r");
                if (output.Contains("error"))
                {
                    return keyValuePairs;
                }

                var allArr = output.Split('\r');

                var listStrs = allArr.Where(str => str.Contains("List CmContainer contents"));


                if (listStrs == null)
                {
                    return keyValuePairs;
                }

                foreach (var item in listStrs)
                {
                    // The serial is the trimmed text after the last "CmContainer" in the header
                    // line; 11 is that word's length, so a header ending "CmContainer 3-1234"
                    // yields "3-1234".
                    serials.Add(item.Substring(item.LastIndexOf("CmContainer") + 11).Trim());
                }

                List<int> serialsIndex = new List<int>();
                for (int i = 0; i < serials.Count; i++)
                {
                    // Each search starts 25 characters (the length of "List CmContainer contents")
                    // past the previous header. This makes the i-th index the i-th header's
                    // position, so it matches serials[i].
                    var index = output.IndexOf("List CmContainer contents", i > 0 ? serialsIndex[i - 1] + 25 : 0);
                    serialsIndex.Add(index);
                }

                for (int i = 0; i < serialsIndex.Count; i++)
                {
                    Dictionary<int, List<int>> protectedData;
                    DateTime endTime;
                    // The last container's block runs to the end of output; every other block ends
                    // where the next header starts.
                    if (i == serialsIndex.Count - 1)
                    {
                        protectedData = GetProtectedData(output.Substring(serialsIndex[i]), serials[i], out endTime);
                    }
                    else
                    {
                        protectedData = GetProtectedData(output.Substring(serialsIndex[i], serialsIndex[i + 1] - serialsIndex[i]), serials[i], out endTime);
                    }
                    // A serial that is listed twice keeps the data and end time from its later
                    // block.
                    if (keyValuePairs.ContainsKey(serials[i]))
                    {
                        keyValuePairs[serials[i]] = protectedData;
                        endTimes[serials[i]] = endTime;
                    }
                    else
                    {
                        keyValuePairs.Add(serials[i], protectedData);
                        endTimes.Add(serials[i], endTime);
                    }
                }

            }
            catch
            { }
            // An exception stops parsing, but pairs added before it are still returned.
            return keyValuePairs;
        }

        public static bool IsSerialExist(string serial, out string errMsg)
        {
            bool retValue = false;
            errMsg = string.Empty;
            // The serial is placed inside the command line, so any character other than a digit or
            // '-' is rejected before anything runs. A null serial passes this check.
            if (serial != null && serial.Any(c => (c < '0' || c > '9') && c != '-'))
            {
                errMsg = "error: invalid serial.";
                return false;
            }
            try
            {
                var output = DosCMDHelper.ExecuteCMD("cmBoxPgm.exe /qs\"" + serial + "\" /l").Replace("\0", "");
                // Existence is judged only by the word "error" not appearing in cmBoxPgm's output.
                if (output.Contains("error"))
                {
                    errMsg = output;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errMsg += ex.ToString();
            }
            return retValue;
        }

        private static Dictionary<int, List<int>> GetProtectedData(string originalStr, string serial, out DateTime endTime)
        {
            Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
            endTime = DateTime.MinValue;

            string key = string.Empty;

            // The serial prefix picks which firm code heading marks the start of the wanted
            // product data.
            if (serial.StartsWith("3-"))
            {
                key = "Firm Code 6001684";
            }
            else if (serial.StartsWith("130-"))
            {
                key = "Firm Code 6000885";
            }

            int producerCodeContext = originalStr.IndexOf(key);
            if (producerCodeContext < 0)
            {
                return dic;
            }

            // The +17 skips the firm code heading itself, so the product heading is looked for
            // after it.
            int productIndex = originalStr.IndexOf(PRODUCT_CODE_STRING, producerCodeContext + 17);
            if (productIndex < 0)
            {
                return dic;
            }
            int protectedDataIndex = originalStr.IndexOf(PROTECTED_DATA_STRING, productIndex + 15);
            if (protectedDataIndex < 0)
            {
                return dic;
            }
            var strs = originalStr.Substring(productIndex + 15).Split('\r');

            var protectedDataStrs = strs.Where(str => str.Contains(PROTECTED_DATA_STRING));

            if (protectedDataStrs == null)
            {
                return dic;
            }
            List<int> protectedDataIndexs = new List<int>();
            protectedDataIndexs.Add(protectedDataIndex);

            // The number of lines containing "Extended Protected Data" after the product heading
            // gives the number of entries. Each further start is found 23 characters (that
            // phrase's length) past the previous one.
            for (int i = 1; i < protectedDataStrs.Count(); i++)
            {
                protectedDataIndexs.Add(originalStr.IndexOf(PROTECTED_DATA_STRING, protectedDataIndexs[i - 1] + 23));
            }

            for (int i = 0; i < protectedDataIndexs.Count; i++)
            {
                KeyValuePair<int, byte[]> keyVal;
                // Each entry's text runs from its own header towards the next header; the last
                // entry runs to the end of the block.
                if (i == protectedDataIndexs.Count - 1)
                {
                    keyVal = GetProtectedDataInfo(originalStr.Substring(protectedDataIndexs[i]));
                }
                else
                {
                    keyVal = GetProtectedDataInfo(originalStr.Substring(protectedDataIndexs[i], protectedDataIndexs[i + 1] - protectedDataIndexs[i] + 1));
                }

                // If an index repeats, the later entry's bytes replace the earlier ones.
                if (dic.ContainsKey(keyVal.Key))
                {
                    dic[keyVal.Key] = keyVal.Value.Select(p => (int)p).ToList();
                }
                else
                {
                    dic.Add(keyVal.Key, keyVal.Value.Select(p => (int)p).ToList()); ;
                }
            }

            // The expiration is looked for only after the last protected data entry. The first
            // following line that contains "(UTC)" and parses as a date is converted to local
            // time; lines that do not parse are skipped.
            int endTimeindex = originalStr.IndexOf(END_TIME_STRING, protectedDataIndexs[protectedDataIndexs.Count - 1]);
            if (endTimeindex > 0)
            {
                var endTimeStrs = originalStr.Substring(endTimeindex - 1).Split('\r');
                for (int i = 0; i < endTimeStrs.Length; i++)
                {
                    if (endTimeStrs[i].Contains("(UTC)"))
                    {
                        try
                        {
                            endTime = DateTime.Parse(endTimeStrs[i].Replace("(UTC)", "").Trim()).ToLocalTime();
                        }
                        catch
                        {
                            continue;
                        }
                        break;
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// A line with '=' supplies the index: the text after '=' up to the first comma, with "0x"
        /// removed, is parsed as hex, so "x = 0x1F, y" gives 31. A line with ':' adds its
        /// space-separated hex bytes, so ": 0A FF" gives 10 and 255. If no line parses, the index
        /// stays -1.
        /// </summary>
        private static KeyValuePair<int, byte[]> GetProtectedDataInfo(string protectedOriginalStr)
        {
            KeyValuePair<int, byte[]> returnValue;

            List<string> datas = new List<string>();
            int originalIndex = -1;
            var strs = protectedOriginalStr.Split('\r');
            foreach (var item in strs)
            {
                if (item.Contains("="))
                {
                    try
                    {
                        // When several lines contain '=', the last one that parses sets the index.
                        originalIndex = Int32.Parse(item.Split('=')[1].Split(',')[0].Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                    }
                    catch { }
                }
                else if (item.Contains(":"))
                {
                    datas.AddRange(item.Split(':')[1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            // A token that is not valid hex makes Convert.ToByte throw. GetProtectedData does not
            // catch this, so the exception ends ListSerials' parsing.
            returnValue = new KeyValuePair<int, byte[]>(originalIndex, datas.Select(p => Convert.ToByte(p, 16)).ToArray());

            return returnValue;
        }
    }
}
