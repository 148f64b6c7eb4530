/*
 * Holds the state of a window that compares two loaded records, a left one and a right one, and
 * drives the compare tool. The constructor starts a poller that counts "[Error]" log lines once
 * per second, then builds and initialises the tool; if that fails, the exception text is kept and
 * viewing is blocked. Setting a file name resets that side to None. LoadEvrinexLeft or
 * LoadEvrinexRight then loads it on a worker thread, sets its status and, once both sides are
 * Success, calls DoCompare. DoCompare runs the compare on a worker thread and applies the counts,
 * the result level, the text and both trees on the UI dispatcher. Dispose must be called to stop
 * the poller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using DALMELIO.CognexExt.Models.EvrinexCompare;

namespace EvrinexDifferTool
{
    public class CompareWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller here passes the property name explicitly, so the CallerMemberName default
        /// is not relied on.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Compare Logic
        public EvrinexCompareToolExternal EvrinexCompareTool { get; set; }
        private bool toolLoadSuccess = true;
        public bool ToolLoadSuccess
        {
            get => toolLoadSuccess;
            set
            {
                toolLoadSuccess = value;
                NotifyPropertyChanged("ToolLoadSuccess");
            }
        }

        private string initErrorText;
        public string InitErrorText
        {
            get => initErrorText;
            set
            {
                initErrorText = value;
                NotifyPropertyChanged("InitErrorText");
            }
        }

        private int errorCount = 0;
        public int ErrorCount
        {
            get => errorCount;
            set
            {
                errorCount = value;
                NotifyPropertyChanged("ErrorCount");
            }
        }

        /// <summary>
        /// The polling loop reads this on a worker thread; Dispose clears it, and the loop exits
        /// after its current one-second sleep.
        /// </summary>
        private bool continueCheckMessageCount = true;
        /// <summary>
        /// This is null until EvrinexCompareTool has been built, or if its construction failed. Every
        /// reader checks for null before using it.
        /// </summary>
        public ObservableCollection<string> LogMessages => EvrinexCompareTool?.LogMessages;
        public CompareWindowViewModel()
        {
            try
            {
                // The poller starts before the tool exists, so its first ticks find LogMessages
                // null and skip the count; it keeps running until Dispose clears the flag.
                Task.Run(() =>
                {
                    while (continueCheckMessageCount)
                    {
                        System.Threading.Thread.Sleep(1000);
                        // Invoke blocks the worker until the count has run on the UI thread, so
                        // ticks never overlap.
                        Application.Current.Dispatcher.Invoke(() => 
                        {
                            if (LogMessages != null)
                            {
                                // The whole log is counted again on each tick; for example, five
                                // lines of which two start with "[Error]" give ErrorCount 2.
                                ErrorCount = LogMessages.Where(x => x.StartsWith("[Error]")).Count();
                            }
                        });                        
                    }
                });

                // An exception from the constructor, RegisterLog or Init lands in the catch below;
                // if the constructor itself throws, EvrinexCompareTool stays null.
                EvrinexCompareTool = new EvrinexCompareToolExternal("");
                EvrinexCompareTool.RegisterLog(Application.Current.Dispatcher);
                EvrinexCompareTool.Init();
            }
            catch (Exception e)
            {
                // A failed start leaves the window open with the exception text. Clearing
                // toolblockInitResult keeps CanViewEvrinex false for the rest of the session.
                InitErrorText = e.ToString();
                ToolLoadSuccess = false;
                toolblockInitResult = false;
            }
        }

        /// <summary>
        /// The class does not implement IDisposable, so the owner has to call this; the tool is
        /// null-checked because a failed constructor may leave it unset.
        /// </summary>
        public void Dispose()
        {
            continueCheckMessageCount = false;
            EvrinexCompareTool?.Dispose();
        }


        /// <summary>
        /// These hold each side's record after a load and are replaced by the compare's result
        /// trees in DoCompare.
        /// </summary>
        public ReflectionRecord EVRINEXLeft { get; set; }
        public ReflectionRecord EVRINEXRight { get; set; }

        /// <summary>
        /// These are plain auto-properties; UpdateResultTree raises their change notifications by
        /// hand.
        /// </summary>
        public List<ReflectionRecord> LeftItemSource { get; set; }

        public List<ReflectionRecord> RightItemSource { get; set; }
        private RecordLoadStatus leftLoadStatus = RecordLoadStatus.None;
        public RecordLoadStatus LeftLoadStatus
        {
            get => leftLoadStatus;
            set
            {
                leftLoadStatus = value;
                // CanCompare and CanViewEvrinex are computed from the two statuses, and assigning
                // them only raises their notifications, so every status change refreshes both
                // bindings.
                CanCompare = true;
                CanViewEvrinex = true;
                NotifyPropertyChanged("LeftLoadStatus");
            }
        }

        private RecordLoadStatus rightLoadStatus = RecordLoadStatus.None;
        public RecordLoadStatus RightLoadStatus
        {
            get => rightLoadStatus;
            set
            {
                rightLoadStatus = value;
                CanCompare = true;
                CanViewEvrinex = true;
                NotifyPropertyChanged("RightLoadStatus");
            }
        }

        private string evrinexLeftFileName;
        public string EvrinexLeftFileName 
        { 
            get => evrinexLeftFileName;
            set
            {
                // Only a different path resets the side to None, which blocks comparing until that
                // side is loaded again; assigning the same path keeps the loaded state.
                if (value != evrinexLeftFileName)
                {
                    evrinexLeftFileName = value;
                    NotifyPropertyChanged("EvrinexLeftFileName");
                    LeftLoadStatus = RecordLoadStatus.None;
                }
            }
        }
        private string evrinexRightFileName;
        public string EvrinexRightFileName
        {
            get => evrinexRightFileName;
            set
            {
                if (value != evrinexRightFileName)
                {
                    evrinexRightFileName = value;
                    NotifyPropertyChanged("EvrinexRightFileName");
                    RightLoadStatus = RecordLoadStatus.None;
                }
            }
        }

        /// <summary>
        /// This is true only while both sides are Success. A None or LoadError on either side disables
        /// comparing.
        /// </summary>
        public bool CanCompare 
        { 
            get => LeftLoadStatus == RecordLoadStatus.Success && RightLoadStatus == RecordLoadStatus.Success; 
            // The assigned value is discarded; the setter exists only to raise the change
            // notification.
            set{
                NotifyPropertyChanged("CanCompare");
            } 
        }

        public bool CanViewEvrinex
        {
            // This needs at least one loaded side and a tool that initialised. Example: left
            // Success, right LoadError and a good init give true here, while CanCompare is false.
            get => (LeftLoadStatus == RecordLoadStatus.Success || RightLoadStatus == RecordLoadStatus.Success) && toolblockInitResult;
            set
            {
                NotifyPropertyChanged("CanViewEvrinex");
            }
        }

        /// <summary>
        /// Starts true and is cleared by LoadEvrinexLeft, LoadEvrinexRight or DoCompare.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Cleared only by the constructor's catch and never set back to true.
        /// </summary>
        private bool toolblockInitResult = true;

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                NotifyPropertyChanged("IsLoading");
            }
        }

        private string loadingText;
        public string LoadingText
        {
            get => loadingText;
            set 
            { 
                loadingText = value; 
                NotifyPropertyChanged("LoadingText");
            }
        }

        private CompareResultLevel cpLevel;
        /// <summary>
        /// 两个VPP比较的结果状态发生改变时进行刷新
        /// </summary>
        public CompareResultLevel CpLevel
        {
            get => cpLevel;
            set
            {
                cpLevel = value;
                NotifyPropertyChanged("CpLevel");
            }
        }

        private int addNumber;
        /// <summary>
        ///  新增工具数量
        /// </summary>
        public int AddNumber
        {
            get => addNumber; set
            {
                addNumber = value;
                NotifyPropertyChanged("AddNumber");
            }
        }
        private int removeNumber;
        /// <summary>
        ///  删除工具数量
        /// </summary>
        public int RemoveNumber
        {
            get => removeNumber; set
            {
                removeNumber = value;
                NotifyPropertyChanged("RemoveNumber");
            }
        }
        private int changedNumber;
        /// <summary>
        ///  修改工具数量
        /// </summary>
        public int ChangedNumber
        {
            get => changedNumber; set
            {
                changedNumber = value;
                NotifyPropertyChanged("ChangedNumber");
            }
        }
        private int scriptChangedNumber;
        /// <summary>
        ///  脚本修改数量
        /// </summary>
        public int ScriptChangedNumber
        {
            get => scriptChangedNumber; set
            {
                scriptChangedNumber = value;
                NotifyPropertyChanged("ScriptChangedNumber");
            }
        }

        private string compareText;
        public string CompareText
        {
            get => compareText; set
            {
                compareText = value;
                NotifyPropertyChanged("CompareText");
            }
        }

        private bool compareResultVisible = false;
        public bool CompareResultVisible 
        {
            get => compareResultVisible; set
            {
                compareResultVisible = value;
                NotifyPropertyChanged("CompareResultVisible");
            } 
        }

        private bool autoExpandCB = true;
        public bool AutoExpandCB
        {
            get => autoExpandCB; set
            {
                autoExpandCB = value;

                // Changing the option reruns the whole compare when both sides are loaded, so the
                // trees are rebuilt and expanded under the new setting.
                if (CanCompare)
                {
                    DoCompare();
                }
                

                NotifyPropertyChanged("AutoExpandCB");
            }
        }
        private bool onlyShowDiff = false;
        public bool OnlyShowDiff 
        {
            get => onlyShowDiff; set
            {
                onlyShowDiff = value;

                // This static flag is shared by every ActionToVisibilityConverter instance, and it
                // is set before the compare reruns, so the rebuilt trees are filtered with the new
                // value.
                EvrinexDifferTool.Resources.ActionToVisibilityConverter.VisibleByAction = value;

                if (CanCompare)
                {
                    DoCompare();
                }

                NotifyPropertyChanged("OnlyShowDiff");
            } 
        }
        private bool leftExpand = false;
        public bool LeftExpand
        {
            get => leftExpand;
            set
            {
                leftExpand = value;
                // Passes the new value to the current left record; nothing happens while no record
                // is loaded.
                EVRINEXLeft?.Expand_Fold_Down(value);
                NotifyPropertyChanged("LeftExpand");
            }
        }
        private bool rightExpand = false;
        public bool RightExpand
        {
            get => rightExpand;
            set
            {
                rightExpand = value;
                EVRINEXRight?.Expand_Fold_Down(value);
                NotifyPropertyChanged("RightExpand");
            }
        }
        /// <summary>
        /// Returns to the caller at the first await. The load, the status update, the tree refresh
        /// and any compare all run on a worker thread, and an exception there is shown in a message
        /// box.
        /// </summary>
        public async void LoadEvrinexLeft()
        {
            IsLoading = true;
            LoadingText = "正在读取VPP...";
            await Task.Run(() => 
            {
                try
                {
                    // A failed load still replaces EVRINEXLeft with record1 and refreshes the
                    // tree; only the status becomes LoadError, which keeps CanCompare false.
                    bool loadResult = EvrinexCompareTool.LoadToolBlock1(EvrinexLeftFileName, out string msg);
                    IsLoading = false;
                    LeftLoadStatus = loadResult ? RecordLoadStatus.Success : RecordLoadStatus.LoadError;
                    EVRINEXLeft = EvrinexCompareTool.record1;
                    UpdateResultTree();
                    // Compares at once if the right side is already Success, for example when the
                    // left file is loaded second.
                    if (CanCompare)
                    {
                        DoCompare();
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());

                }
            });
        }

        /// <summary>
        /// Mirrors LoadEvrinexLeft for the right side, using LoadToolBlock2 and record2.
        /// </summary>
        public async void LoadEvrinexRight()
        {
            IsLoading = true;
            LoadingText = "正在读取VPP...";

            await Task.Run(() => 
            {
                try
                {
                    bool loadResult = EvrinexCompareTool.LoadToolBlock2(EvrinexRightFileName, out string msg);
                    IsLoading = false;
                    RightLoadStatus = loadResult ? RecordLoadStatus.Success : RecordLoadStatus.LoadError;
                    EVRINEXRight = EvrinexCompareTool.record2;
                    UpdateResultTree();
                    if (CanCompare)
                    {
                        DoCompare();
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
                
            });
        }

        /// <summary>
        /// Returns before the compare finishes. Compare runs on a worker thread, and its results
        /// are applied inside a synchronous dispatcher Invoke, so the finally clears IsLoading only
        /// after the UI update. If Compare or the update throws, nothing is shown, but IsLoading
        /// still goes false.
        /// </summary>
        public void DoCompare()
        {
            IsLoading = true;
            LoadingText = "正在对比中...";
            Task.Run(() =>
            {
                try
                {
                    try
                    {
                        // Item1 and Item2 are the left and right result trees; Item4 holds four
                        // counters in the order added, removed, changed, script changed.
                        var records = EvrinexCompareTool.Compare(out string msg, true);
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            var sts = records.Item4;
                            // Without counters, the level, the counts and the text keep their
                            // previous values, but the trees below are still replaced.
                            if (sts != null)
                            {

                                int add = sts[0];
                                int remove = sts[1];
                                int changed = sts[2];
                                int scriptChanged = sts[3];
                                AddNumber = add;
                                RemoveNumber = remove;
                                ChangedNumber = changed;
                                ScriptChangedNumber = scriptChanged;

                                // Example: counts 2, 0, 1, 0 sum to 3 and give Different; all
                                // zeros give Same.
                                CpLevel = CompareResultLevel.Same;
                                if (add + remove + changed + scriptChanged > 0)
                                {
                                    CpLevel = CompareResultLevel.Different;
                                }

                                if (records.Item1 != null)
                                {
                                    // The "Tools" node is searched in the left-hand tree (Item1),
                                    // where the compare marks the tools the right block lacks.
                                    var toolItem = records.Item1.Nodes.FirstOrDefault(x => x.Name == "Tools");
                                    if (toolItem != null)
                                    {
                                        // 如果全部都是删除状态，则认为是总体完全不同
                                        var nochanges = toolItem.Nodes.Any(x => x.DiffAction != ReflectionRecordDiffAction.Remove);
                                        if (!nochanges)
                                        {
                                            CpLevel = CompareResultLevel.TotallyDifferent;
                                        }
                                    }
                                }

                                // This runs after the level is final, so the text matches it.
                                UpdateCompareText();
                            }


                            EVRINEXLeft = records.Item1;
                            EVRINEXRight = records.Item2;

                            // Rebinds both trees to the new result roots before expansion is
                            // applied.
                            UpdateResultTree();


                            // With auto-expand off, both trees are folded; with it on,
                            // Expand_Down_IfActionChanged is applied to each tree.
                            if (!AutoExpandCB)
                            {

                                EVRINEXLeft?.Expand_Fold_Down(false);
                                EVRINEXRight?.Expand_Fold_Down(false);
                            }
                            else
                            {
                                EVRINEXLeft?.Expand_Down_IfActionChanged();
                                EVRINEXRight?.Expand_Down_IfActionChanged();
                            }

                        });
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            });
        }


        /// <summary>
        /// Both sources are set to null and announced first, so the bound controls see a different
        /// value and rebuild even when the new Nodes list is the same instance as before.
        /// </summary>
        public void UpdateResultTree()
        {
            LeftItemSource = null;
            RightItemSource = null;
            NotifyPropertyChanged("LeftItemSource");
            NotifyPropertyChanged("RightItemSource");

            // A side with no record binds null.
            LeftItemSource = EVRINEXLeft?.Nodes;
            RightItemSource = EVRINEXRight?.Nodes;

            NotifyPropertyChanged("LeftItemSource");
            NotifyPropertyChanged("RightItemSource");

        }
        /// <summary>
        /// Reads the backing field cpLevel. For any other level, CompareText keeps its old text,
        /// yet the result area is still made visible.
        /// </summary>
        public void UpdateCompareText()
        {
            if (cpLevel == CompareResultLevel.Same)
            {
                CompareText = "两个VPP完全相同";
            }
            else if (cpLevel == CompareResultLevel.Different)
            {
                CompareText = $"两个VPP有差异 : 新增工具（{AddNumber} 项）,  删除工具（{RemoveNumber} 项）,  工具修改（{ChangedNumber} 处）,  脚本修改（{ScriptChangedNumber} 处）";
            }
            else if (cpLevel == CompareResultLevel.TotallyDifferent)
            {
                CompareText = "两个VPP完全不同";
            }
            CompareResultVisible = true;

        }
        #endregion
    }
}
