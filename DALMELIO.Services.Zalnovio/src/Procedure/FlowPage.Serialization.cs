/*
 * Saves a flow page's atoms, connectors and notes to XML and rebuilds them from XML, and walks
 * connectors to find the atoms before or after a given atom. Serialize and Export write three
 * sections in the same order: atoms, then connectors, then notes. Deserialize clears the page and
 * reads those sections back in that order inside one undo transaction. Atoms must exist before
 * connectors, because each connector is matched to its atoms by Source and Target id. Each atom is
 * built through InnerCreateAtomFromXml, which puts a fake atom carrying an error message in place
 * of any tool that can't be created or parsed. On pages that aren't GroupFlowPage, saving and
 * loading atoms also move the wizard progress forward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Others;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    #region FlowPage

    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        /// <summary>
        /// Walks downstream from atom and appends each connector leaving it that is not a flow
        /// connector. For a branch start, every branch node is walked before the start's own
        /// outgoing connectors, so branch outputs are listed first. A pair that is already listed
        /// ends this call, which also stops the walk from looping around a cycle.
        /// </summary>
        private void GetPostConnectors(IAtom atom, List<IConnector> connectors)
        {
            // A null atom, such as a target that no connector supplies, leaves the list unchanged.
            if (atom == null)
                return;
            //拿到分支后面连接的后续工具（应先计算分支）
            if (atom is IAtomBranchStart branch)
            {
                //计算每个分支
                foreach (var node in branch.Nodes)
                {
                    GetPostConnectors(node, connectors);
                }
            }
            //都记录完节点后才记录后面的
            //找到和atom相连的后续工具
            var nextconns = Connectors.Where(conn => conn.SourceAtom.Id == atom.Id && !(conn is IConnectorFlow))
                .ToList();
            foreach (var next in nextconns)
            {
                // Two connectors count as the same when both their source id and their target id
                // match. On the first repeat the call returns without recursing.
                if (!connectors.Any(x => x.SourceAtom.Id == next.SourceAtom.Id && x.TargetAtom.Id == next.TargetAtom.Id))
                    connectors.Add(next);
                else
                    return;
            }
            //循环穿透往后执行,遇到分支后直接穿透到分支中
            foreach (var next in nextconns)
            {
                // Recursion starts only after all of this atom's outgoing connectors are recorded,
                // so sibling connectors come before deeper ones in the list.
                GetPostConnectors(next.TargetAtom, connectors);
            }
        }

        /// <summary>
        /// With needSkip, a branch end whose Start is known is swapped for that start. The walk
        /// then gathers the connectors into the branch entry instead of those from each branch arm.
        /// otherCheck is false here, so the walk may begin at a flow atom; deeper calls pass true
        /// and stop at flow atoms.
        /// </summary>
        public IList<IConnector> GetPreConnectors(IAtom atom, bool needSkip = true)
        {
            var preConns = new List<IConnector>();
            //if id is end then start
            if (needSkip && atom is IAtomBranchEnd end && end.Start != null)
                atom = end.Start;
            //遍历连接
            GetPreConnectors(atom, preConns, false);
            return preConns;
        }

        /// <summary>
        /// Records every connector that targets atom and then walks to each source in turn. The
        /// duplicate check and the flow-atom stop together bound the recursion.
        /// </summary>
        private void GetPreConnectors(IAtom atom, List<IConnector> connectors, bool otherCheck = true)
        {
            //if id is null it return
            if (atom == null)
                return;

            //skip When First Atom Is Flow Atom
            if (otherCheck && atom is IAtomFlow)
                return;

            //拿到源atom
            var preConns = Connectors.Where(conn => conn.TargetAtom.Id == atom.Id);
            //v1.3.0 优化获取前置节点流程, 当前节点
            foreach (var conn in preConns)
            {
                if (!connectors.Any(x => x.SourceAtom.Id == conn.SourceAtom.Id && x.TargetAtom.Id == conn.TargetAtom.Id))
                    connectors.Add(conn);
                else
                    return;
            }
            //若是分支连接原tool节点 则向上穿透向分支原tool再向上, 其他则直接向上
            foreach (var conn in preConns)
            {
                // A connector that comes from a branch node continues the walk from the node's
                // Owner, not from the node itself.
                if (conn.SourceAtom is IAtomBranchNode node)
                {
                    GetPreConnectors(node.Owner, connectors, true);
                    continue;
                }
                //only working with branch editor ; "删除整个分支后进入分支编辑器可能遇到 BranchEnd of start is null"
                //v2.2.0 normal flow page can't build if print this log
                if (conn.SourceAtom is IAtomBranchEnd end)
                {
                    // Refresh is tried only when Start is missing, and a failure is only logged.
                    // If Start stays null, the call below returns at once through the null check.
                    if (end.Start == null)
                    {
                        try
                        {
                            end.Refresh();
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError("FlowPage.GetPreConnectors : Line 293 : end.Refresh() get error :" + ex.ToString());
                        }
                    }
                    // The walk jumps straight to the branch start, passing over the atoms inside
                    // the branch arms.
                    GetPreConnectors(end.Start, connectors, true);
                    continue;
                }
                // This is a return, not a continue, so any connectors in preConns after this one
                // are not followed either.
                if (conn.SourceAtom is IAtomFlow)
                    return;
                GetPreConnectors(conn.SourceAtom, connectors, true);
            }
        }

        /// <summary>
        /// Builds the list from GetPreConnectors with needSkip left on and drops connectors whose
        /// source is a branch node. It takes both ends of each remaining connector, removes the
        /// target itself and removes repeats. Example: with A→B and B→C and target C, the
        /// connectors are B→C and A→B, so the result is B and A.
        /// </summary>
        public virtual IList<IAtom> GetFlowpageAvailableAtoms(IAtom targetAtom)
        {
            var result = new List<IAtom>();
            var atoms = GetPreConnectors(targetAtom)
                .Where(x => !(x.SourceAtom is IAtomBranchNode))
                .SelectMany(x => new IAtom[] { x.SourceAtom, x.TargetAtom })
                .Where(x => x.Id != targetAtom.Id)
                .Distinct();
            result.AddRange(atoms);
            return result;
        }

        private void RefreshAllWhileEndAndBranchEnd()
        {
            // Checks for a branch end first, so an atom that is both a branch end and a while end
            // is refreshed only as a branch end.
            foreach (var atom in _atoms)
            {
                if (atom is IAtomBranchEnd branchEnd)
                    branchEnd.Refresh();
                else if (atom is IAtomWhileEnd end)
                    end.Refresh();
            }
        }
    }

    #endregion

    #region FlowPage
    //OverrideFunction
    public partial class FlowPage
    {
        #region [ Properties ]
        /// <summary>
        /// Receives load errors through WriteBuildInfo. Deserialize assigns it before any atom is
        /// built, so WriteBuildInfo must not run before that.
        /// </summary>
        protected IBuildResultService BuildResultService { get; set; }

        #endregion

        //串流存储
        public virtual XElement Serialize()
        {
            // The sections are written in the same order that Deserialize reads them, so atoms are
            // restored before the connectors that refer to them.
            var element = new XElement(SegFlowPage);
            SerializeAtoms(element);
            SerializeConnectors(element);
            SerializeNotes(element);
            return element;
        }
        private void SerializeAtoms(XElement ele)
        {
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var atomCount = this.Atoms.Count;
            // Atoms together move the progress forward by 57 points. Example: 19 atoms move it 3
            // points each.
            var avgPercentage = 57 / (double)atomCount;
            var xmlAtomsEle = new XElement(SegAtoms);
            ele.Add(xmlAtomsEle);

            foreach (var atom in Atoms)
            {
                if (!(this is GroupFlowPage))
                    wizardManager.UpdateProgress(
                        $"{TranslateHelper.Translate("FlowPage.StartSavingAtom", true)}: {atom.DisplayName}",
                        wizardManager.State.ProgressValue);

                // DateTime ticks are 100 ns, so dividing by 10000.0 gives milliseconds. Example:
                // 25000 ticks gives 2.5 ms.
                var currTick = DateTime.Now.Ticks;
                xmlAtomsEle.Add(atom.Serialize());

                //記錄 Serialize 每個工具所花費的時間
                if (InstanceLogBase.IsVerboseEnable)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteVerbose(VPModule.Global, this.GetType().Name, this.Name,
                       $"{atom.DisplayName} Serialize Dur = {(DateTime.Now.Ticks - currTick) / 10000.0} ms");
                }

                if (!(this is GroupFlowPage))
                    wizardManager.UpdateProgress(
                        $"{TranslateHelper.Translate("FlowPage.EndSavingAtom", true)}: {atom.DisplayName}",
                        wizardManager.State.ProgressValue + avgPercentage);
            }


        }
        /// <summary>
        /// Each connector element keeps Source and Target ids, which DeserializeConnectors looks up
        /// among the restored atoms.
        /// </summary>
        private void SerializeConnectors(XElement ele)
        {
            var connectorsEle = new XElement(SegConnectors);
            ele.Add(connectorsEle);
            foreach (var conn in Connectors)
            {
                connectorsEle.Add(conn.Serialize());
            }
        }

        private void SerializeNotes(XElement ele)
        {
            var notesEle = new XElement(SegNotes);
            ele.Add(notesEle);
            foreach (var note in Notes)
            {
                notesEle.Add(note.Serialize());
            }
        }

        //串流匯出
        public virtual XElement Export()
        {
            // Differs from Serialize only in the atom section, which uses each atom's export form.
            // Connectors and notes are written the same way.
            var ele = new XElement(SegFlowPage);
            ExportAtoms(ele);
            SerializeConnectors(ele);
            SerializeNotes(ele);
            return ele;
        }

        private void ExportAtoms(XElement ele)
        {
            var xmlAtomsEle = new XElement(SegAtoms);
            ele.Add(xmlAtomsEle);
            foreach (var atom in Atoms)
            {
                // Every atom is expected to implement IAtomImportExport; otherwise the as-cast
                // gives null and this call throws.
                xmlAtomsEle.Add((atom as IAtomImportExport).Export());
            }
        }

        /// <summary>
        /// Restores the atom from its stored form through the shared builder. The returned atom is
        /// not used.
        /// </summary>
        protected virtual void DeserializeAtom(ToolInfo toolInfo, XElement atomNode, bool isUndoRedo = true)
        {
            InnerCreateAtomFromXml(toolInfo, atomNode,
                InnerCreateAtom,
                (atom, node) => atom.Deserialize(node),
                isUndoRedo);
        }

        /// <summary>
        /// Same path as DeserializeAtom, but uses Import with false and returns the atom, fake or
        /// real.
        /// </summary>
        protected virtual IAtom ImportAtom(ToolInfo toolInfo, XElement atomNode, bool isUndoRedo = true)
        {
            return InnerCreateAtomFromXml(toolInfo, atomNode,
                InnerCreateAtom,
                (atom, node) => (atom as IAtomImportExport).Import(node, false),
                isUndoRedo);
        }

        /// <summary>
        /// Ignores the position, id and sequence arguments and builds from toolInfo alone. The
        /// parameters exist only to fit the createAtomFunc signature.
        /// </summary>
        protected virtual IAtom InnerCreateAtom(ToolInfo toolInfo, double top, double left, string Id, int sequence)
        {
            return AtomFactory.Create(toolInfo);
        }

        /// <summary>
        /// Passes position, id and sequence to the factory and has the same signature, so it can be
        /// supplied as createAtomFunc in place of InnerCreateAtom.
        /// </summary>
        private IAtom InnerCreateAtomWithIdSequence(ToolInfo toolInfo, double top, double left, string Id, int sequence)
        {
            return AtomFactory.Create(toolInfo, top, left, Id, sequence);
        }

        /// <summary>
        /// Reads id, key, sequence and custom name, then takes one of four paths. No toolInfo gives
        /// a fake atom with code 0x00300001. A null factory result gives a fake with 0x00300002. An
        /// import that throws gives a fake with 0x00300003 for a group module, or 0x00300002
        /// otherwise. Only otherwise is the built atom kept.
        /// </summary>
        protected IAtom InnerCreateAtomFromXml(ToolInfo toolInfo, XElement atomNode,
            Func<ToolInfo, double, double, string, int, IAtom> createAtomFunc,
            Action<IAtom, XElement> importFromXmlAction, bool isUndoRedo = true)
        {
            IAtom atom = null;
            // The fallback texts only appear inside the error messages below.
            var id = XmlHelper.GetAttributeValue(atomNode, nameof(IAtom.Id), "ID is Miss");
            var key = XmlHelper.GetAttributeValue(atomNode, "Key", "Key is Miss");
            var seq = XmlHelper.GetAttributeValue(atomNode, "Sequence", 0);
            var custName = XmlHelper.GetAttributeValue(atomNode, "CustName", "");
            //try to create specific tool with toolInfo
            if (toolInfo == null)
            {
                var errorMsg = key + "," + id + "," + custName + ": 此工具无法被创建, 请检查配置文件中工具名称是否正确!";
                atom = GenereateFakeAtom(id, seq, atomNode, errorMsg);
                WriteBuildInfo(atom, "0x00300001", errorMsg);
            }
            else
            {
                // Position is always passed as 0,0 here.
                atom = createAtomFunc.Invoke(toolInfo, 0, 0, id, seq);

                // 若模型跑loadSettingToDataModel，但是datamodel没有正常生成，应该要回退一个假工具

                if (atom == null)
                {
                    var errorMsg = key + "," + id + "," + custName + ": 此工具无法被创建, 请检查环境问题!";
                    
                    atom = GenereateFakeAtom(id, seq, atomNode, errorMsg);
                    WriteBuildInfo(atom, "0x00300002", errorMsg);
                }
                //if toolINfo is not null then create then try deserialize it into each atom setting Model
                else
                {
                    try
                    {
                        atom.CustomizedName = custName;
                        importFromXmlAction.Invoke(atom, atomNode);
                    }
                    catch (Exception e)
                    {
                        string errorMsg = "";
                        //模組投料時如果內部有問題要能說出哪一個工具的組態不正確
                        if (atom is AtomGroupModule)
                        {
                            errorMsg = $"{key},{id},{custName}:  此模组无法加载, 可能是模组配置文件出错或者其中的分支工具出现问题,请检查配置文件 : " + e.Message;
                            WriteBuildInfo(atom, "0x00300003", errorMsg);
                        }
                        else
                        {
                            errorMsg = $"{key},{id},{custName}:  此工具配置信息无法被解析, 请检查配置文件是否损坏 : " + e.Message;
                            WriteBuildInfo(atom, "0x00300002", errorMsg);
                        }
                        // The partly imported atom is discarded, but the build error above was
                        // recorded against it, not against the fake.
                        atom = GenereateFakeAtom(id, seq, atomNode, errorMsg);
                    }
                }
            }
            //malform flow page; can be deserialize from string no need to addAtom!
            if (atom is AtomInitialize && Atoms.Any(x => x is AtomInitialize) || atom is AtomUnInitialize && Atoms.Any(x => x is AtomUnInitialize) || (!(this is GroupFlowPage) && atom is AtomGroupStart || this is GroupFlowPage && (atom is AtomGroupModule || (atom.Tool as AtomToolInfo).ToolType == AtomToolType.REGULAR || (atom is AtomGroupStart && Atoms.Any(x => x is AtomGroupStart)))))
                return atom;
            // Reached only if the condition above did not return early. A second AtomInitialize or
            // AtomUnInitialize, or a group start on a normal page, is returned without being
            // added. On a group page, a group module, a REGULAR tool or a second group start is
            // also returned without being added. Example: loading a second AtomInitialize leaves
            // Atoms with only the first.
            AddAtom(atom, isUndoRedo);
            return atom;
        }

        protected void WriteBuildInfo(IAtom atom, string errorCode, string info)
        {
            // The message joins the error code, its translated text and the detailed info. The
            // same details are also written to the running log.
            BuildResultService.Add(atom, InfoType.Error, $"{errorCode} : {TranslateHelper.Translate(errorCode, true)} , {info}");
            DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(VPModule.Global, this.GetType().Name, atom.DisplayName, errorCode, info);
        }

        /// <summary>
        /// Builds the replacement from the Auto.Fake tool and then deserializes it from the same
        /// XML node as the failed atom. The error message is set only when the result really is an
        /// AtomFake.
        /// </summary>
        protected virtual AtomBase GenereateFakeAtom(string id, int seq, XElement atomNode, string errorMsg)
        {
            //建立假工具
            var fakeToolInfo = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Auto.Fake");
            //設定假工具之工具與Auto.Fake一樣
            var fakeAtom = AtomFactory.Create(fakeToolInfo) as AtomBase;
            fakeAtom.Deserialize(atomNode);
            //假工具的Error Message 將導致 Main flowpage has error cant start auto!; 後續要請客户一定要在此假工具的警示中嚴重的註出爲什麽為何此工具損毀無法恢復
            //例如 找不到此平台所架設的機器手臂的設備Robot1....
            //亦或是 模組工具中有的假工具要做出相同訊息
            if (fakeAtom is AtomFake egAtom)
            {
                egAtom.mySetting.ErrorMessage = errorMsg;
            }

            return fakeAtom;
        }

        public virtual void Deserialize(XElement ele)
        {
            // All clearing and rebuilding happens in one transaction, and isUndoRedo false is
            // passed down so the steps are not recorded as edits.
            using (UndoRedoManager.CreateTransation())
            {
                // 淨空
                _atoms.Clear();
                _connectors.Clear();
                Signals.Clear();
                _notes.Clear();

                // Fetched before any atom is built, because the error paths in
                // InnerCreateAtomFromXml write through it.
                BuildResultService = ServiceManager.Instance.GetService<IBuildResultService>();

                // 反序列化繪圖工具
                DeserializeAtoms(ele, false);
                // 反序列化 Connections
                DeserializeConnectors(ele, false);
                // 反序列化 Notes
                DeserializeNotes(ele, false);

                //跑完新类型工具初始化之后，刷新所有的branchEnd
                RefreshBranchEnds();

                //跑完新类型工具初始化之后，刷新所有的whileEnd
                RefreshWhileEnds();

                //确保cell的位置, 但仅兼容<=v1.3的旧文件格式
                FitCellInfo();
            }

            // Clears the history after the transaction closes, so a load can't be undone back to
            // the previous page.
            UndoRedoManager.Clear();
        }

        private void FitCellInfo()
        {
            // Runs only for file version 100 or lower. It moves all atoms and notes as one block
            // so that the block is centred on the canvas.
            if (FileVersions.Instance.ZalnovioFileVersion <= 100)//旧的VPS版本格式
            {
                List<IDisplayElement> dataLst = new List<IDisplayElement>();
                dataLst.AddRange(_atoms);
                dataLst.AddRange(_notes);

                if (dataLst.Count > 0)
                {
                    //查詢邊界值
                    var minLeft = dataLst.Min(i => i.DisplayCell.Left.Value);
                    var minTop = dataLst.Min(i => i.DisplayCell.Top.Value);
                    var maxRight = dataLst.Max(i => i.DisplayCell.Left.Value + i.DisplayCell.Width.Value);
                    var maxBottom = dataLst.Max(i => i.DisplayCell.Top.Value + i.DisplayCell.Height.Value);
                    //查整个配方的宽高
                    var width = maxRight - minLeft;
                    var height = maxBottom - minTop;
                    //查配方元素边界距离左侧的值
                    var canvasWidth = DALMELIO.Core.ResourceManager.GetValue("DiagramDesigner", "CanvasWidth", 19200);
                    var canvasHeight = DALMELIO.Core.ResourceManager.GetValue("DiagramDesigner", "CanvasHeight", 10800);
                    // Example: on a canvas 19200 wide, elements spanning left 100 to right 2100
                    // give width 2000 and offset 8600. An element at left 100 moves to 8600. If
                    // the block is wider than the canvas, the offset is 0 and the block starts at
                    // the left edge.
                    var offsetLeft = Math.Max(0, (canvasWidth - width) / 2.0);
                    var offsetTop = Math.Max(0, (canvasHeight - height) / 2.0);
                    foreach (var ele in dataLst)
                    {
                        // The Min keeps each element's right and bottom edges inside the canvas.
                        // Example: with width 100 on a 19200 canvas, Left is capped at 19100.
                        ele.DisplayCell.Left.Value = Math.Min(ele.DisplayCell.Left.Value - minLeft + offsetLeft, canvasWidth - ele.DisplayCell.Width.Value);
                        ele.DisplayCell.Top.Value = Math.Min(ele.DisplayCell.Top.Value - minTop + offsetTop, canvasHeight - ele.DisplayCell.Height.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Keys with no tool info are logged and skipped here, so the fake-atom path for a null
        /// toolInfo is never reached from this loop. A missing Key attribute makes the Value call
        /// throw.
        /// </summary>
        private void DeserializeAtoms(XElement ele, bool isUndoRedo = true)
        {
            var toolBoxSer = ServiceManager.Instance.GetService<IToolBoxService>();
            var xeleAtoms = ele.Element(SegAtoms);

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            var atomCount = xeleAtoms.Elements().Count();
            // Same 57-point share as in saving, here counted over the stored atom elements.
            var avgPercentage = 57 / (double)atomCount;

            foreach (var xeleAtom in xeleAtoms.Elements())
            {
                //利用 xml 裡key找出對應的atom tool pid
                var key = xeleAtom.Attribute(nameof(AtomBase.Key)).Value;
                var toolInfo = toolBoxSer.GetToolInfo(key);

                //沒有在開啟檔找不到 工具key對應的 工具資訊
                if (toolInfo == null)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(VPModule.UI, SegFlowPage, "0x004F0053", $"DeserializeAtoms not found {key} atom setting, toolInfo is null, skip load this it!");
                    continue;
                }

                //取得此工具ID
                var id = XmlHelper.GetAttributeValue<string>(xeleAtom, nameof(AtomBase.Id));
                var seq = XmlHelper.GetAttributeValue<int>(xeleAtom, nameof(AtomBase.Sequence), 0);
                var custName = XmlHelper.GetAttributeValue<string>(xeleAtom, "CustName");
                //取得顯示名稱
                var displayName = AtomBase.GetDisplayName(toolInfo, id, seq, custName);

                if (!(this is GroupFlowPage))
                    wizardManager.UpdateProgress(
                        $"{TranslateHelper.Translate("FlowPage.StartLoadingAtom", true)}: {displayName}",
                        wizardManager.State.ProgressValue);

                // The display name above is computed only for the progress messages; the atom
                // itself gets its name during building.
                DeserializeAtom(toolInfo, xeleAtom, isUndoRedo);

                if (!(this is GroupFlowPage))
                    wizardManager.UpdateProgress(
                        $"{TranslateHelper.Translate("FlowPage.EndLoadingAtom", true)}: {displayName}",
                        wizardManager.State.ProgressValue + avgPercentage);
            }
        }

        /// <summary>
        /// A source id with three underscore-separated parts points to a branch node. The first two
        /// parts form the branch atom's id, and the full id is looked up among that atom's nodes.
        /// Example: "B_3_1" finds atom "B_3" and then its node "B_3_1". A missing target skips the
        /// connector. Deserialize does not use the returned list.
        /// </summary>
        private List<IConnector> DeserializeConnectors(XElement ele, bool isUndoRedo = true)
        {
            var connectors = new List<IConnector>();
            var xConnectors = ele.Element(SegConnectors);
            foreach (var xConnector in xConnectors.Elements())
            {
                //Find Source Atom & Connector
                IAtom sourceAtom = null;
                var sourceId = XmlHelper.GetAttributeValue<string>(xConnector, "Source", string.Empty);
                var sourceIdVal = sourceId.Split('_');
                //For Branch 因為一頭連工具， 一頭連標記  有三筆
                if (sourceIdVal.Length == 3)
                {
                    var srcAtomId = sourceIdVal[0] + "_" + sourceIdVal[1];
                    var srcAtom = Atoms.FirstOrDefault(x => x.Id == srcAtomId);
                    if (srcAtom == null)
                    {
                        Logger.WriteLineError($"Cannot find BranchAtom, Id = {srcAtomId}");
                        continue;
                    }
                    if (srcAtom is IAtomBranchStart branch)
                    {
                        sourceAtom = branch.Nodes.FirstOrDefault(x => (x as IAtom).Id == sourceId);
                        if (sourceAtom == null)
                            Logger.WriteLineError($"Cannot find sourceAtom, Id = {sourceId}");
                    }
                }
                else
                {
                    //For Normal 正常連線只有兩頭連工具
                    sourceAtom = Atoms.FirstOrDefault(x => x.Id == sourceId);
                    if (sourceAtom == null)
                        Logger.WriteLineError("Cannot find SourceAtom, Id = " + sourceId);
                }
                //Find Target Atom
                var targetId = XmlHelper.GetAttributeValue<string>(xConnector, "Target", string.Empty);
                var targetAtom = Atoms.FirstOrDefault(y => y.Id == targetId);
                if (targetAtom == null)
                {
                    Logger.WriteLineError("Cannot find TargetAtom, Id = " + targetId);
                    continue;
                }
                var signalType = XmlHelper.GetAttributeValue<SignalTypeEnum>(xConnector, nameof(IConnectorSignal.SignalType));
                // A source that was not found is only logged above; this check is what drops its
                // connector.
                if (sourceAtom != null && targetAtom != null)
                    connectors.Add(AddConnector(sourceAtom, targetAtom, signalType, false, isUndoRedo));
            }
            return connectors;
        }
    }
    #endregion
}
