/*
 * Compares a saved toolblock file with a toolblock held in memory. One background task loads and
 * flattens the file while a second flattens the in-memory block, each filling its own record and
 * path map. The calling thread waits for both and then runs the base comparison without UI
 * marking. Both records and the loaded block are then disposed in the background while the result
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.Implementation.Internal;
using DALMELIO.Core;
using Cognex.VisionPro.ImageFile;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    /// <summary>
    /// One-shot comparer of a saved evrinex file against a toolblock currently held in memory.
    /// </summary>
    public class EvrinexCompareTool : EvrinexCompareBase
    {
        public Action<string,int> UpdateProgress;
        public EvrinexCompareTool(string atomName, Action<string, int> updateProgressAction = null) : base(atomName) 
        {
            UpdateProgress = updateProgressAction;
        }


        /// <summary>
        /// 比较Toolbase
        /// </summary>
        /// <param name="path1">最开始的vpp文件（实际是最终需要生成的文件 ,    目标文件）</param>
        /// <param name="toolblock2">当前内存中修改后的Toolblock （来源文件）</param>
        public List<string> Compare(string path1, CogToolBlock toolblock2)
        {
            Stopwatch sw = new Stopwatch();
            Logger.ForceWriteLine("Compare Start! ");
            sw.Start();
            ReflectionRecord record1 = null;
            ReflectionRecord record2 = null;
            var result = new List<string>();
            // A missing file returns null rather than an empty list, so a caller can tell a
            // skipped comparison from one that found no differences.
            if (!File.Exists(path1))
            {
                Logger.ForceWriteLine("ToolBlock(old) evrinex file not exists , ignore compare.");
                return null;
            }
            CogToolBlock toolBlock1 = null;
            FileInfo finfo1 = new FileInfo(path1);
            Dictionary<string,string> dictRcord1 = new Dictionary<string, string>();
            Dictionary<string, string> dictRcord2 = new Dictionary<string, string>();
            // Each task writes only its own record and map. If the file does not hold a
            // CogToolBlock, the cast gives null and reading Name throws inside the try, leaving
            // record1 null for the check after WaitAll.
            var t1 = Task.Run(() =>
            {
                try
                {
                    // Whole megabytes by integer division: a 3,500,000-byte file logs 3 MB.
                    Logger.ForceWriteLine($"Loading ToolBlock(old) From File (size : {finfo1.Length / 1024/ 1024} MB) "+" : "+ path1);
                    toolBlock1 = CogSerializer.LoadObjectFromFile(path1) as CogToolBlock;
                    Logger.ForceWriteLine($"Reading ToolBlock(old) Info to Tree...");
                    record1 = new ReflectionRecord(toolBlock1.Name, toolBlock1);
                    Logger.ForceWriteLine("GenRecordMap record1 ...");
                    GenRecordMap(".", record1,ref dictRcord1);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.Message);
                }
            });

            var t2 = Task.Run(() =>
            {
                try
                {
                    Logger.ForceWriteLine($"ToolBlock(new) Is Loaded From Memory.");
                    Logger.ForceWriteLine($"Reading ToolBlock(new) Info to Tree...");
                    record2 = new ReflectionRecord(toolblock2.Name, toolblock2);
                    Logger.ForceWriteLine("GenRecordMap record2 ...");
                    GenRecordMap(".", record2, ref dictRcord2);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.Message);
                }
            });
            // Both tasks catch their own exceptions, so a failure shows up only as a null record
            // below.
            Task.WaitAll(t1, t2);
            if (record1 == null || record2 == null)
            {
                Logger.WriteLineError("Record1 or Record2 is null, ignore compare.");
                return null;
            }
            
            // With showOnUi false the base method clears both maps after use and sets no status
            // marks.
            result = Compare(record1, record2 , ref dictRcord1, ref dictRcord2, false);
            // Not awaited, so the result is returned before disposal finishes; toolblock2 itself
            // is not disposed here.
            Task.Run(() =>
            {
                try
                {
                    Logger.ForceWriteLine("Dispose ToolBlock(old)");
                    record1.Dispose();
                    record2.Dispose();
                    toolBlock1.Dispose();
                    Logger.ForceWriteLine("Dispose Finished(old)");
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.Message);
                }
            });

            sw.Stop();
            // The elapsed time excludes the background disposal.
            Logger.ForceWriteLine($"Compare Complete! Time Used : {sw.ElapsedMilliseconds} ,{finfo1.Length / 1024 / 1024} MB, {finfo1.Name}");
            return result;
        }



    }
}
