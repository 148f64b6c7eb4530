/*
 * Holds the settings of a group module atom: the group's input and output reference items, the
 * loop and recipe reference items, password, sync-save flag and the inner flow page that contains
 * the group's child atoms. Saving takes one of two paths. In Static mode the inner flow page goes
 * to its own file under the work folder. In Dynamic mode the whole exported atom is zipped into a
 * ".VPGrp" archive at the path referenced by SelectedRecipe and is read back from it. Import,
 * export and cloning carry the flow page inline and rewrite child atom ids as text so they belong
 * to the target atom. Dynamic import uses two reset events on the owning atom so that a load and a
 * run do not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Process;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Module
{
    /// <summary>
    /// Group settings live on an AtomGroupModule and act both as the group's input setting and as
    /// the sub-tool setting. Every load path ends by registering MyGroupFlowPage with the global
    /// flow page set.
    /// </summary>
    public class AtomSettingGroupModule : AtomInputSettingBase,IAtomGroupInputSetting,ISubToolInputSetting
    {

        /// <summary>
        /// Declared inputs of the group. GetInputList turns each one into an OutputItem, and a
        /// dynamic load accepts a file only if its inputs match these by name and type.
        /// </summary>
        public NotifyList<RefInputItem> RefItemsInputs { get; set; } = new NotifyList<RefInputItem>();
        /// <summary>
        /// Declared outputs. DeserializeGroupOutputs rebuilds them from the "OutPuts" element, and
        /// DoSettingClone retargets their RefSources entries to the clone.
        /// </summary>
        public NotifyList<RefInputItem> RefItemOutputs { get; set; } = new NotifyList<RefInputItem>();
        /// <summary>
        /// Cache filled by GetInputList. ClearCurrentServiceDataItem uses the same list to remove
        /// those items from the referenced data service.
        /// </summary>
        public List<IDataItem> InputDataItems { get; set; } = new List<IDataItem>();

        
        public Dictionary<string, ProcessSet> MyProcessSets { get; set; } = new Dictionary<string, ProcessSet>();
        public List<IAtomSignal> MyAtomSignals { get; set; } = new List<IAtomSignal>();

        /// <summary>
        /// 自定义工具执行流程页
        /// </summary>
        public GroupFlowPage MyGroupFlowPage { get; set; }

        /// <summary>
        /// 是否启用循环功能
        /// </summary>
        public RefItemBase EnableLoop { get; set; }

        /// <summary>
        /// 循环最大次数
        /// </summary>
        public RefItemBase LoopNum { get; set; }
        /// <summary>
        /// 单组组合模块使用，设备执行顺序上的标识
        /// </summary>
        public int GroupSequence { get; private set; } = 1;

        /// <summary>
        /// 组合模块访问密码
        /// </summary>
        public string GroupPassword { get; set; } = string.Empty;

        /// <summary>
        /// 开启密码
        /// </summary>
        public bool EnableGroupPassword { get; set; }

        /// <summary>
        /// 引用的方案保存子路径
        /// </summary>
        public const string SegFlowPageDir = @"\Config\FlowAndTool\Flow\GroupFlow\";

        /// <summary>
        /// Extension of the xml file inside a ".VPGrp" archive. ZipGroupFile names the xml by
        /// swapping the archive extension for this one, and GetGroupXmlFileName only looks at files
        /// with this extension.
        /// </summary>
        public string SegGroupConfigFileExtension = ".xml";
        /// <summary>
        /// 组合模块方案文件扩展名
        /// </summary>
        public const string SegGroupFlowPageExtenstion = ".groupflow";

        /// <summary>
        /// 暂时只存下节点，不用组织参数
        /// </summary>
        public XElement OutputNode { get; set; }

        /// <summary>
        /// Unique per owning atom because it embeds the atom Id. For example, Id "Group_9" gives
        /// "GroupFlowPage_9"-style names such as "GroupFlowPage_Group_9", which is both the page
        /// name and the static file name. The constructor sets _atom before creating the page for
        /// this reason.
        /// </summary>
        public string FlowPageName => "GroupFlowPage_" + _atom.Id;

        /// <summary>
        /// Element names inside the setting element. The settings that follow (loop, password,
        /// sequence, sync-save, mode) are written either as child elements or as attributes of that
        /// same element.
        /// </summary>
        private const string segInputs = "Inputs";

        private const string segOutPuts = "OutPuts";
        private const string segEnableLoop = "EnableLoop";
        private const string segLoopNum = "LoopNum";
        private const string segPassword = "Password";
        private const string segPasswordEnabled = "PasswordEnabled";
        private const string segSequence = "Sequence";

        // 保存导出类型
        private const string segGroupMode = "GroupMode";
        public const int minLoopNum = 1;
        public const int maxLoopNum = 100;

        /// <summary>
        /// Element holding one child per SubToolInfo. SerializeNonFlowPage writes it, and
        /// DeserializeNonFlowPage reads it back when present.
        /// </summary>
        public const string SegSubTools = "SubTools";

        public List<SubToolInfo> SubTools { get; set; } = new List<SubToolInfo>();

        /// <summary>
        /// Owning atom cast to AtomGroupModule. Its Id, runner, reset events and Export are used
        /// throughout, so most members assume the cast succeeded.
        /// </summary>
        private AtomGroupModule _atom;

        /// <summary>
        /// Evaluated on each access by plain string concatenation. If the service's WorkFolder
        /// changes, static flow pages are read from and written to the new location.
        /// </summary>
        public string FlowPageSaveDir => ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder + SegFlowPageDir;
        /// <summary>
        /// Full path of the static flow page file. For example, with work folder W and page name N
        /// this is W + "\Config\FlowAndTool\Flow\GroupFlow\" + N + ".groupflow".
        /// </summary>
        public string FlowPageFilePath => FlowPageSaveDir + FlowPageName + SegGroupFlowPageExtenstion;

        /// <summary>
        /// Reference to a ModulePath. In Dynamic mode its resolved path is the ".VPGrp" archive
        /// that is both loaded in DoDeserialize and written back by DynamicSaveGroup.
        /// </summary>
        public RefItem<ModulePath> SelectedRecipe { get; set; }

        private GroupMode _groupMode;
        /// <summary>
        /// Every assignment raises GroupModeChanged, even when the value is unchanged, because
        /// there is no equality check. Switching to Static also releases anything waiting on the
        /// atom's two reset events.
        /// </summary>
        public GroupMode GroupMode
        {
            get { return _groupMode; }
            set {
                var oldMode = _groupMode;
                _groupMode = value;
                if (_groupMode == GroupMode.Static)
                {
                    // Setting both events means DynamicImportGroup's wait on DynamicRunResetEvent,
                    // and any wait on DynamicImportResetEvent, stop blocking once the group is
                    // static. The null-conditional skips this when the owner is not an
                    // AtomGroupModule.
                    _atom?.DynamicImportResetEvent.Set();
                    _atom?.DynamicRunResetEvent.Set();
                }
                GroupModeChanged?.Invoke(this,new ValueChangedEventArgs<GroupMode>(oldMode,value));
            }
        }
        /// <summary>
        /// Only archives with exactly this extension are saved or extracted. The comparisons use
        /// ordinal string equality, so a file ending in ".vpgrp" is rejected.
        /// </summary>
        public const string SegGroupImportExportExtension = ".VPGrp";

        /// <summary>
        /// Only has an effect in Dynamic mode. When true, every Serialize writes the group back
        /// into the recipe archive.
        /// </summary>
        public bool SyncSave { get; set; }

        private const string segSyncSave = "SyncSave";

        public event ValueChangedEventHandler<GroupMode> GroupModeChanged;

        /// <summary>
        /// Order matters here. _atom must be set before the page is created because FlowPageName
        /// reads _atom.Id, and AddChildPageToFlowPageSet uses _atom.runner.
        /// </summary>
        public AtomSettingGroupModule(IAtom atom)
        {
            _atom = atom as AtomGroupModule;
            MyGroupFlowPage = new GroupFlowPage(FlowPageName, atom as AtomGroupModule) { ForbidToolNames = new List<string>() { "WhileStart", "WhileEnd", "Queue", "Summary", "ModuleIdoc" } };
            AddChildPageToFlowPageSet();
            EnableLoop = CreateRefItem(typeof(bool));
            LoopNum = CreateRefItem(typeof(int));
            SelectedRecipe = CreateRefItem<ModulePath>();
            SelectedRecipe.IsReferenceMode = true;
            // The default loop count of one equals minLoopNum.
            LoopNum.CustomValue = 1;
        }
        
        /// <summary>
        /// 重构之后的流程内容改变回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void MyGroupFlowPage_AtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            // Keeps GroupSequence one above the largest child Sequence. With no children it is
            // reset to 1.
            if (MyGroupFlowPage.Atoms.Count == 0)
            {
                GroupSequence = 1;
                return;
            }
            // Example: children with sequences 1, 4 and 2 give GroupSequence 5. This handler is
            // subscribed in AddChildPageToFlowPageSet.
            GroupSequence = MyGroupFlowPage.Atoms.Select(x => x.Sequence).ToList().Max() + 1;
        }

        /// <summary>
        /// Removes the items built by the last GetInputList from the referenced data service. The
        /// list itself is left intact; GetInputList clears it on its next call.
        /// </summary>
        public void ClearCurrentServiceDataItem()
        {
            var serv = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var item in InputDataItems)
            {
                serv.RemoveItem(item);
            }
        }

        /// <summary>
        /// Rebuilds InputDataItems on each call from the current referenced value of every input.
        /// It returns that same list instance, so an earlier result held by a caller changes too.
        /// </summary>
        public List<IDataItem> GetInputList(IAtom atom)
        {
            InputDataItems.Clear();
            foreach (var item in RefItemsInputs)
            {

                var inputValue = GetReferencedData(item);
                // Each item's id comes from GetDataItemID, so it depends on the atom's Sequence at
                // the time of the call.
                var inputItm = new OutputItem(GetDataItemID(item, atom), item.Name, false, item.Type, inputValue, false);
                InputDataItems.Add(inputItm);
            }

            return InputDataItems;
        }



        public string GetDataItemID(RefInputItem item, IAtom atom)
        {
            // Example: atom Sequence 3 and item Id "REF_2" give PrefixGroupInput + "_3_REF_2".
            return string.Format("{0}_{1}_{2}", IDGenerator.PrefixGroupInput, atom.Sequence, item.Id);
        }

        /// <summary>
        /// Takes the first child atom Id in "Atoms" and splits it at '-'. The part before the dash
        /// plus '-' is the old id prefix. "GroupInput_" plus the text after the first '_' of that
        /// part is the old input token. Example: child "Group_5-Blob" with target Id "Group_9",
        /// Sequence 9, rewrites "Group_5-" to "Group_9-" and "GroupInput_5" to "GroupInput_9".
        /// </summary>
        public static XElement ReplaceFlowPageChildAtomsId(IAtom replaceForInstance,XElement sourceFlowpageNode,out string importId)
        {
            string newId = replaceForInstance.Id + '-';
            string newValueId = "GroupInput_" + replaceForInstance.Sequence.ToString();
            importId = "";
            string savedInterId = "";
            var newNode = sourceFlowpageNode;
            foreach (var atomNode in newNode.Element("Atoms").Elements())
            {
                var replaceInfos = atomNode.Attribute("Id").Value.Split('-');

                importId = replaceInfos[0]+ '-';
                savedInterId = "GroupInput_" + replaceInfos[0].Split('_')[1];
                // Only the first child atom is read to find the prefix; every child is assumed to
                // share it.
                break;
            }

            // With no child atoms nothing is rewritten, the same element is returned, and importId
            // stays empty.
            if (string.IsNullOrEmpty(importId))
            {
                return newNode;
            }
            // The replacement runs over the whole serialized text, so every occurrence changes, in
            // attributes and values alike. Parsing the result produces a new element, not the one
            // passed in.
            var newNodeStr = newNode.ToString().Replace(importId, newId).Replace(savedInterId, newValueId);

            return XDocument.Parse(newNodeStr).Root;
        }

        /// <summary>
        /// Called with the importId found above, which ends in '-'. In RefSources the old prefix
        /// "Group_5-" becomes "Group_9-". In OutPuts the dash-free "Group_5" becomes "Group_9".
        /// Each section is parsed into a new element and swapped in place.
        /// </summary>
        public static void ReplaceRefSourcesAndOutputsId(XElement settingNode,string oldAtomId,string newAtomId)
        {
            {
                var source = XDocument.Parse(settingNode.Element(SegRefSources).ToString().Replace(oldAtomId, $"{newAtomId}{'-'}")).Root;
                settingNode.Element(SegRefSources).ReplaceWith(source);
            }
            {
                var output = XDocument.Parse(settingNode.Element(segOutPuts).ToString().Replace(oldAtomId.Replace('-'.ToString(), ""), newAtomId)).Root;
                settingNode.Element(segOutPuts).ReplaceWith(output);
            }
        }

        /// <summary>
        /// Clones by exporting this atom, rewriting the child ids in its inline flow page for the
        /// clone, and importing the result into the clone. Afterwards it points the clone's output
        /// sources at the clone instead of at this atom.
        /// </summary>
        public void DoSettingClone(AtomGroupModule clonedInstance)
        {
            // A fixed folder under the system temp path. It is wiped first and is published as
            // both export and import path on the interop service while the export and import run.
            string tempPath = Path.GetTempPath() + "VpGroupCopyTempDir";
            try
            {
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }
                Directory.CreateDirectory(tempPath);
                var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                interopService.ModuleExportPath = tempPath;
                interopService.ModuleImportPath = tempPath;

                var forCloneNode = _atom.Export();
                var newFlowPageNode = forCloneNode.Element(SegSetting).Element("FlowPage");
                // importId is not needed here. Only the flow page is rewritten; RefSources are
                // fixed separately below.
                var newForCloneNode = ReplaceFlowPageChildAtomsId(clonedInstance, newFlowPageNode,out var importId);

                forCloneNode.Element(SegSetting).Element("FlowPage").ReplaceWith(newForCloneNode);
                clonedInstance.Import(forCloneNode, true);
                // Clearing both paths only after Import keeps them available for the whole
                // export/import pair.
                interopService.ModuleExportPath = string.Empty;
                interopService.ModuleImportPath = string.Empty;

                foreach (var outPut in clonedInstance.MySetting.RefItemOutputs)
                {
                    // Outputs without a RefSources entry under their Id are skipped.
                    clonedInstance.MySetting.RefSources.TryGetValue(outPut.Id, out var refInfo);
                    if (refInfo != null)
                    {

                        // Every occurrence of the source atom Id inside SourceId is replaced. For
                        // example, "Group_5-X" becomes "Group_9-X" when cloning from "Group_5" to
                        // "Group_9".
                        refInfo.SourceId = refInfo.SourceId.Replace(_atom.Id, clonedInstance.Id);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The temp folder is removed whether the clone succeeded or threw.
                Directory.Delete(tempPath, true);
            }
        }

        /// <summary>
        /// Non-flow-page settings are read first because they set GroupMode, and GroupMode decides
        /// where the flow page comes from. Static mode reads the page file; Dynamic mode reads the
        /// recipe archive.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            DeserializeNonFlowPage(ele);
            //反序列化 流程事件页面 
            if (GroupMode == GroupMode.Static)
            {
                // Files older than version 130 kept the page at WorkFolder\FlowPage\<name>, with
                // or without ".xml". That file is moved to the new location only when nothing
                // exists there yet, and the name without the extension is checked first.
                if(FileVersions.Instance.ZalnovioFileVersion < 130)
                {
                    var originFlowPagePath = ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder + "\\FlowPage\\" + FlowPageName;
                    Directory.CreateDirectory(FlowPageSaveDir);
                    if (File.Exists(originFlowPagePath)&&!File.Exists(FlowPageFilePath))
                    {
                        File.Move(originFlowPagePath, FlowPageFilePath);
                    }else if (File.Exists(originFlowPagePath + ".xml") && !File.Exists(FlowPageFilePath))
                    {
                        File.Move(originFlowPagePath + ".xml", FlowPageFilePath);
                    }
                }
                
                // A missing file leaves the current page contents untouched; nothing is reset.
                if (File.Exists(FlowPageFilePath))
                {
                    var targetFlowXml = XDocument.Load(FlowPageFilePath);
                    MyGroupFlowPage.Deserialize(targetFlowXml.Root);
                }
            }
            else
            {
                // No recipe gives an empty path, which fails File.Exists, so nothing loads. A
                // failed load is only logged, because the result is discarded.
                var selectedModulePath = GetSelectedGroupModulePath();
                if (File.Exists(selectedModulePath))
                {
                    DynamicLoadGroup(selectedModulePath);
                }
            }
            // Safe to call on every load, since registration is skipped when the page is already
            // in the set.
            AddChildPageToFlowPageSet();
        }

        /// <summary>
        /// Import reads the flow page inline under "FlowPage", whatever the GroupMode. Reset runs
        /// first so that children from a previous state do not remain alongside the imported ones.
        /// </summary>
        protected override void DoImport(XElement ele)
        {
            DeserializeNonFlowPage(ele);
            MyGroupFlowPage.Reset();
            MyGroupFlowPage.Import(ele.Element("FlowPage"));
            AddChildPageToFlowPageSet();
        }

        /// <summary>
        /// The Contains check makes this a one-time step per page. Without it, the repeated calls
        /// from the constructor and each load would subscribe the same handlers several times and
        /// add the page twice.
        /// </summary>
        internal void AddChildPageToFlowPageSet()
        {
            var service = ServiceManager.Instance.GetService<IFlowPageService>();

            if (!service.FlowPageSet.ChildPages.Contains(MyGroupFlowPage) && MyGroupFlowPage != null)
            {
                var module = _atom;
                // The runner is pointed at this page before the change handlers are attached.
                module.runner.RunnerGroupFlowPage = MyGroupFlowPage;
                service.FlowPageSet.ChildPages.Add(MyGroupFlowPage);
                MyGroupFlowPage.ConnectorsChanged += (module.runner.MyGroupFlowPage_ConnectorsChanged);
                MyGroupFlowPage.AtomsChanged += MyGroupFlowPage_AtomsChanged;
                module.BackgroundEnumChanged += module.runner.MyAtom_BackgroundEnumChanged;
            }
        }

        /// <summary>
        /// Inputs and outputs are loaded before the settings because the id repair in
        /// DeserializeGroupSettings reads the freshly loaded RefItemsInputs and RefItemOutputs.
        /// SubTools is cleared even when the element is absent.
        /// </summary>
        public void DeserializeNonFlowPage(XElement ele)
        {
            DeserializeGroupIuputs(ele);
            DeserializeGroupOutputs(ele);
            DeserializeGroupSettings(ele);
            var subTools = ele.Element(SegSubTools);
            SubTools.Clear();
            if (subTools != null)
            {
                foreach (var subToolEle in subTools.Elements())
                {
                    SubToolInfo subToolInfo = new SubToolInfo();
                    subToolInfo.Deserialize(subToolEle);
                    SubTools.Add(subToolInfo);
                }
            }
        }

        public void DeserializeGroupIuputs(XElement ele)
        {
            // A missing "Inputs" element makes inputs null, and the loop below then throws.
            var inputs = ele.Element(segInputs);
            foreach (var item in RefItemsInputs)
            {
                // References held by the old inputs are removed before the list is cleared, so
                // they do not linger after reloading.
                RemoveReference(item.Item);
            }
            RefItemsInputs.Clear();
            foreach (var eleInput in inputs.Elements())
            {
                RefItemsInputs.Add(CreateRefInputItem(eleInput));
                
            }
            
        }

        public void DeserializeGroupOutputs(XElement ele)
        {
            // OutputNode is a detached copy made by ToString and Parse, so later edits to ele do
            // not reach it. A missing "OutPuts" element throws here.
            string outputStr = ele.Element(segOutPuts).ToString();
            OutputNode = XDocument.Parse(outputStr).Root;
            var outputs = ele.Element(segOutPuts);
            //暂时统一释放不作区分
            RefItemOutputs.Clear();
            foreach (var eleInput in outputs.Elements())
            {
                RefItemOutputs.Add(CreateRefInputItem(eleInput));
            }

        }
        private const string segSelectedRecipe = "SelectedRecipe";

        /// <summary>
        /// Works in two stages. For files older than version 120 it repairs duplicate RefItem ids
        /// in the XML. It then always loads the loop, recipe, password, sync-save and mode settings
        /// from the same, possibly modified, element.
        /// </summary>
        public void DeserializeGroupSettings(XElement ele)
        {
            try
            {
                //修复 7.7.5.98.101 之前版本配置文件和脚本中， 设置ID冲突问题(设置修改完立即保存无脚本问题)     修复方式 -> 检查并保证不冲突，之前的值已引用问题暂不处理，理论上不存在引用关系
                if (FileVersions.Instance.ZalnovioFileVersion < 120)
                {
                    RunningLog.WriteInfo(VPModule.Toolkit, GetType().Name, _atom.Owner, "检查并修复之前版本的Group设置ID冲突问题");
                    // Holds the numeric suffix after the last '_' of every input and output Id.
                    // For example, "REF_3" contributes 3.
                    List<int> enables_other_ids = new List<int>();

                    foreach (var input in RefItemsInputs)
                    {
                        enables_other_ids.Add(int.Parse(input.Id.Split('_').Last()));
                    }

                    foreach (var output in RefItemOutputs)
                    {
                        enables_other_ids.Add(int.Parse(output.Id.Split('_').Last()));
                    }

                    //循环设置ID 设置冲突修改

                    if (enables_other_ids.Count > 0)
                    {
                        // The repair only runs when at least one input or output exists. Each of
                        // the three items that follow is checked against all numbers collected so
                        // far.
                        int cur_max = enables_other_ids.Max();

                        var loopEle = ele.Element(segEnableLoop);
                        if (loopEle != null)
                        {
                            var refItemEle = loopEle.Element("RefItem");
                            var id = XmlHelper.GetAttributeValue<string>(refItemEle, "Id", string.Empty);
                            var id_num = int.Parse(id.Split('_').Last());
                            // On a collision the RefItem is renamed to REF_{max+1} in the XML
                            // before the normal load reads it. Example: inputs REF_1 and REF_2
                            // with EnableLoop REF_2 make EnableLoop REF_3.
                            if (enables_other_ids.Contains(id_num))
                            {
                                id_num = cur_max + 1;
                                refItemEle.SetAttributeValue("Id", string.Format("REF_{0}", id_num));
                                RunningLog.WriteInfo(VPModule.Toolkit, GetType().Name, _atom.Owner, String.Format(" 循环启用,重复ID {0}, 修改为 REF_{1}", id, id_num));
                            }
                            // The number is recorded whether or not it was renamed, so later items
                            // cannot collide with it.
                            enables_other_ids.Add(id_num);
                        }

                        // Recomputed so the next renamed id also exceeds the one just assigned.
                        // Example: ids 1, 2, 3 with LoopNum REF_3 make LoopNum REF_4.
                        cur_max = enables_other_ids.Max();

                        var numEle = ele.Element(segLoopNum);
                        if (numEle != null)
                        {
                            var refItemEle = numEle.Element("RefItem");
                            var id = XmlHelper.GetAttributeValue<string>(refItemEle, "Id", string.Empty);
                            var id_num = int.Parse(id.Split('_').Last());
                            if (enables_other_ids.Contains(id_num))
                            {
                                id_num = cur_max + 1;
                                refItemEle.SetAttributeValue("Id", string.Format("REF_{0}", id_num));
                                RunningLog.WriteInfo(VPModule.Toolkit, GetType().Name, _atom.Owner, String.Format(" 循环次数, 重复ID {0}, 修改为 REF_{1}", id, id_num));
                            }
                            enables_other_ids.Add(id_num);
                        }

                        cur_max = enables_other_ids.Max();

                        var recipeEle = ele.Element(segSelectedRecipe);
                        if (recipeEle != null)
                        {
                            var refItemEle = recipeEle.Element("RefItem");
                            var id = XmlHelper.GetAttributeValue<string>(refItemEle, "Id", string.Empty);
                            // A suffix that is not numeric makes int.Parse throw. The catch below
                            // logs it, and the normal load then continues with whatever was
                            // already renamed.
                            var id_num = int.Parse(id.Split('_').Last());
                            if (enables_other_ids.Contains(id_num))
                            {
                                id_num = cur_max + 1;
                                refItemEle.SetAttributeValue("Id", string.Format("REF_{0}", id_num));
                                RunningLog.WriteInfo(VPModule.Toolkit, GetType().Name, _atom.Owner, String.Format("配方, 重复ID {0}, 修改为 REF_{1}", id, id_num));
                            }
                            enables_other_ids.Add(id_num);
                        }

                        string ids = "REF_ID : ";
                        enables_other_ids.ForEach(x => { ids = ids + x.ToString() + " , "; });
                        RunningLog.WriteInfo(VPModule.Toolkit, GetType().Name, _atom.Owner, "完成检查修复设置ID冲突问题, 当前 "+ids);
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the settings below still load.
                RunningLog.WriteError(VPModule.Toolkit, GetType().Name, _atom.Owner, "0x00C00001", ex.ToString());
            }

            //设置正常加载
            var enableLoopEle = ele.Element(segEnableLoop);
            // Each reference item is read from its "RefItem" child when present. Otherwise a new
            // default item is created.
            if (enableLoopEle != null)
            {
                EnableLoop = CreateRefItem(enableLoopEle.Element("RefItem"));
            }
            else
            {
                EnableLoop = CreateRefItem(typeof(bool));
            }

            var loopNumEle = ele.Element(segLoopNum);
            if (loopNumEle != null)
            {
                LoopNum = CreateRefItem(loopNumEle.Element("RefItem"));
            }
            else
            {
                LoopNum = CreateRefItem(typeof(int));
            }
            
            var selectRecipeEle = ele.Element(segSelectedRecipe);
            if (selectRecipeEle != null)
            {
                // The as cast leaves SelectedRecipe null if the created item is not a
                // RefItem<ModulePath>.
                SelectedRecipe = CreateRefItem(selectRecipeEle.Element("RefItem")) as RefItem<ModulePath>;
            }
            else
            {
                SelectedRecipe = CreateRefItem<ModulePath>();
            }
            GroupPassword = XmlHelper.GetAttributeValue<string>(ele, segPassword, string.Empty);
            EnableGroupPassword = XmlHelper.GetAttributeValue<bool>(ele, segPasswordEnabled, false);

            // Absent attributes fall back to empty, false and Static. GroupMode is assigned last
            // through its setter, so each load raises GroupModeChanged, and a Static result
            // releases both reset events.
            SyncSave = XmlHelper.GetAttributeValue<bool>(ele, segSyncSave, false);

            //导出方式
            GroupMode =  XmlHelper.GetAttributeValue<GroupMode>(ele, segGroupMode, GroupMode.Static);

        }

        /// <summary>
        /// Both branches return only the non-flow-page setting. The flow page lives in the page
        /// file in Static mode, or in the recipe archive in Dynamic mode.
        /// </summary>
        protected override XElement DoSerialize()
        {
            if (GroupMode == GroupMode.Dynamic)
            {
                // Writes only when SyncSave is on and the atom is not cloning; otherwise a Dynamic
                // save stores just the settings.
                DynamicSaveGroup();
            }
            else
            {
                var targetFlowXml = MyGroupFlowPage.Serialize();
                if (!Directory.Exists(FlowPageSaveDir)) Directory.CreateDirectory(FlowPageSaveDir);
                // The directory is created on demand because the version migration in
                // DoDeserialize is the only other place that creates it.
                XmlHelper.SaveToDiskDirectly(targetFlowXml, FlowPageFilePath);
            }
            return SerializeNonFlowPage();
        }

        /// <summary>
        /// Unlike DoSerialize, the flow page is appended inline, so the exported element is
        /// self-contained for DoImport, cloning and the archive written by DynamicSaveGroup.
        /// </summary>
        protected override XElement DoExport()
        {
            var setting = SerializeNonFlowPage();
            var flowPage = MyGroupFlowPage.Export();
            setting.Add(flowPage);
            return setting;
           
        }

        public XElement SerializeNonFlowPage()
        {
            // Readers look up each child by name, so the order in which children are added does
            // not matter to this class.
            XElement ele = new XElement(SegSetting);
            XElement inputs = new XElement(segInputs);
            foreach (var item in RefItemsInputs)
            {
                inputs.Add(item.Serialize());
            }
            XElement outputs = new XElement(segOutPuts);
            foreach (var item in RefItemOutputs)
            {
                outputs.Add(item.Serialize());
            }

            XElement eleEnableLoop = new XElement(segEnableLoop);
            eleEnableLoop.Add(EnableLoop.Serialize());

            XElement eleLoopNum = new XElement(segLoopNum);
            eleLoopNum.Add(LoopNum.Serialize());

            XElement eleSelectedRecipe = new XElement(segSelectedRecipe);
            eleSelectedRecipe.Add(SelectedRecipe.Serialize());

            var subToolsEle = new XElement(SegSubTools);
            foreach (var subTool in SubTools)
            {
                subToolsEle.Add(subTool.Serialize());
            }
            ele.Add(subToolsEle);
            ele.Add(inputs);
            ele.Add(outputs);
            ele.Add(eleEnableLoop);
            ele.Add(eleLoopNum);
            ele.Add(eleSelectedRecipe);
            // Sequence is written but not read back here; GroupSequence is recomputed from the
            // child atoms when the page's atoms change.
            ele.SetAttributeValue(segSequence, GroupSequence);
            ele.SetAttributeValue(segPassword, GroupPassword);
            ele.SetAttributeValue(segPasswordEnabled, EnableGroupPassword);
            ele.SetAttributeValue(segSyncSave, SyncSave);
            ele.SetAttributeValue(segGroupMode, GroupMode);
            return ele;
        }

        /// <summary>
        /// Exceptions thrown by a child are swallowed. One failing child ends the loop, so the
        /// children after it are not cleaned.
        /// </summary>
        public override void CleanUpInvalidReference()
        {
            base.CleanUpInvalidReference();

            try
            {
                foreach (var item in MyGroupFlowPage.Atoms)
                {
                    item.Setting.CleanUpInvalidReference();
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns empty when no recipe path is referenced. A relative path is combined with
        /// ZalnovioFolder.
        /// </summary>
        public string GetSelectedGroupModulePath()
        {
            string path = string.Empty;
            var file = GetReferencedData<ModulePath>(SelectedRecipe);
            if (file != null && !string.IsNullOrEmpty(file.Path))
            {
                path = file.Path;
                if (!Path.IsPathRooted(file.Path))
                {
                    // Example: "Recipes\a.VPGrp" resolves to ZalnovioFolder\Recipes\a.VPGrp, while
                    // a rooted path is kept as is.
                    path = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, file.Path);
                }
            }
            return path;
        }

        /// <summary>
        /// 动态模式下保存打开组合模块 内部编辑
        /// </summary>
        private void DynamicSaveGroup()
        {
            // Does nothing outside Dynamic mode, when SyncSave is off, or while the atom is
            // cloning.
            if (GroupMode == GroupMode.Dynamic && SyncSave && !_atom.IsCloning)
            {
                //处理文件
                var savePath = GetSelectedGroupModulePath();
                // Both an empty path and any extension other than exactly ".VPGrp" are logged and
                // skipped, leaving the archive as it was.
                if (string.IsNullOrEmpty(savePath) || Path.GetExtension(savePath) != SegGroupImportExportExtension)
                {
                    RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00002", $" {_atom.DisplayName}");
                    return;
                }
                try
                {
                    // The export temp folder is created and published as ModuleExportPath before
                    // Export runs. ZipGroupFile then archives every file in that folder together
                    // with the xml it writes.
                    var tempPath = CreateZipTempPath(false);
                    XElement forExport = _atom.Export();
                    var zipfiles = ZipGroupFile(forExport, savePath, tempPath);
                    // Compares the names that were in the folder with the entries now in the
                    // archive.
                    CheckZipFile(zipfiles, savePath);
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00003", $" {_atom.DisplayName} {ex}");
                }
            }
        }

        /// <summary>
        /// Does nothing when the archive does not exist. A missing entry or a read error adds one
        /// message to SaveFileCheckErrorMessages under the atom's display name.
        /// </summary>
        private void CheckZipFile(string[] fileList, string zipFileName)
        {
            if (File.Exists(zipFileName))
            {
                try
                {
                    var zipFiles = DALMELIO.Infrastructure.Extensions.ZipHelper.ListZipFile(zipFileName, null);
                    bool allFileExists = true;
                    // The &= keeps the flag false once any name is missing. An empty list leaves
                    // it true, so a zip failure that ZipGroupFile already logged adds no message
                    // here.
                    fileList.Foreach(x => { allFileExists &= zipFiles.Contains(x); });
                    if (!allFileExists)
                    {
                        ServiceManager.Instance.GetService<IZalnovioService>().SaveFileCheckErrorMessages.Add(_atom.DisplayName, $"{DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.GroupModule.DynamicSyncSaveError")}, {DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.GroupModule.DynamicGroupFileLost")}");
                    }
                }
                catch(Exception e)
                {
                    ServiceManager.Instance.GetService<IZalnovioService>().SaveFileCheckErrorMessages.Add(_atom.DisplayName, $"{DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.GroupModule.DynamicSyncSaveError")}, {e.Message}");
                }
            }
        }

        /// <summary>
        /// 组合模块解压缩
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="tempUnZipPath"></param>
        /// <returns></returns>
        public string UnZipGroupFile(string zipPath, string tempUnZipPath)
        {
            // A relative path is resolved against ZalnovioFolder. A file without the ".VPGrp"
            // extension, or an archive with no matching xml, gives an empty string.
            if (!Path.IsPathRooted(zipPath))
            {
                zipPath = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, zipPath);
            }
            if (Path.GetExtension(zipPath) == SegGroupImportExportExtension)
            {
                // Extracts into the folder supplied by the caller; removing it is the caller's
                // job.
                DALMELIO.Infrastructure.Extensions.ZipHelper.ExtractZipArchive(zipPath, tempUnZipPath);
                var xmlPath = GetGroupXmlFileName(tempUnZipPath);
                if(File.Exists(xmlPath))
                {
                    return xmlPath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks only files directly in the folder, not subfolders, and returns the first ".xml"
        /// whose root Key attribute equals "Module.ModuleIdoc". A file that is not valid XML makes
        /// XDocument.Load throw.
        /// </summary>
        private string GetGroupXmlFileName(string dir)
        {
            foreach(string file in Directory.GetFiles(dir))
            {
                if(Path.GetExtension(file) == SegGroupConfigFileExtension)
                {
                    XElement ele =  XDocument.Load(file).Root;
                    if (ele != null)
                    {
                        if (ele.Attribute("Key")?.Value == "Module.ModuleIdoc")
                        {
                            return file;
                        }                   
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 组合模块压缩
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="savePath"></param>
        /// <param name="tempPath"></param>
        private string[] ZipGroupFile(XElement ele, string savePath, string tempPath)
        {
            try
            {
                //文件加密解密过程中需要存在xml文件，所以以后是压缩压缩文件得先生成文件然后删除
                var xmlPath = Path.Combine(tempPath, Path.GetFileName(savePath).Replace(SegGroupImportExportExtension, SegGroupConfigFileExtension));
                XmlHelper.SaveToDiskDirectly(ele, xmlPath);
                //不加密
                DALMELIO.Infrastructure.Extensions.ZipHelper.CreateZipArchive(tempPath, savePath);
                // The listing is taken after the archive is created but before the finally block
                // deletes the folder, and holds file names only.
                return Directory.GetFiles(tempPath).Select(x => { return new FileInfo(x).Name; }).ToArray();
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00004", $" {_atom.DisplayName} {e}");
                // An empty list means failure. The error is already logged, and CheckZipFile then
                // adds nothing.
                return new string[] { };
            }
            finally
            {
                // The temp folder from CreateZipTempPath is always removed, even on failure.
                Directory.Delete(tempPath, true);
            }
        }

        /// <summary>
        /// /动态加载 组合模块
        /// </summary>
        /// <param name="groupFilePath"></param>
        /// <returns></returns>
        private (bool, string) DynamicLoadGroup(string groupFilePath)
        {
            // Returns a success flag and a message for the user. The steps are: unzip to the
            // import temp folder, rewrite child ids for this atom, check that the file's inputs
            // and outputs match the current ones, and only then replace the flow page and outputs.
            // Current inputs are kept as they are; only their names and types are checked.
            if (!File.Exists(groupFilePath))
            {
                RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00005", $"{groupFilePath ?? ""}");
                return (false, $"\"{_atom.DisplayName}\" {TranslateHelper.GetTranslation("Atom.GroupModule.SettingWindow.DynamicImport.NoFile")}");
            }
            //创建临时文件夹
            string tempUnZipPath = CreateZipTempPath(true);
            try
            {
                
                // An empty result makes XElement.Load throw. The catch then reports it as a failed
                // load with the exception message.
                var xmlPath = UnZipGroupFile(groupFilePath, tempUnZipPath);
                Dictionary<string, Type> inputs = new Dictionary<string, Type>();
                Dictionary<string, Type> outputs = new Dictionary<string, Type>();

                var setting = XElement.Load(xmlPath).Element(SegSetting);

                var flowPageEle = setting.Element("FlowPage");
                var newFlowPageEle = ReplaceFlowPageChildAtomsId(_atom, flowPageEle,out var importId);
                setting.Element("FlowPage").ReplaceWith(newFlowPageEle);

                // RefSources and outputs are rewritten only when the flow page had child atoms to
                // take the old prefix from.
                if (!string.IsNullOrEmpty(importId))
                {
                    ReplaceRefSourcesAndOutputsId(setting,importId,_atom.Id);
                }

                var serialService = ServiceManager.Instance.GetService<ITypeService>();
                // Keys are item names. A duplicate name makes Dictionary.Add throw, which is
                // reported as a failed load.
                foreach (var eleInput in setting.Element(segInputs).Elements())
                {
                    inputs.Add(XmlHelper.GetAttributeValue<string>(eleInput,"Name"), serialService.GetType(XmlHelper.GetAttributeValue<string>(eleInput,"Type")));
                }
                foreach (var eleOutput in setting.Element(segOutPuts).Elements())
                {
                    outputs.Add(XmlHelper.GetAttributeValue<string>(eleOutput,"Name"), serialService.GetType(XmlHelper.GetAttributeValue<string>(eleOutput, "Type")));
                }
                // Rejection happens before anything is changed, so a mismatching file leaves the
                // current flow page and outputs intact.
                if (!CheckDynamicInputOutputItems(inputs, outputs))
                {
                    RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00006", "");
                    return (false, $"\"{_atom.DisplayName}\" {TranslateHelper.GetTranslation("Atom.GroupModule.SettingWindow.DynamicImportError")}");
                }


                MyGroupFlowPage.ResetWithoutDisposeAtom();
                // Only the recipe, loop count and loop enable items are passed along; inputs are
                // not reloaded from the file.
                UpdateRefSources(setting, new List<RefItemBase> { SelectedRecipe, LoopNum, EnableLoop });
                DeserializeGroupOutputs(setting);

                MyGroupFlowPage.Import(setting.Element("FlowPage"));

                return (true, string.Empty);

            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00007", $"{ex}");
                return (false, ex.Message);
            }
            finally
            {
                // Failure to delete the temp folder is ignored so that it cannot replace the load
                // result.
                try
                {
                    Directory.Delete(tempUnZipPath, true);
                }catch { }
               
            }
        }

        /// <summary>
        /// Uses separate fixed folders for import and export. If deleting the old folder fails, the
        /// error is ignored and CreateDirectory keeps the existing folder, leftover files included.
        /// The matching interop path is set to the result.
        /// </summary>
        public string CreateZipTempPath(bool isImport)
        {
            string exportPath = Path.GetTempPath();
            string importTempName = "VpGroupImportTemp";
            string exportTempName = "VpGroupExportTemp";
            //eg /user/tmp/vpgroupimporttemp
            string tempPath = System.IO.Path.Combine(exportPath, isImport ? importTempName : exportTempName);
            if (Directory.Exists(tempPath))
            {
                try
                {
                    Directory.Delete(tempPath, true);
                }
                catch { }
            }
            Directory.CreateDirectory(tempPath);
            var interopService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            if (isImport)
            {
                interopService.ModuleImportPath = tempPath;
            }
            else
            {
                interopService.ModuleExportPath = tempPath;
            }
            return tempPath;
        }

        /// <summary>
        /// A disabled atom is skipped. The load waits until DynamicRunResetEvent is signalled, then
        /// keeps DynamicImportResetEvent unset for the whole load, and sets it again in finally
        /// even when the load fails.
        /// </summary>
        public void DynamicImportGroup(string groupFilePath)
        {
            if (!_atom.IsEnabled) return;
            
            try
            {
                // Blocks with no timeout. Switching GroupMode to Static sets this event, which
                // also ends the wait.
                _atom.DynamicRunResetEvent.WaitOne();
                _atom.DynamicImportResetEvent.Reset();
                RunningLog.WriteInfo(VPModule.Group, GetType().Name, "Dynamic Import", $"{_atom.DisplayName} Dynamic import group start:{groupFilePath}");
                (bool, string) loadResult = DynamicLoadGroup(groupFilePath);
                if (!loadResult.Item1)
                {
                    // Failed loads are reported to the user through the messenger service; success
                    // instead prebuilds the runner with the new page.
                    ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.GetTranslation("AtomsGroup.Module"), loadResult.Item2, MessageType.Error, DALMELIO.Infrastructure.SenderType.System);
                }
                else
                {
                    _atom.runner.PreBuild(_atom.GetGroupFlowPage());
                }
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.Group, GetType().Name, _atom.Owner, "0x00C00008", $"{e}");
            }
            finally
            {
                RunningLog.WriteInfo(VPModule.Group, GetType().Name, _atom.Owner, $"{_atom.DisplayName} Dynamic import group end:{groupFilePath}");
                _atom.DynamicImportResetEvent.Set();
            }
        }


        /// <summary>
        /// 校验输入输出项是否能一一对应
        /// </summary>
        /// <param name="inputs"></param>
        /// <param name="outputs"></param>
        /// <returns></returns>
        public bool CheckDynamicInputOutputItems(Dictionary<string, Type> inputs, Dictionary<string, Type> outputs)
        {
            // Only Dynamic mode is checked; Static always passes. A match needs equal counts and,
            // for each current item, an entry with the same name and the very same Type. Example:
            // current input "Img" of type A against file input "Img" of type B fails.
            if (GroupMode == GroupMode.Dynamic)
            {
                // With no current inputs, any input in the file fails the check. Both being empty
                // passes.
                if (RefItemsInputs == null || !RefItemsInputs.Any())
                {
                    if(inputs != null && inputs.Any())
                    {
                        return false;
                    }
                }
                if (RefItemOutputs == null || !RefItemOutputs.Any())
                {
                    if (outputs != null && outputs.Any())
                    {
                        return false;
                    }
                }
                // A null dictionary makes the ?. result null, which never equals an int count, so
                // the check fails.
                if (RefItemsInputs.Count() != inputs?.Count || RefItemOutputs.Count() != outputs?.Count)
                    return false;
                if (RefItemsInputs.Any(i => !inputs.ContainsKey(i.Name) || inputs[i.Name] != i.Type) ||
                    RefItemOutputs.Any(i => !outputs.ContainsKey(i.Name) || outputs[i.Name] != i.Type))
                    return false;
            }
            return true;
        }
    }
}
