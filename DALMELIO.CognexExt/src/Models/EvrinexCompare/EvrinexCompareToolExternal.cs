/*
 * Keeps two toolblocks loaded from files so they can be compared repeatedly and shown side by side
 * in Windows Forms toolblock editors hosted in WPF content controls. RegisterLog supplies the
 * dispatcher through which log lines reach LogMessages, and Init creates the editors and puts them
 * into the hosts. Each LoadToolBlock call swaps in a newly loaded block, disposes the previous one
 * in the background, rebuilds that side's record and path map, and flags that a compare is due.
 * Compare runs the base comparison only when a flag is set; otherwise it returns the cached
 * LastResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.Implementation.Internal;
using DALMELIO.Core;
using Cognex.VisionPro.ImageFile;
using System.Collections.ObjectModel;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Screen = System.Windows.Forms.Screen;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    /// <summary>
    /// Compares two evrinex files for interactive viewing, keeping both loaded, hosting each in a
    /// Windows Forms toolblock editor inside WPF, and caching the last result.
    /// </summary>
    public class EvrinexCompareToolExternal : EvrinexCompareBase
    {

        public ObservableCollection<string> LogMessages { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Runs synchronously on the registered dispatcher. Before RegisterLog is called,
        /// _dispatcher is null and the message is dropped. The background disposal tasks in the
        /// load methods also log through here.
        /// </summary>
        public void WriteConsoleLog(CompareLogLevel level, string message)
        {
            _dispatcher?.Invoke(()=>
            {
                LogMessages.Add($"[{level}] [{System.DateTime.Now}] : {message}");
            });
        }

        public EvrinexCompareToolExternal(string atomName) : base(atomName) {}

        /// <summary>
        /// The hosts and content controls exist from construction; this puts the editors into them,
        /// so ViewToolBlocks shows nothing until it succeeds. On failure the exception is logged
        /// and false is returned.
        /// </summary>
        public bool Init()
        {
            try
            {
                tbEdit1 = new CogToolBlockEditV2();
                tbEdit2 = new CogToolBlockEditV2();

                host1.Child = tbEdit1;
                host2.Child = tbEdit2;

                TBControl1.Content = host1;
                TBControl2.Content = host2;
                return true;
            }
            catch (Exception ex)
            {
                WriteConsoleLog(CompareLogLevel.Error, ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// Editor subjects are cleared before the blocks they show are disposed, then the records,
        /// then the base dictionaries. LastResult and the path maps are left as they are.
        /// </summary>
        public override void Dispose()
        {
            if(tbEdit1 != null)
            {
                tbEdit1.Subject = null;
            }
            if(tbEdit2 != null)
            {
                tbEdit2.Subject = null;
            }
            toolBlock1_fromFile?.Dispose();
            toolBlock2_fromFile?.Dispose();
            record1?.Dispose();
            record2?.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Each call returns the same two controls. An editor gets a subject only when both the
        /// editor and its block exist.
        /// </summary>
        public (ContentControl,ContentControl) ViewToolBlocks()
        {
            if(toolBlock1_fromFile != null && tbEdit1 != null)
            {
                tbEdit1.Subject = toolBlock1_fromFile;
            }
            if (toolBlock2_fromFile != null && tbEdit2 != null)
            {
                tbEdit2.Subject = toolBlock2_fromFile;
            }
            return (TBControl1, TBControl2);
        }

        /// <summary>
        /// A side whose record has no toolblock or no script gives an empty string; a null record
        /// throws.
        /// </summary>
        public (string,string) ViewScript(ReflectionRecord record1, ReflectionRecord record2)
        {
            var s1 = "";
            var s2 = "";

            if (record1.m_toolblock?.Script != null)
            {
                s1 = record1.m_toolblock.Script.Source;
            }
            if (record2.m_toolblock?.Script != null)
            {
                s2 = record2.m_toolblock.Script.Source;
            }
            return (s1, s2);
        }

        public CogToolBlock toolBlock1_fromFile;
        public CogToolBlock toolBlock2_fromFile;

        /// <summary>
        /// Either flag being true makes Compare run again; each load sets one of them.
        /// </summary>
        public bool Record1NeedReCompare = false;
        public bool Record2NeedReCompare = false;

        public ReflectionRecord record1;
        public ReflectionRecord record2;

        /// <summary>
        /// The new file is loaded before anything is replaced, so a file that holds no CogToolBlock
        /// leaves the current block, record and map as they were and returns false. A missing file
        /// fails when FileInfo.Length is read and is reported the same way through error.
        /// </summary>
        public bool LoadToolBlock1(string path1, out string error)
        {
            error = "";
            try
            {
                //Dispose
                var oldToolBlock1 = toolBlock1_fromFile;

                FileInfo finfo = new FileInfo(path1);
                // Integer division: a 2,500-byte file logs 2 KB.
                WriteConsoleLog(CompareLogLevel.Info,
                    $"Loading ToolBlock(old) From File (size : {finfo.Length / 1024 } KB) ");
                var loadedToolBlock1 = CogSerializer.LoadObjectFromFile(path1) as CogToolBlock;
                if (loadedToolBlock1 == null)
                {
                    error = "File does not contain a ToolBlock(1).";
                    WriteConsoleLog(CompareLogLevel.Error, error);
                    return false;
                }
                toolBlock1_fromFile = loadedToolBlock1;

                WriteConsoleLog(CompareLogLevel.Info, $"Reading ToolBlock(old) Info to Tree...");
                // Detached only if the editor still shows the old block, so it is not left
                // displaying a block that is being disposed.
                if (tbEdit1 != null && tbEdit1.Subject == oldToolBlock1)
                {
                    tbEdit1.Subject = null;
                }
                record1?.Dispose();
                // The old block is disposed off the calling thread, while the new record and map
                // are built from the new block alone.
                Task.Run(() =>
                {
                    try
                    {
                        WriteConsoleLog(CompareLogLevel.Info,"Dispose ToolBlock(1)");
                        oldToolBlock1?.Dispose();
                        WriteConsoleLog(CompareLogLevel.Info, "Dispose Finished(1)");
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLineError(ex.Message);
                    }
                });
                record1 = new ReflectionRecord(toolBlock1_fromFile.Name, toolBlock1_fromFile,true,null,null,true);
                WriteConsoleLog(CompareLogLevel.Info, "GenRecordMap record1 ...");
                // Cleared first so no path from the previous file survives into the new map.
                dictRcord1.Clear();
                GenRecordMap(".", record1, ref dictRcord1);
                WriteConsoleLog(CompareLogLevel.Info, "evrinex1 loaded !");
                Record2NeedReCompare = true;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                WriteConsoleLog(CompareLogLevel.Error, error);
                return false;
            }
        }

        /// <summary>
        /// Same steps as LoadToolBlock1 for the second side: load, swap, detach, dispose the old
        /// block in the background, rebuild record2 and its map, then flag a compare.
        /// </summary>
        public bool LoadToolBlock2(string path2, out string error)
        {
            error = "";
            try
            {
                //dispose
                var oldToolBlock2 = toolBlock2_fromFile;
                FileInfo finfo2 = new FileInfo(path2);
                WriteConsoleLog(CompareLogLevel.Info,
                    $"Loading ToolBlock(old) From File (size : {finfo2.Length / 1024 } KB) ");
                var loadedToolBlock2 = CogSerializer.LoadObjectFromFile(path2) as CogToolBlock;
                if (loadedToolBlock2 == null)
                {
                    error = "File does not contain a ToolBlock(2).";
                    WriteConsoleLog(CompareLogLevel.Error, error);
                    return false;
                }
                toolBlock2_fromFile = loadedToolBlock2;
                WriteConsoleLog(CompareLogLevel.Info, $"Reading ToolBlock(old) Info to Tree...");
                if (tbEdit2 != null && tbEdit2.Subject == oldToolBlock2)
                {
                    tbEdit2.Subject = null;
                }
                record2?.Dispose();
                Task.Run(() =>
                {
                    try
                    {
                        WriteConsoleLog(CompareLogLevel.Info,"Dispose ToolBlock(2)");
                        oldToolBlock2?.Dispose();
                        WriteConsoleLog(CompareLogLevel.Info, "Dispose Finished(2)");
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLineError(ex.Message);
                    }
                });
                record2 = new ReflectionRecord(toolBlock2_fromFile.Name, toolBlock2_fromFile, true, null, null, true);
                WriteConsoleLog(CompareLogLevel.Info, "GenRecordMap record2 ...");
                dictRcord2.Clear();
                GenRecordMap(".", record2, ref dictRcord2);
                WriteConsoleLog(CompareLogLevel.Info, "evrinex2 loaded !");
                Record1NeedReCompare = true;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                WriteConsoleLog(CompareLogLevel.Error, error);
                return false;
            }
        }

        /// <summary>
        /// Path-to-text maps of record1 and record2, filled at load time.
        /// </summary>
        private Dictionary<string, string> dictRcord1 = new Dictionary<string, string>();
        private Dictionary<string, string> dictRcord2 = new Dictionary<string, string>();
        /// <summary>
        /// Records, result lines and counts [added, removed, modified, script changes] from the
        /// last completed compare; until one has run, every element is null.
        /// </summary>
        public (ReflectionRecord, ReflectionRecord, List<string>, int[]) LastResult;
        /// <summary>
        /// Before any load both flags are false, so this returns LastResult, all nulls, with an
        /// empty ErrorMessage. A missing block returns all nulls with a message and leaves the
        /// flags and LastResult unchanged.
        /// </summary>
        public (ReflectionRecord, ReflectionRecord, List<string>, int[]) Compare(out string ErrorMessage, bool showOnUi = false)
        {
            ErrorMessage = "";
            if (Record1NeedReCompare == false && Record2NeedReCompare == false)
            {
                WriteConsoleLog(CompareLogLevel.Info, "Don't need compare");
                return LastResult;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();

            if (toolBlock1_fromFile == null)
            {
                ErrorMessage = "ToolBlock1 is not loaded, ignore compare.";
                WriteConsoleLog(CompareLogLevel.Info, ErrorMessage);
                return (null, null, null, null);
            }

            if (toolBlock2_fromFile == null)
            {
                ErrorMessage = "ToolBlock2 is not loaded, ignore compare.";
                WriteConsoleLog(CompareLogLevel.Info, ErrorMessage);
                return (null, null, null, null);
            }

            WriteConsoleLog(CompareLogLevel.Info, "Compare Start! ");
            // With showOnUi true the maps survive for a later compare; with false they are
            // cleared, so an emptied map is rebuilt from its record before comparing.
            if (dictRcord1.Count == 0)
            {
                GenRecordMap(".", record1, ref dictRcord1);
            }
            if (dictRcord2.Count == 0)
            {
                GenRecordMap(".", record2, ref dictRcord2);
            }
            // The base method returns an empty list on any exception. The flags are still cleared
            // below, so later calls return this result until another file is loaded.
            var result = Compare(record1, record2, ref dictRcord1, ref dictRcord2, showOnUi);
            Record1NeedReCompare = false;
            Record2NeedReCompare = false;
            WriteConsoleLog(CompareLogLevel.Info, "Compare Finished! ");
            sw.Stop();
            // Counts are copied from the base counters set by this compare into a new array.
            LastResult = (record1, record2, result, new int[] { addNum,rmNum,changeNum,scriptChange });
            return LastResult;
        }


        /// <summary>
        /// Null until Init runs.
        /// </summary>
        public CogToolBlockEditV2 tbEdit1;
        public CogToolBlockEditV2 tbEdit2;

        public ContentControl TBControl1 = new ContentControl();
        public ContentControl TBControl2 = new ContentControl();
        private WindowsFormsHost host1 = new WindowsFormsHost();
        private WindowsFormsHost host2 = new WindowsFormsHost();


        private Dispatcher _dispatcher;
        public void RegisterLog(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void ClearLogs()
        {
            LogMessages.Clear();
        }
    }
}
