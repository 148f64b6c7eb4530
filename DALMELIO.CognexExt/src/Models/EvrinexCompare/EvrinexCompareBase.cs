/*
 * Compares two reflection trees of a toolblock by flattening each into a map from node path to
 * node text and sorting the paths into added, removed and modified entries. GenRecordMap builds
 * the maps and CompareDictionaries classifies them. Compare then turns that result, plus the
 * script differences from ReflectionRecord.DiffScript, into log lines, an operation-log entry and
 * optional status marks on the records. Compare replaces oldCodes and newCodes and sets the four
 * counters as it runs, so derived classes read those fields after it returns. GetModifyStr is a
 * separate static helper that shortens path strings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    public class EvrinexCompareBase
    {
        protected string _atomName;

        /// <summary>
        /// Filled by ReflectionRecord.DiffScript inside Compare; each Compare call replaces both
        /// with new dictionaries, and Dispose empties them.
        /// </summary>
        public Dictionary<string, List<CodeLine>> oldCodes;
        public Dictionary<string, List<CodeLine>> newCodes;

        public bool StopCompareFlag;

        /// <summary>
        /// Counts from the latest Compare: added, removed and modified map entries, then script
        /// differences; each is written as Compare reaches it.
        /// </summary>
        protected int addNum = 0;
        protected int rmNum = 0;
        protected int changeNum = 0;
        protected int scriptChange = 0;
        public EvrinexCompareBase(string atomName)
        {
            _atomName = atomName;
        }

        public virtual void Dispose()
        {
            oldCodes?.Foreach(x => x.Value?.Clear());
            newCodes?.Foreach(x => x.Value?.Clear());
            oldCodes?.Clear();
            newCodes?.Clear();
        }

        /// <summary>
        /// The keys are path strings built by GenRecordMap, so dict must hold paths from that
        /// record's own tree for the marks to land.
        /// </summary>
        protected void UpdateRecordStatus(ReflectionRecord record, Dictionary<string, string> dict, ReflectionRecordDiffAction diffAction)
        {
            foreach (var kv in dict)
            { 
                record.UpdateStatus(kv.Key, diffAction);
            }
        }

        /// <summary>
        /// dictRcord1 is the old side and dictRcord2 the new side. With showOnUi true, added paths
        /// are marked on record2, removed ones on record1 and modified ones on both. With false, no
        /// marks are set and both caller maps are cleared at the end. Returns a header line plus
        /// the change lines, or an empty list when nothing differs or any step throws.
        /// </summary>
        protected List<string> Compare(ReflectionRecord record1, ReflectionRecord record2, 
            ref Dictionary<string, string> dictRcord1, ref Dictionary<string, string> dictRcord2,
            bool showOnUi = false)
        {
            Logger.ForceWriteLine($"Start Compare ToolBlock By Atom : {_atomName}");
            try
            {
                oldCodes = new Dictionary<string, List<CodeLine>>();
                newCodes = new Dictionary<string, List<CodeLine>>();

                List<string> result = new List<string>();
                Dictionary<string, string> ScriptDiff = new Dictionary<string, string>();

                // Compare Difference
                Logger.ForceWriteLine("CompareDictionaries ...");
                CompareDictionaries(dictRcord1, dictRcord2, out var Remove, out var Add, out var Modify);

                Logger.ForceWriteLine("Gen Tools Modify log str ...");
                List<string> toolModify = new List<string>();
                addNum = Add.Count;
                if (addNum > 0)
                {
                    toolModify.Add("新增工具");
                    foreach (var t in Add)
                    {
                        toolModify.Add("+ : " + t.Key);
                    }
                    if(showOnUi)
                    {
                        UpdateRecordStatus(record2, Add, ReflectionRecordDiffAction.Add);
                    }
                    toolModify.Add("\n");
                }
                rmNum = Remove.Count;
                if (rmNum > 0)
                {
                    toolModify.Add("删除工具");
                    foreach (var p in Remove)
                    {
                        toolModify.Add("- : " + p.Key);
                    }
                    if (showOnUi)
                    {
                        UpdateRecordStatus(record1, Remove, ReflectionRecordDiffAction.Remove);
                    }
                    toolModify.Add("\n");
                }
                changeNum = Modify.Count;
                if (changeNum > 0)
                {
                    toolModify.Add("修改工具");
                    foreach (var p in Modify)
                    {
                        toolModify.Add("* : " + p.Key + " : " + p.Value);
                    }

                    if (showOnUi)
                    {
                        UpdateRecordStatus(record1, Modify, ReflectionRecordDiffAction.Change);
                        UpdateRecordStatus(record2, Modify, ReflectionRecordDiffAction.Change);
                    }
                    toolModify.Add("\n");
                }
                // The bracketed form is replaced first, or removing "/Tools" would also drop the
                // slash: "./Tools[Blob1]/Run" becomes "./[Blob1]/Run", and "./Tools/X" becomes
                // "./X".
                var resultstrs = toolModify.Select(x => { x = x.Replace("/Tools[", "/["); x = x.Replace("/Tools", ""); return x; }).ToList();

                Logger.ForceWriteLine("Diff Script ...");
                ReflectionRecord.DiffScript(record1, record2, ref ScriptDiff, ref oldCodes, ref newCodes);

                Logger.ForceWriteLine("Gen Script Modify log str ...");
                scriptChange = ScriptDiff.Values.Count;
                if (ScriptDiff.Values.Count > 0)
                {
                    resultstrs.Add("脚本变化( + 新增, - 删除, * 修改) ");
                    resultstrs.AddRange(ScriptDiff.Values);
                }

                // resultstrs is non-empty only if some category or the script diff had entries,
                // because each section adds its heading only then; so no differences means no
                // operation log and an empty result.
                if (resultstrs.Count > 0)
                {
                    result.Clear();
                    result.Add("VPP修改变更 : " + _atomName + "\n");
                    result.AddRange(resultstrs);

                    var modifStr = "";
                    result.Foreach(x => modifStr += x + "\n");

                    ServiceManager.Instance?.GetService<ILoggerService>().OperationLog.WriteOperationLog(
                        TranslateHelper.Translate("Atom"), 
                        "修改 " + _atomName, modifStr);
                }
                
                // The caller's maps are emptied here, so a caller that compares again must rebuild
                // them with GenRecordMap first.
                if (!showOnUi)
                {
                    dictRcord1.Clear();
                    dictRcord2.Clear();
                }
                Remove.Clear();
                Add.Clear();
                Modify.Clear();
                ScriptDiff.Clear();
                return result;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.Message);
                return new List<string>();
            }
        }

        /// <summary>
        /// Depth-first walk that adds each node as parentPath + "/" + name with its text, parent
        /// before children; a node with UseInDiff false is skipped along with its whole subtree.
        /// Starting from ".", a node A with child B gives "./A" and then "./A/B". Two siblings with
        /// the same name, or a path already in the map, make Dictionary.Add throw.
        /// </summary>
        public void GenRecordMap(string parentPath, ReflectionRecord record, ref Dictionary<string, string> recordMap)
        {
            var nodes = record.Nodes;
            foreach (var node in nodes)
            {
                if (!node.UseInDiff) { continue; }
                var path = parentPath + "/" + node.Name;
                recordMap.Add(path, node.Text);
                GenRecordMap(path, node, ref recordMap);
            }
        }

        /// <summary>
        /// Paths only in dictOld go to Remove, paths only in dictNew go to Add, and shared paths
        /// with different text go to Modify as "old =&gt; new", for example "5 =&gt; 7". Remove and
        /// Add skip any path that begins with one already listed, so once "./A" is listed, a later
        /// "./A/B" is left out. Modify has no such filter.
        /// </summary>
        public void CompareDictionaries(Dictionary<string, string> dictOld, Dictionary<string, string> dictNew,
                                                out Dictionary<string, string> Remove,
                                                out Dictionary<string, string> Add,
                                                out Dictionary<string, string> Modify)
        {
            Remove = new Dictionary<string, string>();
            Add = new Dictionary<string, string>();
            Modify = new Dictionary<string, string>();
            foreach (var oldkv in dictOld)
            {
                if (!dictNew.ContainsKey(oldkv.Key))
                {
                    if (IsNotAddKey(Remove.Keys, oldkv.Key) == false)
                    {
                        Remove[oldkv.Key] = oldkv.Value;
                    }
                }
                else
                {
                    if (oldkv.Value != dictNew[oldkv.Key])
                    {
                        Modify[oldkv.Key] = dictOld[oldkv.Key] + " => " + dictNew[oldkv.Key];
                    }
                }
            }

            foreach (var newkv in dictNew)
            {
                if (!dictOld.ContainsKey(newkv.Key))
                {
                    if (IsNotAddKey(Add.Keys, newkv.Key) == false)
                    {
                        Add[newkv.Key] = newkv.Value;
                    }
                }
            }
        }

        /// <summary>
        /// True when key begins with any entry of currentKeys; an empty collection gives false.
        /// </summary>
        private bool IsNotAddKey(IEnumerable<string> currentKeys, string key)
        {
            var isNotAdd = false;
            foreach (var k in currentKeys)
            {
                if (key.StartsWith(k))
                {
                    isNotAdd = true;
                    break;
                }
            }
            return isNotAdd;

        }

        /// <summary>
        /// Splits text on '+'. The last piece is kept without a leading "Tools". Each earlier piece
        /// that splits on '=' into exactly two parts with a "[" in the left part adds that left
        /// part, also without "Tools", followed by "&gt;". Other pieces add nothing.
        /// "Tools[0]=X+Name" gives "[0]&gt;Name", and empty text gives an empty string.
        /// </summary>
        public static string GetModifyStr(string text)
        {
            var arry = (text.Split('+'));
            string result = string.Empty;
            int i = 1;
            foreach( var s in arry)
            {
                if(i == arry.Count())
                {
                    string result1 = s;

                    if (s.StartsWith("Tools")) 
                    {
                       result1 = s.Substring(5,s.Length - 5);
                    }

                    result += result1;
                }
                else
                {
                    var result2 = (s.Split('='));
                    if (result2.Count() == 2)
                    {
                        if(result2[0].Contains("[")) 
                        {
                            string result1 = result2[0];

                            if (result2[0].StartsWith("Tools"))
                            {
                                result1 = result2[0].Substring(5,result2[0].Length - 5);
                            }

                            result += result1 + ">";
                        }
                        else
                        {
                            if(result2[1].Split('.').LastOrDefault() + ">" == "CogToolCollection")
                            { continue; }
                        }
                    }
                }
                i++;
            }

            return result;
        }
    }
}
