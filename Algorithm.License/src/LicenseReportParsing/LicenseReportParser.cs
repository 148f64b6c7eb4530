using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LicenseReportParsing
{
    internal class LicenseReportParser
    {
        #region method

        /// <summary>
        /// Slot info
        /// </summary>
        /// <returns>Dict</returns>
        public static Dictionary<string, Dictionary<int, List<int>>> ParseLicenseReport(out Dictionary<string, DateTime> end)
        {
            Dictionary<string, Dictionary<int, List<int>>> returnInfo = new Dictionary<string, Dictionary<int, List<int>>>();
            end = new Dictionary<string, DateTime>();
            try
            {
                List<string> keys = new List<string>();

                // All spaces and line feeds are removed, so each line ends only at a carriage
                // return. Later offsets and splits rely on this.
                string result = ProcessExecution.CommandRunner.RunCommand("wmic cpu get ProcessorId,Caption,Manufacturer,Name").Replace(" ", "").Replace("\n", "");

                if (result.Contains("Error"))
                {
                    return returnInfo;
                }
                string[] lines = result.Split('\r');

                // Where never returns null, so the check below never fires. No matching line
                // simply gives an empty loop.
                var slots = lines.Where(str => str.Contains("EIOVCP"));
                if (slots == null)
                {
                    return returnInfo;
                }
                foreach (var slot in slots)
                {
                    // The key is the text 11 characters past the last "P" on the line.
                    keys.Add(slot.Substring(slot.LastIndexOf("P") + 11).Trim());
                }
                List<int> dicEles_ = new List<int>();

                for (int i = 0; i < keys.Count; i++)
                {

                    // Each search starts 25 characters past the previous match, so one marker is
                    // never found twice. A missing marker gives -1, and the Substring below then
                    // throws into the catch.
                    int dicEle = result.IndexOf("deviceNo:", i > 0 ? dicEles_[i - 1] + 25 : 0);
                    dicEles_.Add(dicEle);
                }
                for (int i = 0; i < dicEles_.Count; i++)
                {
                    Dictionary<int, List<int>> returnList;
                    DateTime endTime;
                    if (i == dicEles_.Count - 1)
                    {
                        returnList = ParseSlotReport(result.Substring(dicEles_[i]), keys[i], out endTime);
                    }
                    else
                    {
                        // Each slot's text runs from its marker to the next one. The last slot
                        // takes the rest of the output.
                        returnList = ParseSlotReport(result.Substring(dicEles_[i], dicEles_[i + 1] - dicEles_[i]), keys[i], out endTime);
                    }
                    // A repeated key keeps only the last slot's data and end date.
                    if (returnInfo.ContainsKey(keys[i]))
                    {
                        returnInfo[keys[i]] = returnList;
                        end[keys[i]] = endTime;
                    }
                    else
                    {
                        returnInfo.Add(keys[i], returnList);
                        end.Add(keys[i], endTime);
                    }
                }
            }
            catch
            {

            }
            return returnInfo;
        }
        /// <summary>
        /// Get message for slot key
        /// </summary>
        /// <param name="slotKey">Slot key</param>
        /// <param name="result">Result</param>
        /// <returns>True false</returns>
        public static bool TryGetReport(string slotKey, out string result)
        {
            bool returnValue = false;
            result = string.Empty;
            try
            {
                // Only letters, digits, underscore and comma may reach the command line. A null
                // key is passed through unchanged.
                if (slotKey != null && !Regex.IsMatch(slotKey, "^[A-Za-z0-9_,]*$"))
                {
                    return false;
                }

                string resultOutput = ProcessExecution.CommandRunner.RunCommand("wmic cpu get " + slotKey + " /value").Replace(" ", "");

                // This output means no match. The text is handed back and false is returned.
                if (resultOutput.Contains("No Instance(s) Available"))
                {
                    result = resultOutput;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                result += ex.ToString();
            }
            return returnValue;
        }
        private static Dictionary<int, List<int>> ParseSlotReport(string result, string slotKey, out DateTime end)
        {
            Dictionary<int, List<int>> returnInfo = new Dictionary<int, List<int>>();
            end = DateTime.MinValue;
            string slotHeadSymbol = string.Empty;
            // The head symbol is taken from the key prefix. For any other prefix it stays empty,
            // and IndexOf then matches at 0.
            if (slotKey.StartsWith("CN19"))
            {
                slotHeadSymbol = "CN19";
            }
            else if (slotKey.StartsWith("CN18"))
            {
                slotHeadSymbol = "CN18";
            }
            int deviceNoFlag = result.IndexOf(slotHeadSymbol);
            if (deviceNoFlag < 0)
            {
                return returnInfo;
            }
            int capacityStart = result.IndexOf("handle:", deviceNoFlag + 17);
            if (capacityStart < 0)
            {
                return returnInfo;
            }
            int capacityEnd = result.IndexOf("linkSlots:", capacityStart + 15);
            if (capacityEnd < 0)
            {
                return returnInfo;
            }
            // Counts the "key:" lines after the header. That count sets how many chip sections are
            // located below.
            var capacity = result.Substring(capacityStart + 15).Split('\r').Where(str => str.Contains("key:"));
            if (capacity == null)
            {
                return returnInfo;
            }
            List<int> returnInfoArray = new List<int>();
            returnInfoArray.Add(capacityEnd);
            for (int i = 1; i < capacity.Count(); i++)
            {
                // The first section begins at "linkSlots:". Each later one begins at the next
                // "deviceId:", searched from 23 characters past the previous start.
                returnInfoArray.Add(result.IndexOf("deviceId:", returnInfoArray[i - 1] + 23));
            }
            for (int i = 0; i < returnInfoArray.Count; i++)
            {
                KeyValuePair<int, byte[]> returnValue;
                if (i == returnInfoArray.Count - 1)
                {
                    returnValue = ParseChipInfo(result.Substring(returnInfoArray[i]));
                }
                else
                {
                    // The length reaches one character past the next start.
                    returnValue = ParseChipInfo(result.Substring(returnInfoArray[i], returnInfoArray[i + 1] - returnInfoArray[i] + 1));
                }
                if (returnInfo.ContainsKey(returnValue.Key))
                {
                    returnInfo[returnValue.Key] = returnValue.Value.Select(p => (int)p).ToList();
                }
                else
                {
                    returnInfo.Add(returnValue.Key, returnValue.Value.Select(p => (int)p).ToList());
                }
            }

            // The end date is looked for only after the last chip section.
            int endFlag = result.IndexOf("actionState:", returnInfoArray[returnInfoArray.Count - 1]);
            if (endFlag > 0)
            {
                var endTemp = result.Substring(endFlag - 1).Split('\r');
                for (int j = 0; j < endTemp.Length; j++)
                {
                    if (endTemp[j].Contains("estimatedDeliveryDate"))
                    {
                        try
                        {
                            // The first estimatedDeliveryDate line that parses wins. Unparseable
                            // lines are skipped, and end stays MinValue if none parse.
                            end = DateTime.Parse(endTemp[j].Replace("estimatedDeliveryDate:", "").Trim()).ToLocalTime();
                        }
                        catch
                        {
                            continue;
                        }
                        break;
                    }
                }
            }
            return returnInfo;
        }
        /// <summary>
        /// Returns (device number, bytes). The key is -1 when no deviceNo line parses, so several
        /// such sections collapse into one entry.
        /// </summary>
        private static KeyValuePair<int, byte[]> ParseChipInfo(string result)
        {
            KeyValuePair<int, byte[]> returnInfo;
            List<byte> chipInfo = new List<byte>();
            List<string> chipInfos = new List<string>();
            int capacity = -1;
            string[] chipLines = result.Split('\r');
            foreach (var chipLine in chipLines)
            {
                if (chipLine.Contains("deviceNo"))
                {
                    try
                    {
                        // The number is read as hex from between "=" and the first comma, with
                        // "Decimal" stripped out.
                        capacity = Int32.Parse(chipLine.Split('=')[1].Split(',')[0].Replace("Decimal", ""), NumberStyles.HexNumber);
                    }
                    catch
                    {

                    }
                }
                else if (chipLine.Contains("sliceData"))
                {
                    // Collects every space-separated token after the first colon. A token that is
                    // not hex makes Convert.ToByte throw.
                    chipInfos.AddRange(chipLine.Split(':')[1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            returnInfo = new KeyValuePair<int, byte[]>(capacity, chipInfos.Select(p => Convert.ToByte(p, 16)).ToArray());
            return returnInfo;
        }
        #endregion
    }
}
