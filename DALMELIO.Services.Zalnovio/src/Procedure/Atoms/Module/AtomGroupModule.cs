/*
 * Wraps a nested flow page, the group page, so it runs as a single atom in its owning flow. A run
 * follows one path. DoRun takes a lock in RunGroup, and each pass pushes input references into the
 * referenced data service, starts the runner, and copies referenced results back to this atom's
 * outputs. Passes repeat until canContinueRun says stop, and UpdateRunningState then turns inner
 * ERROR or NA states into this atom's result. OnAdded and OnDeleted move the group page's file in
 * and out of a Temp\Removed backup folder and hook or unhook the page and service handlers. In
 * Dynamic mode, a matching SwitchRecipeSignal from the global signal service imports another group
 * file into the same page.
 */
using HslCommunication.LogNet;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Services.Zalnovio.GlobalSignal;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Module
{
    /// <summary>
    /// 模组
    /// </summary>
    public class AtomGroupModule : AtomTimeConsumingBase, IAtomGroup
    {
        #region Field
        /// <summary>
        /// Executes the atoms of the group page. Validate hands it the page through PreBuild before
        /// calling its Validate, RunGroup calls its Start once per pass, and Stop calls its Stop.
        /// Its Atoms list is what CleanValidateResult and UpdateRunningState walk.
        /// </summary>
        public readonly GroupModuleRunner runner = new GroupModuleRunner();
        /// <summary>
        /// Set only while GlobalSignalService_SignalTriggered handles a matching recipe switch, and
        /// reset to null right after FinishSwitch. The SwitchRecipeSignal property therefore
        /// returns a value only during that window.
        /// </summary>
        private SwitchRecipeSignal _switchRecipeSignal;
        /// <summary>
        /// Starts signaled. In Dynamic mode DoRun blocks on it before each run, so while it is
        /// reset no dynamic run can begin.
        /// </summary>
        private ManualResetEvent _dynamicImportResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Starts signaled. DoRun resets it for the length of a Dynamic-mode run and sets it again
        /// in its finally block, so it is signaled whenever no dynamic run is in progress.
        /// </summary>
        private ManualResetEvent _dynamicRunResetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Serializes RunGroup so only one pass sequence of this group runs at a time. RunGroup
        /// waits for it at most 3000 ms before giving up.
        /// </summary>
        private object _runGroupLocker = new object();
        private IGlobalSignalService _globalSignalService;
        /// <summary>
        /// True on both the source and the copy while Clone runs. SetDefaultOutputItems reads it so
        /// an empty copy page does not get its own start atom.
        /// </summary>
        private bool _isCloneing;
        private RunningStatus _groupRunningStatus = RunningStatus.STOPPED;
        #endregion Field

        public AtomGroupModule()
        {
            _globalSignalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            // Removing before adding keeps this handler attached at most once per instance, the
            // same pattern OnAdded repeats.
            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
            _globalSignalService.SignalTriggered += GlobalSignalService_SignalTriggered;
        }

        #region Properity
        public SwitchRecipeSignal SwitchRecipeSignal { get => _switchRecipeSignal; }
        public ManualResetEvent DynamicRunResetEvent { get => _dynamicRunResetEvent; }
        public ManualResetEvent DynamicImportResetEvent { get => _dynamicImportResetEvent; }
        public event EventHandler<RunningStatus> GroupRunningStatusChanged;
        public event EventHandler<string> PasswordChanged;
        public AtomSettingGroupModule MySetting { get; set; }
        /// <summary>
        /// Reading tolerates a missing setting and yields null, but writing needs MySetting to
        /// exist. Setting a value does not raise PasswordChanged; RaisePasswordChanged does that
        /// separately.
        /// </summary>
        public string Password
        {
            get => MySetting?.GroupPassword;
            set => MySetting.GroupPassword = value;
        }
        /// <summary>
        /// Every assignment raises GroupRunningStatusChanged, even when the new value equals the
        /// old one.
        /// </summary>
        public RunningStatus GroupRunningStatus
        {
            get => _groupRunningStatus;
            set
            {
                _groupRunningStatus = value;
                GroupRunningStatusChanged?.Invoke(this, _groupRunningStatus);
            }
        }
        /// <summary>
        /// Set by ZALNOVIO_StatusChanged when the service enters LOADING or PAUSE. canContinueRun
        /// then ends the loop, and RunGroup clears the flag both before the first pass and in its
        /// finally block.
        /// </summary>
        public bool ZalnovioStatusChangedFlag { get; set; } = false;
        /// <summary>
        /// Set by Stop and read by canContinueRun between passes. RunGroup clears it at start and
        /// end, so a stop only affects the run in progress.
        /// </summary>
        public bool IsManuelStopFlag { get; set; } = false;
        /// <summary>
        /// Set by Start for a manual run and cleared in RunGroup's finally block.
        /// </summary>
        public bool IsManualStartFlag { get; set; } = false;
        protected override bool ValidateAvailableAtoms => false;
        /// <summary>
        /// 是否正在Clone其他模组
        /// Clone时，仅需要复制数据到子Flow中，模组接口的输出，不要添加到子页面中
        /// </summary>
        public bool IsCloning { get => _isCloneing; }
        #endregion

        #region Method

        /// <summary>
        /// Builds a copy in order. GroupDoClone copies tool, ids and non-page settings,
        /// DoSettingClone copies the setting into the copy, and the copy's result and output item
        /// ids are then renewed. Both instances carry the cloning flag for the whole sequence, and
        /// the finally block clears it even when a step throws.
        /// </summary>
        public override IAtom Clone()
        {
            // The copy's constructor already subscribes the copy to the global signal service.
            AtomGroupModule cloned = new AtomGroupModule();

            try
            {
                this._isCloneing = true;
                cloned._isCloneing = true;

                GroupDoClone(cloned);

                this.MySetting.DoSettingClone(cloned);
                cloned.UpdateCommonResultsId();
                cloned.UpdateOutputItemsId();

            }
            finally
            {
                cloned._isCloneing = false;
                this._isCloneing = false;
            }

            return cloned;
        }

        /// <summary>
        /// Registers the atom once it is placed in a flow. If the group page file is missing, a
        /// backup with the page name in the Temp\Removed folder, as written by OnDeleted, is moved
        /// back first. Only then is the page added to the page set, so the page can load its atoms
        /// from that file.
        /// </summary>
        public override void OnAdded()
        {
            if (!File.Exists(MySetting.FlowPageFilePath))
            {
                //看是否存在模组是否在Removed里面，有的话恢复过来。
                var removedFolder = ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder + @"\Temp\Removed\Config\FlowAndTool\Flow\GroupFlow\";
                var removedPath = removedFolder + MySetting.FlowPageName + ".groupflow";
                if (Directory.Exists(removedFolder))
                {
                    //移动文件
                    if (File.Exists(removedPath))
                    {
                        // The target path is known not to exist here, so File.Move does not
                        // collide with an existing file.
                        File.Move(removedPath, MySetting.FlowPageFilePath);
                    }
                }
            }

            // Makes the group page a child of the global flow page set; OnDeleted removes it
            // again.
            MySetting.AddChildPageToFlowPageSet();

            // OnDeleted and Dispose are the places that detach this handler again.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += ZALNOVIO_StatusChanged;

            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
            _globalSignalService.SignalTriggered += GlobalSignalService_SignalTriggered;
        }

        /// <summary>
        /// Reverses OnAdded. It clears cached validation results, moves the page file into the
        /// Removed backup folder, unhooks the page and runner handlers, removes the page from the
        /// set, and detaches both service handlers.
        /// </summary>
        public override void OnDeleted()
        {
            //清除连线的缓存信息
            CleanValidateResult();

            if (File.Exists(MySetting.FlowPageFilePath))
            {
                //删除的文件先备份
                var removedFolder = ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder + @"\Temp\Removed\Config\FlowAndTool\Flow\GroupFlow\";
                var removedPath = removedFolder + MySetting.FlowPageName + ".groupflow";
                if (!Directory.Exists(removedFolder))
                {
                    Directory.CreateDirectory(removedFolder);
                }
                // The flow file is moved, not deleted, so OnAdded can restore it. An older backup
                // with the same name is replaced.
                if (File.Exists(removedPath))
                {
                    File.Delete(removedPath);
                }
                File.Move(MySetting.FlowPageFilePath, removedPath);
            }

            IFlowPage page = GetGroupFlowPage();
            IFlowPageSet set = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;
            // Handlers are only detached while the page is still in the set, so a second OnDeleted
            // changes nothing here.
            if (set.ChildPages.Contains(page))
            {
                page.ConnectorsChanged -= runner.MyGroupFlowPage_ConnectorsChanged;
                page.AtomsChanged -= MySetting.MyGroupFlowPage_AtomsChanged;
                BackgroundEnumChanged -= runner.MyAtom_BackgroundEnumChanged;
                set.ChildPages.Remove(page);
            }


            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZALNOVIO_StatusChanged;

            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
        }

        protected override void CreateSetting()
        {
            // MySetting and the base Setting point to the same object, so changes through either
            // are shared.
            this.MySetting = new AtomSettingGroupModule(this);
            this.Setting = MySetting;
        }

        /// <summary>
        /// Rebuilds the output items from scratch, one per entry in RefItemOutputs with that
        /// entry's name and type. RefItemOutputs_NotifyChanged calls it again whenever that list
        /// changes.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            ResetOutputItems();
            foreach (RefInputItem item in MySetting.RefItemOutputs)
            {
                AddOutputItem(item.Name, false, item.Type);
            }

            // A new, empty group page gets an Auto.GroupStart atom. A copy skips this because its
            // page is filled from the source. The undo history is cleared afterwards, so adding
            // the start atom cannot be undone.
            if (MySetting.MyGroupFlowPage.Atoms.Count == 0 && !_isCloneing)
            {
                ToolInfo toolInfo = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Auto.GroupStart");
                int canvasHeight = ResourceManager.GetValue<int>("DiagramDesigner", "CanvasWidth", 19200);
                int canvasWidth = ResourceManager.GetValue<int>("DiagramDesigner", "CanvasHeight", 10800);
                // With the default values, canvasWidth is 10800 and canvasHeight is 19200, so the
                // start atom is placed at 5400 + 250 = 5650 and 9600 + 20 = 9620.
                MySetting.MyGroupFlowPage.AddAtom(toolInfo, canvasWidth / 2 + 250, canvasHeight / 2 + 20);
                MySetting.MyGroupFlowPage.UndoRedoClear();
            }
        }

        /// <summary>
        /// Clears this atom's own validation results first, then those of every atom the runner
        /// currently holds.
        /// </summary>
        public override void CleanValidateResult()
        {
            base.CleanValidateResult();

            foreach (var atom in runner?.Atoms)
            {
                atom.CleanValidateResult();
            }
        }

        /// <summary>
        /// In Dynamic mode a run first waits for any import to finish and marks itself as running
        /// by resetting the run event. The finally block sets that event again even when RunGroup
        /// throws. The result is OK only when UpdateRunningState finds no inner atom in ERROR or
        /// NA.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            try
            {
                if (MySetting.GroupMode == GroupMode.Dynamic)
                {
                    _dynamicImportResetEvent.WaitOne();
                    _dynamicRunResetEvent.Reset();
                }
                ChangeRunningStatus(RunningStatus.RUNNING);

                RunGroup();

                if (UpdateRunningState())
                {
                    ChangeRunningStatus(RunningStatus.STOPPED);
                    return AtomStatus.OK;
                }

                ChangeRunningStatus(RunningStatus.STOPPED);
                return AtomStatus.ERROR;
            }
            finally
            {
                if (MySetting.GroupMode == GroupMode.Dynamic)
                {
                    _dynamicRunResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Starts from fresh validation results, then ANDs in the base check, the input and output
        /// reference checks and the loop settings. Every failing check adds its own build message
        /// instead of stopping early, so all problems are reported in one pass.
        /// </summary>
        public override bool Validate()
        {
            CleanValidateResult();
            bool success = base.Validate();

            success &= ValidateRefItems(MySetting.RefItemsInputs, true);
            success &= ValidateRefItems(MySetting.RefItemOutputs, false);

            if (!MySetting.ValidateRefItem(MySetting.EnableLoop))
            {
                success = false;
                AppendBuildMessage("0x00C00011", TranslateHelper.Translate("Atom.RefItem.Invalid") ?? "", InfoType.Error);
            }

            if (!MySetting.ValidateRefItem(MySetting.LoopNum))
            {
                success = false;
                AppendBuildMessage("0x00C00012", " " + TranslateHelper.Translate("Atom.RefItem.Invalid"), InfoType.Error);
            }

            // SelectedRecipe is checked only in Dynamic mode. There it decides which recipe switch
            // GlobalSignalService_SignalTriggered reacts to.
            if (MySetting.GroupMode == GroupMode.Dynamic && !MySetting.ValidateRefItem(MySetting.SelectedRecipe))
            {
                success = false;
                AppendBuildMessage("0x00C00013", TranslateHelper.Translate("Atom.RefItem.Invalid") ?? "", InfoType.Error);
            }

            // The group shows LOADING while the inner flow is pre-built and validated, and STOPPED
            // once that is done.
            ChangeRunningStatus(RunningStatus.LOADING);

            /*
             * 後端會使用clone的方式來提早發現模組內部錯誤。
             * 大部分的clone流程都遵照復刻原流程設計，
             * 兩者流程的對象，不僅參考相同，且Flow的相關狀態皆會牽動到本體。
             * PreBuild輸出的atoms參考list，必須要做clone，保證內部錯誤檢查的安全性。
             */
            runner.PreBuild(GetGroupFlowPage());
            if (!runner.Validate())
            {
                // An inner failure also sets this atom's status to NA, not only the return value.
                this.Status = AtomStatus.NA;
                success = false;
            }
            ChangeRunningStatus(RunningStatus.STOPPED);

            return success;
        }
        #endregion Method

        #region Private Method
        /// <summary>
        /// Checks input references against the page that owns this module and output references
        /// against the group page itself. On pages that are not IAlgoFlow, a reference to an atom
        /// item must name a parent atom found among the atoms available before this module. For
        /// example, an atom id whose parent id is not in pre adds error 0x00460005. Algo flows get
        /// only the basic ValidateRefItem check.
        /// </summary>
        private bool ValidateRefItems(NotifyList<RefInputItem> items, bool isInput)
        {
            bool success = true;
            IFlowPageService flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            IFlowPage page = null;
            if (isInput)
            {
                page = flowPageService.FlowPageSet.GetOwnerPage(this);
            }
            else
            {
                page = MySetting.MyGroupFlowPage;
            }

            // Stays empty for algo flows, where the parent lookup below is skipped anyway.
            IList<IAtom> pre = new List<IAtom>();
            if (page is not IAlgoFlow)
            {
                pre = FlowPage.GetAvailableAtoms(page, this, false);
            }

            foreach (RefInputItem item in items)
            {
                if (!MySetting.ValidateRefItem(item.Item))
                {
                    string itemName = string.IsNullOrEmpty(item.Name) ? "<Null>" : TranslateHelper.Translate(item.Name);
                    string existsMessage = TranslateHelper.GetTranslation("ErrorList.Build.AtomRefError", this.DisplayName, itemName);
                    AppendBuildMessage("0x00460005", existsMessage, InfoType.Error);
                    success = false;
                }
                else
                {
                    if (page is not IAlgoFlow)
                    {
                        string id = MySetting.GetReference(item.Item);
                        // Only atom ids go through the reachability check. Null references and ids
                        // of other types pass once ValidateRefItem accepts them.
                        if (id != null && IDHelper.GetIdType(id) == IdType.Atom)
                        {
                            if (IDHelper.ExtractParentId(id, out string parentId))
                            {
                                if (pre.Any(x => x.Id == parentId) == false)
                                {
                                    string itemName = string.IsNullOrEmpty(item.Name) ? "<Null>" : TranslateHelper.Translate(item.Name);
                                    string existsMessage = TranslateHelper.GetTranslation("ErrorList.Build.AtomRefError", this.DisplayName, itemName);
                                    AppendBuildMessage("0x00460005", existsMessage, InfoType.Error);
                                    success = false;
                                }
                            }
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Sets only a flag. The loop in RunGroup reads it between passes, so a pass already
        /// started runs to its end.
        /// </summary>
        private void ZALNOVIO_StatusChanged(object sender, EventArgs e)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService.Status == RunningStatus.LOADING || zalnovioService.Status == RunningStatus.PAUSE)
            {
                ZalnovioStatusChangedFlag = true;
            }
        }

        /// <summary>
        /// Handler for change notifications on the output reference list; it rebuilds the output
        /// items to match the list.
        /// </summary>
        private void RefItemOutputs_NotifyChanged(object sender, EventArgs e)
        {
            SetDefaultOutputItems();
        }

        /// <summary>
        /// Acts only when the atom is enabled, in Dynamic mode, for a SwitchRecipeSignal whose
        /// template contains the recipe item this module references. If the selected group file
        /// exists, it is imported into the group page. Otherwise an error is added to the signal,
        /// logged, and sent to the messenger. In both cases FinishSwitch is called with this
        /// module's id and the stored signal is cleared.
        /// </summary>
        private void GlobalSignalService_SignalTriggered(object sender, NotifyEventArgs<IGlobalSignal> e)
        {
            if (IsEnabled == true && MySetting.GroupMode == GroupMode.Dynamic)
            {
                SwitchRecipeSignal signal = e.Instance as SwitchRecipeSignal;
                if (signal != null)
                {
                    string templateId = signal.TemplateID;
                    // Templates are matched by id. An unknown template id gives null, and the
                    // signal is ignored.
                    IRecipeTemplate recipeTemplate = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(t => t.Id == templateId);
                    string sourceId = MySetting.GetReference(MySetting.SelectedRecipe);
                    if (recipeTemplate != null && recipeTemplate.Items.Any(i => i.Id == sourceId))
                    {
                        _switchRecipeSignal = signal;
                        string fileName = MySetting.GetSelectedGroupModulePath();
                        if (File.Exists(fileName))
                        {
                            //Import模组如果失败，GUI上是无法Dispose掉的，所以需要注册在GlobalSignalService.Dispose中
                            List<IDisposable> disposables = new List<IDisposable>();
                            foreach (var atom in MySetting.MyGroupFlowPage.Atoms)
                            {
                                if (atom is IDisposable disposable)
                                {
                                    disposables.Add(disposable);
                                }
                            }
                            // The atoms currently on the page are handed over before the import
                            // replaces them.
                            ServiceManager.Instance.GetService<IGlobalSignalService>().AddToDisposeDic(templateId, disposables);

                            MySetting.DynamicImportGroup(fileName);
                        }
                        else
                        {
                            string info = TranslateHelper.GetTranslation("Atom.GroupModule.SettingWindow.DynamicImport.NoFile", false);
                            signal.AddError(this.DisplayName + ":" + info);

                            RunningLog.WriteError(VPModule.CORE, "AtomGroupModule", this.Owner, "0x00C00009", $"\"{fileName}\" is not existed");

                            ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.GetTranslation("AtomsGroup.Module", false),
                                                                                                  info,
                                                                                                  MessageType.Error,
                                                                                                  SenderType.VM);
                        }

                        signal.FinishSwitch(this.Id);
                        _switchRecipeSignal = null;
                    }
                }
            }
        }


        /// <summary>
        /// Copies tool, base info and non-page settings through a serialize and deserialize round
        /// trip; the flow page itself is left to DoSettingClone. The id and sequence the copy got
        /// from InitAtom are saved before deserialization and reapplied afterwards. In group clone
        /// mode, InitID applies them instead of SetId and Sequence.
        /// </summary>
        private void GroupDoClone(AtomGroupModule instance)
        {
            instance.Tool = this.Tool;

            instance.InitAtom(IDCache, SequenceCache);

            string id = instance.Id;
            int seq = instance.Sequence;

            XElement element = this.Serialize();
            instance.DeserializeBaseInfo(element, false, false, false, (setting, node) =>
            {
                (setting as AtomSettingGroupModule).DeserializeNonFlowPage(node);
            });

            if (GroupCloneMode == false)
            {
                instance.SetId(id);
                instance.Sequence = seq;
            }
            else
            {
                instance.InitID(id, seq);
            }
        }

        /// <summary>
        /// Collects one message per invalid output reference, and the result is true only if every
        /// item validates. An empty list gives true and an empty message.
        /// </summary>
        private bool OutputRefItemValidata(IList<IAtom> preAtoms, out string errorMessage)
        {
            bool success = true;
            errorMessage = "";
            foreach (RefInputItem item in MySetting.RefItemOutputs)
            {
                bool suc = MySetting.ValidateRefItem(item.Item);
                string sourceID = MySetting.GetReference(item.Item);
                success &= suc;
                if (!suc)
                {
                    errorMessage += CreateBuildErrorMessage(sourceID, item.Name, preAtoms, TranslateHelper.Translate("Atom.GroupModule.OutputSettingWindow.Title"));
                }
            }
            return success;
        }

        /// <summary>
        /// Same scheme as OutputRefItemValidata, applied to the input references with the input
        /// window title in each message.
        /// </summary>
        private bool InputRefItemValidata(IList<IAtom> preAtoms, out string errorMessage)
        {
            bool success = true;
            errorMessage = "";
            foreach (RefInputItem item in MySetting.RefItemsInputs)
            {
                bool suc = MySetting.ValidateRefItem(item.Item);
                string sourceID = MySetting.GetReference(item.Item);
                success &= suc;
                if (!suc)
                {
                    errorMessage += CreateBuildErrorMessage(sourceID, item.Name, preAtoms, TranslateHelper.Translate("Atom.GroupModule.InputSettingWindow.Title"));
                }
            }

            return success;
        }

        /// <summary>
        /// Picks the message by source id. Ids containing VAR or REC get a variable-missing or
        /// recipe-missing text. Other ids are reduced to a parent atom id and looked up in
        /// preAtoms, giving output-missing if that atom has the id in neither outputs nor common
        /// results, the type-error text if it does, or predecessor-missing if the atom is absent. A
        /// null id gives the source-null text. Each case also appends build message 0x00C00014 and
        /// returns the same text.
        /// </summary>
        private string CreateBuildErrorMessage(string sourceID, string itemName, IList<IAtom> preAtoms, string warnningTitle)
        {
            string info = string.Empty;
            if (sourceID != null)
            {
                // The VAR test runs before the REC test, so an id containing both is reported as a
                // missing variable.
                if (sourceID.Contains("VAR"))
                {
                    info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                    info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.VarNotExists"), itemName, sourceID);
                    AppendBuildMessage("0x00C00014", info, InfoType.Error);
                }
                else if (sourceID.Contains("REC"))
                {
                    info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                    info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.RecipeNotExists"), itemName, sourceID);
                    AppendBuildMessage("0x00C00014", info, InfoType.Error);
                }
                else
                {
                    IDHelper.ExtractParentId(sourceID, out string atomId);
                    IAtom preAtom = preAtoms.FirstOrDefault(x => x.Id == atomId);
                    if (preAtom != null)
                    {
                        if (preAtom.OutputItems.ContainsById(sourceID) == false && preAtom.CommonResultItems.ContainsById(sourceID) == false)
                        {
                            info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                            info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.ErrorOutputNotExists"), itemName, preAtom.DisplayName);
                            AppendBuildMessage("0x00C00014", info, InfoType.Error);
                        }
                        else
                        {
                            info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                            info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.ErrorOutputTypeError"), itemName, preAtom.DisplayName);
                            AppendBuildMessage("0x00C00014", info, InfoType.Error);
                        }
                    }
                    else
                    {
                        info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                        info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.PerAtomNotExists"), atomId, DisplayName);
                        AppendBuildMessage("0x00C00014", info, InfoType.Error);
                    }
                }
            }
            else
            {
                info = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, warnningTitle + " : " + itemName + " ");
                info += string.Format(TranslateHelper.Translate("Atom.Module.Validate.SourceIDIsNull"), itemName);
                AppendBuildMessage("0x00C00014", info, InfoType.Error);
            }

            return info;
        }

        private void ChangeRunningStatus(RunningStatus runningStatus)
        {
            this.GroupRunningStatus = runningStatus;
        }

        /// <summary>
        /// After each pass, copies each referenced output onto this module's output of the same
        /// name. Null data is still written, and it is logged only when verbose logging is enabled.
        /// </summary>
        private void UpdateOutputValue()
        {
            foreach (RefInputItem item in MySetting.RefItemOutputs)
            {
                object data = MySetting.GetReferencedData(item);
                if (data is null && InstanceLogBase.IsVerboseEnable)
                {
                    RunningLog.WriteVerbose(VPModule.ZALNOVIO, Owner, item.Id + " " + item.Name + " 模组输出 data is NULL");
                }
                this.ChangeOutputValueByName(item.Name, data);
            }
        }

        /// <summary>
        /// Removes the data items this module placed in the referenced data service earlier, then
        /// adds the current input list. Each pass therefore starts from the inputs as they are now,
        /// not from the previous pass.
        /// </summary>
        private void UpdateInputValue()
        {
            MySetting.ClearCurrentServiceDataItem();
            IReferencedDataService referencedService = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var data in MySetting.GetInputList(this))
            {
                referencedService.AddItem(data);
            }
        }

        /// <summary>
        /// Runs the inner flow at least once, then repeats while canContinueRun allows, up to the
        /// clamped loop count. Failing to get the lock within 3000 ms throws a translated
        /// exception. The finally block clears all three flags, reports STOPPED, and releases the
        /// lock only if this call took it.
        /// </summary>
        private void RunGroup()
        {
            bool success = false;
            try
            {
                // success records whether the lock was taken, so the finally block knows whether
                // Monitor.Exit may be called.
                success = Monitor.TryEnter(_runGroupLocker, 3000);
                if (!success)
                {
                    throw new Exception(TranslateHelper.Translate("Atom.GroupModule.GetLockerError"));
                }

                // Clearing these before the first pass keeps an earlier stop or status change from
                // ending this run.
                ZalnovioStatusChangedFlag = false;
                IsManuelStopFlag = false;

                int runNum = 0;
                int totalNum = getTotalLoopNum();
                // A do-while loop, so one pass always runs, even when looping is disabled or the
                // count is 1.
                do
                {
                    UpdateInputValue();

                    runner.Start();

                    UpdateOutputValue();

                    runNum++;
                } while (canContinueRun(runNum, totalNum));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ZalnovioStatusChangedFlag = false;
                IsManuelStopFlag = false;
                IsManualStartFlag = false;
                ChangeRunningStatus(RunningStatus.STOPPED);
                if (success)
                {
                    Monitor.Exit(_runGroupLocker);
                }
            }
        }

        /// <summary>
        /// Reads the LoopNum reference and clamps it to 1 through 100, logging a warning when it
        /// clamps. For example, 0 becomes 1, 250 becomes 100, and 7 stays 7. Data that is not an
        /// int gives 1.
        /// </summary>
        private int getTotalLoopNum()
        {
            var total = MySetting.GetReferencedData(MySetting.LoopNum);
            var service = ServiceManager.Instance.GetService<IZalnovioService>();
            int loopNum = 1;

            if (total is int x)
            {
                loopNum = x;
                if (loopNum < 1)
                {
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, Owner, $"{DisplayName}'s LoopNum ({loopNum}) is too small, set to {1}");
                    }
                    loopNum = 1;
                }
                else if (loopNum > 100)
                {
                    if (InstanceLogBase.IsWarningEnable)
                    {
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, Owner, $"{DisplayName}'s LoopNum ({loopNum}) is too large, set to {100}");
                    }
                    loopNum = 100;
                }
            }

            return loopNum;
        }

        /// <summary>
        /// Stops when the ZALNOVIO went to LOADING or PAUSE, on a manual stop, or when EnableLoop is not
        /// a boolean true. Otherwise it continues while runNum &lt; totalNum. With totalNum 3, the
        /// checks after runs 1 and 2 return true and the check after run 3 returns false, giving 3
        /// runs.
        /// </summary>
        private bool canContinueRun(int runNum, int totalNum)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ZALNOVIO, "GroupModule", "GroupModule canContinueRun running.");
            }
            // This flag is set by ZALNOVIO_StatusChanged from another thread and is only read between
            // iterations. A run already in progress is not interrupted by it.
            if (ZalnovioStatusChangedFlag)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ZALNOVIO, "GroupModule", "GroupModule stop due to ZALNOVIO Status Changed.");
                }
                return false;
            }

            // Stop sets this flag alongside runner.Stop, so no further pass starts after a manual
            // stop.
            if (IsManuelStopFlag)
            {
                return false;
            }

            // EnableLoop is re-read before every extra pass, so changing it during a run takes
            // effect at the next check.
            var enable = MySetting.GetReferencedData(MySetting.EnableLoop);
            if (enable is bool isEnable)
            {
                if (isEnable)
                {
                    if (runNum < totalNum)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Collects every inner atom in ERROR or NA as "[name : status], ". If any are found, the
        /// text is recorded under 0x00C00010 and false is returned. For example, a failed atom A
        /// and an unready atom B give "[A : ERROR], [B : NA], ".
        /// </summary>
        private bool UpdateRunningState()
        {
            string info = string.Empty;
            foreach (var item in runner.Atoms)
            {
                if (item.Status == AtomStatus.ERROR || item.Status == AtomStatus.NA)
                {
                    info += "[" + item.DisplayName + " : " + item.Status.ToString() + "], ";
                }
            }

            if (info != string.Empty)
            {
                SetErrorInfo("0x00C00010", info);
                return false;
            }
            return true;
        }
        #endregion Private Method

        #region Public Method

        /// <summary>
        /// Raises PasswordChanged with the current password, or with null when there is no setting.
        /// </summary>
        public void RaisePasswordChanged()
        {
            PasswordChanged?.Invoke(this, MySetting?.GroupPassword);
        }
        /// <summary>
        /// 数据相关性校验
        /// </summary>
        public bool ReferenceDataValidata(IList<IAtom> preAtoms, out string errorMessage)
        {
            bool success = true;
            errorMessage = "";

            string msg;
            success &= InputRefItemValidata(preAtoms, out msg);
            errorMessage = msg;

            string errorMsg;
            success &= OutputRefItemValidata(preAtoms, out errorMsg);
            errorMessage += errorMsg;

            return success;
        }

        /// <summary>
        /// 获取模组的输入数据
        /// </summary>
        /// <returns></returns>
        public IList<IDataItem> GetGroupInputItems()
        {
            return MySetting.GetInputList(this);
        }

        /// <summary>
        /// 获取模组的流程内所有的Atom
        /// </summary>
        /// <returns></returns>
        public IList<IAtom> GetActiveAtoms()
        {
            // Returns a new list, so callers can add or remove entries without changing the page's
            // own atom list.
            return new List<IAtom>(GetGroupFlowPage().Atoms);
        }

        /// <summary>
        /// 获取模组的流程页
        /// </summary>
        /// <returns></returns>
        public IFlowPage GetGroupFlowPage()
        {
            return MySetting.MyGroupFlowPage;
        }

        /// <summary>
        /// 运行模组
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            IsManualStartFlag = true;
            try
            {
                if (Validate())
                {
                    return Run(false, false);
                }
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x00C00015", ex.Message);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// 停止模组
        /// </summary>
        public bool Stop()
        {
            IsManuelStopFlag = true;
            runner.Stop();
            return true;
        }

        /// <summary>
        /// Detaches both service handlers and resets the group page; MySetting must be set.
        /// </summary>
        public void Dispose()
        {
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZALNOVIO_StatusChanged;
            _globalSignalService.SignalTriggered -= GlobalSignalService_SignalTriggered;
            this.MySetting.MyGroupFlowPage.Reset();
        }
        #endregion Public Method

        /// <summary>
        /// The base answer is true; derived classes can override it.
        /// </summary>
        public virtual bool OpenAsGroup()
        {
            return true;
        }

        /// <summary>
        /// Adds one item per input reference to the referenced data service. Each item's id comes
        /// from GetDataItemID, with the reference's name and type and a null value.
        /// </summary>
        public void LoadInputItems()
        {
            var items = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var item in MySetting.RefItemsInputs)
            {
                OutputItem inputItem = new OutputItem(MySetting.GetDataItemID(item, this), item.Name, false, item.Type, null);
                items.AddItem(inputItem);
            }

        }

        /// <summary>
        /// Builds a child id from this atom's id, a dash and the group sequence. For example, id X
        /// with GroupSequence 3 gives X-3 and sequence 3.
        /// </summary>
        public void GenerateIDAndSequence(out string id, out int seq)
        {
            id = string.Format("{0}{1}{2}", this.Id, '-', this.MySetting.GroupSequence);
            seq = this.MySetting.GroupSequence;
        }

        /// <summary>
        /// Builds a tree of the group's atoms. Nested containers add their own subtrees, start,
        /// signal, flow and logic atoms are left out, and every other atom becomes a Private leaf
        /// under the group node.
        /// </summary>
        public SubToolTree GetSubTools()
        {

            if (this.MySetting == null || this.MySetting.MyGroupFlowPage == null)
            {
                //vsup申请过来的TreeView对应的Module才是空的，这个可以忽略，不影响整体功能。
                return null;
            }

            SubToolTree currentTree = new SubToolTree(null, SubToolMode.Group, Id, DisplayName);
            var atoms = this.MySetting.MyGroupFlowPage.Atoms;

            foreach (var item in atoms)
            {
                // A container's subtree is re-parented under this group node, so nested groups
                // form a single tree.
                if (item is ISubToolContainer subItem)
                {
                    var subContainerTree = subItem.GetSubTools();
                    subContainerTree.Parent = currentTree;
                    currentTree.Children.Add(subContainerTree);
                }
                else if ((item is IAtomGroupStart) ||
                         (item is IAtomSignal) ||
                         (item is IAtomFlow) ||
                         (item is IAtomLogic))
                {
                    //Group Start/Signal/Flow/Logic
                    continue;
                }
                else
                {
                    SubToolTree itemTree = new SubToolTree(currentTree, SubToolMode.Private, item.Id, item.DisplayName);
                    itemTree.Parent = currentTree;
                    currentTree.Children.Add(itemTree);
                }
            }

            return currentTree;
        }
    }
}
