/*
 * Manages a flow page's contents as XML: it rebuilds a page wholesale (Import), copies a selection
 * of atoms, connectors and notes into a clipboard element (CrossProcessExport), and pastes such an
 * element back with fresh atom ids (CrossProcessImport). A paste first assigns new ids and
 * rewrites every textual reference to the old ids. It then rebuilds atoms, connectors and notes in
 * that order, refreshes branch and While end pointers, shifts the pasted items to the paste point,
 * and records one undoable paste action. The atom, connector and note lists, Signals and the
 * lazily created undo/redo manager are the state these paths share. It also lists the atoms that
 * can be referenced before a given atom.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {   
        #region 分支指针

        /// <summary>
        /// 刷新分支指针
        /// </summary>
        private void RefreshBranchEnds()
        {
            // Called by Import and CrossProcessImport only after atoms, connectors and notes have
            // been rebuilt, so every branch end refreshes against the page's current contents.
            foreach (var item in Atoms.Where(x => x is IAtomBranchEnd))
            {
                ((IAtomBranchEnd)item).Refresh();
            }
        }

        /// <summary>
        /// 刷新While指针
        /// </summary>
        private void RefreshWhileEnds()
        {
            foreach (var item in Atoms.Where(x => x is IAtomWhileEnd))
            {
                ((IAtomWhileEnd)item).Refresh();
            }
        }

        #endregion

        #region 注释

        /// <summary>
        /// Each child of the notes section becomes a new Note that is added to the page and also
        /// returned, so callers can record or reposition it. A missing notes section yields an
        /// empty list, and both callers pass false for isUndoRedo.
        /// </summary>
        private List<Note> DeserializeNotes(XElement ele, bool isUndoRedo = true)
        {
            List<Note> notes = new List<Note>();
            XElement notesParentEle = ele.Element(SegNotes);
            if (notesParentEle != null)
            {
                foreach (var item in notesParentEle.Elements())
                {
                    Note note = new Note();
                    note.Deserialize(item);
                    AddNote(note, isUndoRedo);

                    notes.Add(note);
                }
            }
            return notes;
        }
        #endregion //注释

        /// <summary>
        /// Replaces the page's whole content: the atom, connector, note and signal collections are
        /// emptied before anything is read, and the undo history is cleared last, so no earlier
        /// action remains recorded against the replaced content.
        /// </summary>
        public virtual void Import(XElement ele)
        {
            List<IDiagramDesignItem> itemsToBeRecorded = new List<IDiagramDesignItem>();
            _atoms.Clear();
            _connectors.Clear();
            Signals.Clear();
            _notes.Clear();
            BuildResultService = ServiceManager.Instance.GetService<IBuildResultService>();

            // Group start atoms are left out of the recorded list, while their siblings are kept.
            itemsToBeRecorded.AddRange(ImportAtoms(ele).Where(a => !(a is IAtomGroupStart)));
            itemsToBeRecorded.AddRange(DeserializeConnectors(ele, false));
            itemsToBeRecorded.AddRange(DeserializeNotes(ele, false));
            RefreshBranchEnds();
            RefreshWhileEnds();
            UndoRedoManager.Clear();
        }

        /// <summary>
        /// Each child of the atoms section is matched to a toolbox entry by its Key attribute and
        /// then imported. The XML must contain the atoms section and each child must carry a Key
        /// attribute, or this throws.
        /// </summary>
        private List<IAtom> ImportAtoms(XElement ele)
        {
            var toolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();
            XElement atomsElement = ele.Element(SegAtoms);
            List<IAtom> atoms = new List<IAtom>();
            foreach (XElement item in atomsElement.Elements())
            {
                string key = item.Attribute("Key").Value;
                ToolInfo toolInfo = toolBoxService.GetToolInfo(key);
                atoms.Add(ImportAtom(toolInfo, item, false));
            }
            return atoms;
        }

        /// <summary>
        /// Differs from ImportAtoms by creating atoms through InnerCreateAtomFromXml with
        /// InnerCreateAtomWithIdSequence and then running the atom's own Import on the node. The
        /// Sequence attributes written by UpdateIdToSequence are therefore present when creation
        /// happens.
        /// </summary>
        private List<IAtom> ImportAtomsFromCrossProcessXml(XElement ele)
        {
            List<IAtom> atoms = new List<IAtom>();
            var toolBoxService = ServiceManager.Instance.GetService<IToolBoxService>();
            foreach (XElement item in ele.Element(SegAtoms).Elements())
            {
                string key = item.Attribute("Key").Value;
                AtomToolInfo toolInfo = toolBoxService.GetToolInfo(key) as AtomToolInfo;
                atoms.Add(InnerCreateAtomFromXml(toolInfo, item, InnerCreateAtomWithIdSequence, (atom, node) =>
                {
                    ((IAtomImportExport)atom).Import(node, false);
                }, false));
            }
            return atoms;
        }

        #region 跨流程CtrlCV

        /// <summary>
        /// The root always carries a flag telling whether the source is a group page. An empty
        /// selection returns just that root with no atoms section, and CrossProcessImport treats
        /// this as nothing to paste.
        /// </summary>
        public XElement CrossProcessExport(IList<IDiagramDesignItem> items)
        {
            XElement xml = new XElement(SegCrossProcessCopy);
            xml.Add(new XAttribute(SegIsInGroup, this is GroupFlowPage));
            if (!items.Any())
            {
                return xml;
            }

            IFlowPageSet flowPageSet = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;
            XElement atomsElement = new XElement(SegAtoms);
            xml.Add(atomsElement);
            XElement connectorsElement = new XElement(SegConnectors);
            xml.Add(connectorsElement);
            XElement notesElement = new XElement(SegNotes);
            xml.Add(notesElement);

            foreach (var item in items)
            {
                // Items no longer owned by any page of the set are skipped silently.
                if (item is IAtom atom && flowPageSet.GetOwnerPage(atom) != null)
                {
                    atomsElement.Add(((IAtomImportExport)atom).Export());
                }
                else if (item is IConnector connector && flowPageSet.GetOwnerPage(connector) != null)
                {
                    // A connector is copied only when both of its ends are among the selected
                    // atoms. For a branch-node source, the node's owner must be selected instead.
                    // For example, a connector from node N of branch atom B to atom A is exported
                    // only if both B and A are selected.
                    bool canExport = true;
                    List<IAtom> selectedAtoms = items.Where(x => x is IAtom).Select(x => x as IAtom).ToList();
                    if (connector.SourceAtom is IAtomBranchNode node)
                    {
                        if (selectedAtoms.All(x => node.Owner.Id != x.Id))
                        {
                            canExport = false;
                        }
                        else if (selectedAtoms.All(x => connector.TargetAtom.Id != x.Id))
                        {
                            canExport = false;
                        }
                    }
                    else if (selectedAtoms.All(x => connector.SourceAtom.Id != x.Id) || selectedAtoms.All(x => connector.TargetAtom.Id != x.Id))
                    {
                        canExport = false;
                    }

                    if (canExport)
                    {
                        connectorsElement.Add(connector.Serialize());
                    }
                }
                else if (item is INote note && flowPageSet.GetOwnerPage(note) != null)
                {
                    notesElement.Add(note.Serialize());
                }
            }
            return xml;
        }

        /// <summary>
        /// Works on the XML as text so that ids can be swapped everywhere they appear, including
        /// inside attribute values that embed an id as a prefix. The text is parsed again before
        /// any object is created.
        /// </summary>
        public void CrossProcessImport(XElement xml, DPoint startPoint)
        {
            string newXmlStr = xml.ToString();
            XElement atomsElement = xml.Element(SegAtoms);   //从xml提取Atom
            if (atomsElement == null)
            {
                return;
            }

            List<IDisplayCell> cells = new List<IDisplayCell>();
            Dictionary<string, string> updateAtomIds = new Dictionary<string, string>();
            List<string> newAtomIds = new List<string>();
            string newAtomId = string.Empty;
            int newGroupAtomSeqnce = 0;

            // A group page first asks CanCrossProcessImport. On refusal it logs the message under
            // the group module's display name and returns before changing anything.
            if (this is GroupFlowPage groupFlow)
            {
                if (!groupFlow.CanCrossProcessImport(xml, out string message))
                {
                    RunningLog.WriteError(VPModule.FlowProcedure, this.GetType().Name, groupFlow.GetGroupModuleAtom().DisplayName, "0x00300005", message);
                    return;
                }

                // Group pages draw one id and number the pasted atoms consecutively from it. The
                // id must contain '-' followed by an integer, or int.Parse throws. For example, a
                // drawn id "p-7" gives the atoms "p-7", "p-8", and so on.
                newAtomId = GetNewAtomId();
                newGroupAtomSeqnce = int.Parse(newAtomId.Split('-')[1]);
            }

            foreach (XElement item in atomsElement.Elements())   //遍历Atoms及内部节点
            {
                string oldAtomId = XmlHelper.GetAttributeValue<string>(item, "Id");

                if (this is GroupFlowPage)
                {
                    newAtomId = string.Format("{0}{1}{2}", newAtomId.Split('-')[0], '-', newGroupAtomSeqnce++);
                }
                else
                {
                    newAtomId = GetNewAtomId();
                }

                // An atom whose new id happens to equal its old one gets no mapping entry, so its
                // references are left untouched.
                if (oldAtomId != newAtomId)
                {
                    updateAtomIds[oldAtomId] = newAtomId;
                }

                // Kept in the same order as the atom elements, and used after the rebuild to find
                // the pasted atoms by id for repositioning.
                newAtomIds.Add(newAtomId);

                // Display cells from atoms and notes are gathered only to measure the pasted
                // block's top-left corner. Elements without a Display child do not count toward
                // it.
                DisplayCellBase cell = new DisplayCellBase();
                XElement displayEle = item.Element("Display");
                if (displayEle != null)
                {
                    cell.Deserialize(displayEle);
                    cells.Add(cell);
                }
            }

            // Assumes a notes section exists, which CrossProcessExport always adds whenever it
            // adds an atoms section.
            foreach (XElement item in xml.Element(SegNotes).Elements())
            {
                DisplayCellBase cell = new DisplayCellBase();
                XElement displayEle = item.Element("Display");
                if (displayEle != null)
                {
                    cell.Deserialize(displayEle);
                    cells.Add(cell);
                }
            }

            // Two passes are used so that one mapping cannot rewrite another mapping's output.
            // Given A→B and B→C, replacing directly would turn A into B and then into C. Here
            // every old-id occurrence is first tagged with a marker, and the second pass converts
            // only tagged text, so the freshly written B is never matched again.
            foreach (var updateAtomId in updateAtomIds)
            {
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}\"", updateAtomId.Key), string.Format("\"{0}%%&&\"", updateAtomId.Key));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}_", updateAtomId.Key), string.Format("\"{0}_%%&&", updateAtomId.Key));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}{1}", updateAtomId.Key, '-'), string.Format("\"{0}{1}%%&&", updateAtomId.Key, '-'));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}{1}", updateAtomId.Key, '#'), string.Format("\"{0}{1}%%&&", updateAtomId.Key, '#'));
                // Requires '_' in each old id, or indexing the split throws. The GroupInput
                // pattern uses only the part of the id after the first '_'.
                newXmlStr = newXmlStr.Replace(string.Format("GroupInput_{0}_", updateAtomId.Key.Split('_')[1]), string.Format("GroupInput_{0}_%%&&", updateAtomId.Key.Split('_')[1]));
                newXmlStr = newXmlStr.Replace(string.Format("AlgoFlowInput_{0}_", updateAtomId.Key), string.Format("AlgoFlowInput_{0}_%%&&", updateAtomId.Key));
                newXmlStr = newXmlStr.Replace(string.Format("ALGOVAR_{0}_", updateAtomId.Key), string.Format("ALGOVAR_{0}_%%&&", updateAtomId.Key));
                newXmlStr = newXmlStr.Replace(string.Format("AlgoFlowInput_{0}-", updateAtomId.Key), string.Format("AlgoFlowInput_{0}-%%&&", updateAtomId.Key));
                newXmlStr = newXmlStr.Replace(string.Format("ALGOVAR_{0}-", updateAtomId.Key), string.Format("ALGOVAR_{0}-%%&&", updateAtomId.Key));
            }

            foreach (var updateAtomId in updateAtomIds)
            {
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}%%&&\"", updateAtomId.Key), string.Format("\"{0}\"", updateAtomId.Value));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}_%%&&", updateAtomId.Key), string.Format("\"{0}_", updateAtomId.Value));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}{1}%%&&", updateAtomId.Key, '-'), string.Format("\"{0}{1}", updateAtomId.Value, '-'));
                newXmlStr = newXmlStr.Replace(string.Format("\"{0}{1}%%&&", updateAtomId.Key, '#'), string.Format("\"{0}{1}", updateAtomId.Value, '#'));
                newXmlStr = newXmlStr.Replace(string.Format("GroupInput_{0}_%%&&", updateAtomId.Key.Split('_')[1]), string.Format("GroupInput_{0}_", updateAtomId.Value.Split('_')[1]));
                newXmlStr = newXmlStr.Replace(string.Format("AlgoFlowInput_{0}_%%&&", updateAtomId.Key), string.Format("AlgoFlowInput_{0}_", updateAtomId.Value));
                newXmlStr = newXmlStr.Replace(string.Format("ALGOVAR_{0}_%%&&", updateAtomId.Key), string.Format("ALGOVAR_{0}_", updateAtomId.Value));
                newXmlStr = newXmlStr.Replace(string.Format("AlgoFlowInput_{0}-%%&&", updateAtomId.Key), string.Format("AlgoFlowInput_{0}-", updateAtomId.Value));
                newXmlStr = newXmlStr.Replace(string.Format("ALGOVAR_{0}-%%&&", updateAtomId.Key), string.Format("ALGOVAR_{0}-", updateAtomId.Value));
            }

            // The rewritten text is parsed back. Sequence attributes are then derived from the new
            // ids before any atom is created from them.
            xml = XElement.Parse(newXmlStr);
            UpdateIdToSequence(xml);

            var newAtoms = ImportAtomsFromCrossProcessXml(xml);
            var newConnectors = DeserializeConnectors(xml, false);
            var newNotes = DeserializeNotes(xml, false);
            RefreshBranchEnds();
            RefreshWhileEnds();

            // The offset moves the top-left corner of the copied block to the point returned by
            // CalculateBoundary. For example, with a minimum Left of 100 and Top of 50 and a
            // boundary point of (300, 200), the offset is (200, 150), so an atom at (120, 60)
            // lands at (320, 210).
            if (cells.Count > 0)
            {
                DPoint pasteBoundaryPoint = CalculateBoundary(cells, startPoint);
                double offsetX = pasteBoundaryPoint.X - cells.Min(a => a.Left.Value);
                double offsetY = pasteBoundaryPoint.Y - cells.Min(b => b.Top.Value);

                foreach (var atomId in newAtomIds)
                {
                    // Pasted atoms are looked up by their new ids in the page's list. An id that
                    // produced no atom is skipped.
                    var atom = Atoms.FirstOrDefault(x => x.Id == atomId);
                    if(atom != null)
                    {
                        atom.DisplayCell.Left.Value = atom.DisplayCell.Left.Value + offsetX;
                        atom.DisplayCell.Top.Value = atom.DisplayCell.Top.Value + offsetY;
                    }
                }

                foreach (var note in newNotes)
                {
                    note.DisplayCell.Left.Value = note.DisplayCell.Left.Value + offsetX;
                    note.DisplayCell.Top.Value = note.DisplayCell.Top.Value + offsetY;
                }
            }

            var itemsToBeRecorded = new List<IDiagramDesignItem>();
            itemsToBeRecorded.AddRange(newAtoms);
            itemsToBeRecorded.AddRange(newConnectors);
            itemsToBeRecorded.AddRange(newNotes);

            // Every new atom, connector and note goes into one paste action, so a single undo
            // removes the whole paste. No action is recorded while a transaction is open.
            if (CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new FlowPagePasteAction(this, itemsToBeRecorded, InnerRemoveIDiagramDesignItem, InnerAddIDiagramDesignItem));
            }
        }

        /// <summary>
        /// Virtual so that a page type can supply its own ids. The group path in CrossProcessImport
        /// relies on the result containing "-&lt;integer&gt;".
        /// </summary>
        protected virtual string GetNewAtomId()
        {
            return IDGenerator.Instance.Generator(IdType.Atom);
        }

        /// <summary>
        /// 更新xml中的FlowPageAtomId为Sequence
        /// </summary>
        /// <param name="xml"></param>
        private void UpdateIdToSequence(XElement xml)
        {
            // Walks the tree recursively. Each Atom element whose id is not of type AlgoFlowAtom
            // gets a Sequence attribute from the text after its first '_', and from after its '-'
            // if one is present. For example, "x_12" gives "12" and "x_3-12" also gives "12". The
            // walk does not descend into atoms keyed Module.AlgorithmGroup or
            // Algorithm.AlgorithmGroup.
            foreach (var element in xml.Elements())
            {
                if (element.Name == "Atom")
                {
                    var id = XmlHelper.GetAttributeValue<string>(element, "Id");
                    if (IDHelper.GetIdType(id) != IdType.AlgoFlowAtom)
                    {
                        var sequence = id.Split('_')[1];
                        if (sequence.Contains('-'))
                        {
                            sequence = sequence.Split('-')[1];
                        }
                        element.SetAttributeValue("Sequence", sequence);
                    }

                    var key = XmlHelper.GetAttributeValue<string>(element, "Key", "");
                    if (key == "Module.AlgorithmGroup" || key == "Algorithm.AlgorithmGroup")
                    {
                        continue;
                    }
                }
                UpdateIdToSequence(element);
            }
        }

        #endregion //跨流程CtrlCV

        #region 撤销重做
        public IFlowPageUndoRedoManager UndoRedoManager
        {
            get
            {
                // Created on first access and then reused. The move controller is built on this
                // same instance.
                if (_undoRedoManager == null)
                {
                    _undoRedoManager = new FlowPageUndoRedoManager();
                }
                return _undoRedoManager;
            }
        }

        public IDisplayElementPositionController DisplayElementMoveController
        {
            get
            {
                if (_displayElementMoveController == null)
                {
                    // The controller receives the page's undo/redo manager, so atom moves go into
                    // the same history as other page edits.
                    _displayElementMoveController = new AtomMoveController(UndoRedoManager);
                }
                return _displayElementMoveController;
            }
        }

        public void UndoRedoClear()
        {
            UndoRedoManager?.Clear();
            // Also ends any move in progress, so no half-finished move remains after the history
            // is cleared.
            DisplayElementMoveController?.EndMove();
        }

        #endregion //撤销重做

        #region 锁定添加

        public IDisposable LockOnConnectorsCollectionChanged()
        {
            return _connectors.LockOnCollectionChanged();
        }

        public IDisposable LockOnAtomsCollectionChanged()
        {
            return _atoms.LockOnCollectionChanged();
        }

        public IDisposable LockOnNotesCollectionChanged()
        {
            return _notes.LockOnCollectionChanged();
        }
        #endregion //锁定添加

        #region 撤销重做记录
        protected void RecordUndoRedoAction(IUndoRedoAction action)
        {
            UndoRedoManager.Record(action);
        }

        protected bool CanRecordUndoRedoAction()
        {
            return !UndoRedoManager.IsInTransation;
        }
        #endregion

        /// <summary>
        /// <see cref="IFlowPage.Atoms"/>
        /// </summary>
        public IReadableList<IAtom> Atoms { get { return _atoms; } }

        /// <summary>
        /// <see cref="IFlowPage.Connectors"/>
        /// </summary>
        public IReadableList<IConnector> Connectors { get { return _connectors; } }

        /// <summary>
        /// <see cref="IFlowPage.Notes"/>
        /// </summary>
        public IReadableList<INote> Notes { get { return _notes; } }

        public FlowPage(string name)
        {
            Name = name;
            // Each collection reports its changes to its own handler on this page.
            _atoms = new NotificationList<IAtom>(OnAtomsChanged, 4);
            _connectors = new NotificationList<IConnector>(OnConnectorsChanged, 4);
            _notes = new NotificationList<INote>(OnNotesChanged, 4);
            Signals = new List<IAtomSignal>();
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
        }

        #region IFlowPage

        /// <summary>
        /// <see cref="IFlowPage.Name"/>
        /// </summary>
        public string Name { get; private set; }

        public event CollectionChangedEventHandler<IAtom> AtomsChanged;

        public event CollectionChangedEventHandler<IConnector> ConnectorsChanged;

        public event CollectionChangedEventHandler<INote> NotesChanged;

        /// <summary>
        /// 信号字典
        /// </summary>
        public IList<IAtomSignal> Signals { get; }

        #endregion //IFlowPage

        #region 粘贴可用工具

        /// <summary>
        /// 获取分支粘贴节点(不包括开始与结束节点内部的所有节点和后连接节点，已包括相互交叉的节点)
        /// </summary>
        /// <param name="flowPage"></param>
        /// <param name="branchEnd"></param>
        /// <param name="isForAllNode">是否是全部结束节点</param>
        /// <returns></returns>
        private static IEnumerable<IAtom> GetPreBranchAtoms(IFlowPage flowPage, IAtomBranchEnd branchEnd, bool isForAllNode = false)
        {
            // Collects the atoms reachable from the branch, either from every node of the branch
            // start or only from the node chosen in the end's setting. It then keeps the atoms at
            // either end of the connectors leading into the branch end that fall in that set. With
            // isForAllNode set and no Start, the set is empty and so is the result.
            IList<IAtom> allNextConnectorAtoms = null;
            if (isForAllNode)
            {
                allNextConnectorAtoms = new List<IAtom>();
                if (branchEnd.Start != null)
                {
                    foreach (var node in branchEnd.Start.Nodes)
                    {
                        allNextConnectorAtoms.AddRange(flowPage.GetBranchAtoms(node, false, includeNextConnect: true));
                    }
                }
            }
            else
            {
                // Assumes the end's setting is an AtomBranchEndSetting; any other setting type
                // makes the cast throw.
                var selectedNode = ((AtomBranchEndSetting)branchEnd.Setting).SelectedBranch.BranchNode;
                allNextConnectorAtoms = flowPage.GetBranchAtoms(selectedNode, false, includeNextConnect: true);
            }

            return flowPage.GetPreConnectors(branchEnd, false)
                .SelectMany(x => new[] { x.SourceAtom, x.TargetAtom }).Distinct()
                .Intersect(allNextConnectorAtoms);
        }

        /// <summary>
        /// 获取可用节点(非指定节点前的其他可用节点)
        /// </summary>
        /// <param name="flowPage"></param>
        /// <param name="atom"></param>
        /// <param name="isForAllNode"></param>
        /// <returns></returns>
        public static IList<IAtom> GetAvailableAtoms(IFlowPage flowPage, IAtom atom, bool isForAllNode = false)
        {
            // The checks run in a fixed order, and the first match wins. Atoms inside an algorithm
            // container defer to that container. After that come branch ends, flow queues,
            // algorithm flow pages (which return every atom), and finally the general page filter.
            var algoCntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            if (algoCntrFlowService.AtomIsInAlgoCntr(atom))
            {
                var algoCntr = algoCntrFlowService.GetOwnerFlow(atom);
                return algoCntr.GetPreAtoms(atom);
            }

            var results = new List<IAtom>();
            if (atom is IAtomBranchEnd branchEnd)
            {
                results.AddRange(GetPreBranchAtoms(flowPage, branchEnd, isForAllNode));
            }
            else if (atom is IAtomFlowQueue queue)
            {
                results.AddRange(GetQueueAvailableAtoms(flowPage, queue, isForAllNode));
            }
            else if (flowPage is IAlgoFlow algoFlow)
            {
                results.AddRange(algoFlow.GetAllAtoms());
            }
            else
            {
                results.AddRange(flowPage.GetFlowpageAvailableAtoms(atom));//筛选节点都放在这里的方法里面
            }
            return results;
        }
        #endregion //粘贴可用工具
    }
}
