/*
 * Models the editable flow diagram inside a group module, where every atom and connector belongs
 * to the owning AtomGroupBelongto, which supplies new ids and sequences. Adding, pasting and
 * importing each pass through a tool filter: AddAtomValidata explains refusals in a message box,
 * CanContainsAtom filters pasted atoms silently, and CheckAtomTypeAllowByToolKey checks imported
 * XML keys against ForbidAtomKeys. Deserialization and import use the base page's XML creation
 * path, with group-specific fill hooks and a placeholder atom for nodes that fail to load. When
 * the page holds only the group-start atom, an added atom is wired to it automatically.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Module
{
    public class GroupFlowPage : FlowPage, IGroupFlowPage
    {
        /// <summary>
        /// Keyed by tool group name; each list holds tool names refused on cross-process import,
        /// and "All" refuses every tool in that group. For example, "Logic.Queue" and any
        /// "Signal.*" key are refused, while a "Logic" tool not in the list passes.
        /// </summary>
        public static readonly Dictionary<string, List<string>> ForbidAtomKeys = new Dictionary<string, List<string>>()
        {
            { "Auto", new List<string>(){ "GroupStart" } },
            { "Signal", new List<string>(){ "All" } },
            { "Module", new List<string>(){ "ModuleIdoc", "AlgorithmGroup" } },
            { "Logic", new List<string>(){ "WhileStart", "WhileEnd", "Queue", "Summary" } },
        };
        /// <summary>
        /// The group module that owns this page; set only by the constructor and used for ids,
        /// sequences, input items and the log owner.
        /// </summary>
        public AtomGroupModule AtomGroupBelongto { get; private set; }
        /// <summary>
        /// Per-instance refusal lists; only AddAtomValidata reads them, after the fixed Signal and
        /// GroupStart checks.
        /// </summary>
        public List<string> ForbidGroupNames { get; set; } = new List<string>();
        public List<string> ForbidToolNames { get; set; } = new List<string>();

        public GroupFlowPage(string name, AtomGroupModule atomGroupBelongto) : base(name)
        {
            AtomGroupBelongto = atomGroupBelongto;
        }
        /// <summary>
        /// Resolved from ServiceManager on every access rather than stored.
        /// </summary>
        IMessageBoxService _messageService => ServiceManager.Instance.GetService<IMessageBoxService>();
        /// <summary>
        /// Calls OnDeleted on each tool-block atom so it can release files attached to it.
        /// </summary>
        public void ClearAllAttachedFile()
        {
            foreach (var atom in _atoms)
            {
                // A throw from one atom is swallowed so the remaining atoms are still processed.
                try
                {
                    if (atom is IAtomToolBlock atomTool)
                    {
                        atomTool.OnDeleted();
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Creates the atom through InnerCreateAtom and fills it with GroupAtomDeserialize; an atom
        /// that is not an AtomBase is created but left unfilled.
        /// </summary>
        protected override void DeserializeAtom(ToolInfo toolInfo, XElement atomNode, bool isUndoRedo = true)
        {
            InnerCreateAtomFromXml(toolInfo, atomNode, this.InnerCreateAtom, (atom, node) =>
            {
                AtomBase atomBase = atom as AtomBase;
                atomBase?.GroupAtomDeserialize(node);
            }, isUndoRedo);
        }
        /// <summary>
        /// Same creation path as DeserializeAtom, but fills the atom through Import with false and
        /// returns it to the caller.
        /// </summary>
        protected override IAtom ImportAtom(ToolInfo toolInfo, XElement atomNode, bool isUndoRedo = true)
        {
            return InnerCreateAtomFromXml(toolInfo, atomNode, this.InnerCreateAtom, (atom, node) =>
            {
                AtomBase atomBase = atom as AtomBase;
                atomBase?.Import(node, false);
            }, isUndoRedo);
        }
        protected override IAtom InnerCreateAtom(ToolInfo toolInfo, double top, double left, string Id = null, int sequence = 0)
        {
            return AtomFactory.Create(toolInfo, top, left, Id, sequence);
        }
        /// <summary>
        /// Builds a placeholder from the "Auto.Fake" tool at position 0,0 that keeps the failed
        /// atom's id and sequence, loads the same XML into it, and stores errorMsg when the result
        /// is an AtomFake.
        /// </summary>
        protected override AtomBase GenereateFakeAtom(string id, int seq, XElement atomNode, string errorMsg)
        {
            var toolboxService = ServiceManager.Instance.GetService<IToolBoxService>();
            var fakeInfo = toolboxService.GetToolInfo("Auto.Fake");
            AtomBase fakeAtom = AtomFactory.Create(fakeInfo, 0, 0, id, seq) as AtomBase;
            fakeAtom.GroupAtomDeserialize(atomNode);
            Others.AtomFake fake = fakeAtom as Others.AtomFake;
            if (fake != null)
            {
                fake.mySetting.ErrorMessage = errorMsg;
            }
            return fakeAtom;
        }
        /// <summary>
        /// Validates first, then takes the next id and sequence from the owning group, so numbering
        /// stays unique within the group.
        /// </summary>
        public override void AddAtom(ToolInfo tool, double top, double left)
        {
            if (AddAtomValidata(tool))
            {
                AtomGroupBelongto.GenerateIDAndSequence(out string id, out int sequence);
                var atom = AtomFactory.Create(tool, top, left, id, sequence);
                if (atom != null)
                {
                    // A page holding only the group-start atom gets the new atom connected from
                    // that start with an OnOff connector; atom and connector go into one undo
                    // action so a single undo removes both.
                    if (_atoms.Count == 1 && _atoms[0] is IAtomGroupStart)
                    {
                        List<IDiagramDesignItem> addItems = new List<IDiagramDesignItem>();
                        addItems.Add(atom);

                        InnerAddAtom(atom);
                        IConnector connector = CreateConnector(_atoms[0], atom, SignalTypeEnum.OnOff);
                        InnerAddConnector(connector);
                        addItems.Add(connector);
                        if (CanRecordUndoRedoAction())
                        {
                            RecordUndoRedoAction(new FlowPageAddRemoveItemsAction(this, addItems,
                                removeItem => InnerRemoveIDiagramDesignItem(removeItem),
                                addItem => InnerAddIDiagramDesignItem(addItem)
                                ));
                        }
                    }
                    else
                    {
                        // Any other page state uses the base overload, which does no automatic
                        // wiring.
                        AddAtom(atom, true);
                    }
                }
                else
                {
                    // A null result from the factory is reported with an error code instead of
                    // being added.
                    RunningLog.ShowError("0x00C0000E", GetType().Name, $"{tool.GroupName}_{tool.Name} Atom is null");
                }
            }
            else
            {
                // Validation refusals are logged under the group's owner; the user has already
                // seen a message box.
                RunningLog.WriteError(VPModule.AutoProcess, GetType().Name, AtomGroupBelongto.Owner, "0x00C0000F", $"{tool.GroupName} : {tool.Name}");
            }
        }
        /// <summary>
        /// Clones the pasted atoms into this group, filling the caller's relatedConnectors and
        /// atomPairs so connectors can be rebuilt between the clones afterwards.
        /// </summary>
        protected override List<IAtom> PasteAtoms(List<IAtom> exsitedAtoms, List<IConnector> exsitedConnectors, List<IConnector> relatedConnectors,
            Dictionary<IAtom, IAtom> atomPairs, double leftOffset, double topOffset)
        {
            //过滤掉组内不允许包含的Atom
            exsitedAtoms = exsitedAtoms.Where(a => CanContainsAtom(a.Tool)).ToList();


            List<IAtom> newAtoms = new List<IAtom>();
            // Numbering starts at the group's GroupSequence: with group id G1 and GroupSequence 5,
            // two pasted atoms get ids G1-5 and G1-6.
            int newSequence = AtomGroupBelongto.MySetting.GroupSequence;
            foreach (var atom in exsitedAtoms)
            {
                //找SegAtom自己引出的Connectors
                var selfConnectors = exsitedConnectors.Where(c => c.SourceAtom.Equals(atom));
                string newId = $"{AtomGroupBelongto.Id}-{newSequence}";
                int temp = newSequence++;
                (atom as AtomBase).PrepareGroupClone(newId, temp);
                IAtom newAtom = atom.Clone();
                newAtom.BackgroundEnum = -1;
                (atom as AtomBase).FinishGroupClone();
                if (newAtom.Setting != null)
                {
                    // Settings that refer to the original atom's id are remapped to the clone's
                    // id.
                    newAtom.Setting.UpdateSoureAtomId(atom.Id, newAtom.Id);
                }

                List<IConnector> secondarySelfConnectors = new List<IConnector>();
                List<IAtom> chidrenAtoms = new List<IAtom>();

                #region  查找分支Node输出
                // Connectors leaving a branch start come from its nodes, not from the atom itself,
                // so they are gathered per node.
                if (atom is IAtomBranchStart blockStart)
                {
                    foreach (var node in blockStart.Nodes)
                    {
                        var nodeRelatedConnectors = exsitedConnectors.Where(c => c.SourceAtom.Equals(node));
                        if (nodeRelatedConnectors != null && nodeRelatedConnectors.Any())
                        {
                            secondarySelfConnectors.AddRange(nodeRelatedConnectors);
                        }
                    }
                }
                #endregion

                foreach (var connector in selfConnectors)
                {
                    // Only connectors whose target is also being pasted are kept; links to atoms
                    // outside the selection are dropped.
                    if (exsitedAtoms.Any(a => a.Equals(connector.TargetAtom)))
                    {
                        relatedConnectors.Add(connector);
                    }
                }
                foreach (var connector in secondarySelfConnectors)
                {
                    if (exsitedAtoms.Any(a => a.Equals(connector.TargetAtom)))
                    {
                        relatedConnectors.Add(connector);
                        // Each node that has a kept outgoing connector is recorded once, so it can
                        // be paired with its clone below.
                        if (!chidrenAtoms.Contains(connector.SourceAtom))
                        {
                            chidrenAtoms.Add(connector.SourceAtom);
                        }
                    }
                }

                AddAtomExecute(newAtom);
                newAtoms.Add(newAtom);
                // Dictionary.Add throws if the same original atom appears twice.
                atomPairs.Add(atom, newAtom);
                //处理分支节点
                if (chidrenAtoms.Any())
                {
                    if (newAtom is IAtomBranchStart temAtomBranchStart)
                    {
                        foreach (var item in chidrenAtoms)
                        {
                            var node = item as IAtomBranchNode;
                            // Original and cloned nodes are matched by ConditionInfo.Id; a node
                            // with no match gets no pair, and its connectors cannot be rebuilt.
                            var newNode = temAtomBranchStart.Nodes.FirstOrDefault(n => n.ConditionInfo.Id.Equals(node.ConditionInfo.Id));
                            if (newNode != null)
                            {
                                atomPairs.Add(node, newNode);
                            }
                        }
                    }
                }

                // The offset is applied after cloning, so the original atoms stay where they are.
                newAtom.DisplayCell.Left.Value += leftOffset;
                newAtom.DisplayCell.Top.Value += topOffset;
            }
            return newAtoms;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first refusal shows a message and returns false:
        /// non-GroupStart Signal tools, a second GroupStart, the instance tool and group lists,
        /// Module.ModuleIdoc, and the Logic While, Queue and Summary tools. The YesNo answer is
        /// ignored.
        /// </summary>
        public bool AddAtomValidata(ToolInfo tool)
        {
            if (tool.GroupName == "Signal" && tool.Name != "GroupStart")
            {
                _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentAdd"), MessageBoxButtonEnum.YesNo);
                return false;//禁止添加输入输出Atom
            }
            else if (tool.Name == "GroupStart")
            {
                if (this.Atoms.Where(x => x.Tool.Name == "GroupStart").Any())
                {
                    _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentOnlyOne"), MessageBoxButtonEnum.YesNo);
                    return false;
                }
            }

            if (ForbidToolNames.Contains(tool.Name))
            {
                _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), string.Format(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentAtomForbid"), TranslateHelper.Translate($"{tool.GroupName}.{tool.Name}")), MessageBoxButtonEnum.YesNo);
                return false;
            }
            else if (ForbidGroupNames.Contains(tool.GroupName))
            {
                _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), string.Format(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentAtomForbid"), TranslateHelper.Translate($"{tool.GroupName}.{tool.Name}")), MessageBoxButtonEnum.YesNo);
                return false;
            }

            if (tool.GroupName == "Module" && tool.Name == "ModuleIdoc")
            {
                _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), string.Format(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentAtomForbid"), TranslateHelper.Translate($"{tool.GroupName}.{tool.Name}")), MessageBoxButtonEnum.YesNo);
                return false;
            }


            if (tool.GroupName == "Logic")
            {
                if (tool.Name == "WhileStart" || tool.Name == "WhileEnd" || tool.Name == "Queue" || tool.Name == "Summary")
                {
                    _messageService.ShowMessageBox(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.TitleAdd"), string.Format(TranslateHelper.Translate("Atom.GroupModule.AddAtomValidata.ContentAtomForbid"), TranslateHelper.Translate($"{tool.GroupName}.{tool.Name}")), MessageBoxButtonEnum.YesNo);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// message always receives the translated key, whatever the result. A key that does not
        /// split into exactly two dot-separated parts is refused, so "A.B.C" returns false.
        /// </summary>
        public static bool CheckAtomTypeAllowByToolKey(string toolKey, out string message)
        {
            message = TranslateHelper.Translate(toolKey);
            string[] info = toolKey.Split('.');
            if (info.Length == 2)
            {
                string group = info[0];
                string toolName = info[1];
                if (ForbidAtomKeys.ContainsKey(group))
                {
                    if (ForbidAtomKeys[group].Any(x => x == "All")) return false;
                    if (ForbidAtomKeys[group].Any(x => x == toolName)) return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks each child of the SegAtoms element by its Key attribute and appends each refused
        /// tool's name plus " , " to errmsg; returns true only when errmsg stays empty. SegAtoms
        /// must exist, since Elements is called on its result.
        /// </summary>
        public bool CanCrossProcessImport(XElement xml, out string errmsg)
        {
            errmsg = "";
            foreach (var atomNode in xml.Element(SegAtoms).Elements())
            {
                if (!CheckAtomTypeAllowByToolKey(atomNode.GetAttributeValue("Key", ""), out var message))
                {
                    errmsg += message + " , ";
                }
            }
            return errmsg == "";
        }
        /// <summary>
        /// Applies the same fixed rules as AddAtomValidata without messages and without the
        /// instance lists; PasteAtoms uses it as a filter.
        /// </summary>
        public bool CanContainsAtom(ToolInfo tool)
        {
            if (tool.GroupName == "Signal" && tool.Name != "GroupStart")
            {
                return false;
            }
            else if (tool.Name == "GroupStart")
            {
                // A GroupStart passes only while the page has none, so a pasted GroupStart is
                // dropped whenever one already exists.
                if (this.Atoms.Where(x => x.Tool.Name == "GroupStart").Any())
                {
                    return false;
                }
            }
            if (tool.GroupName == "Module" && tool.Name == "ModuleIdoc")
            {
                return false;
            }
            if (tool.GroupName == "Logic")
            {
                if (tool.Name == "WhileStart" || tool.Name == "WhileEnd" || tool.Name == "Queue" || tool.Name == "Summary")
                {
                    return false;
                }
            }
            return true;
        }

        public override IList<IAtom> GetFlowpageAvailableAtoms(IAtom targetAtom)
        {
            // For an atom on another page, the candidates are the atoms in the group-start atom's
            // layer, taken from GetRelevantAtomsInSameLayer.
            if (!Atoms.Contains(targetAtom))
            {
                var firstAtom = Atoms.FirstOrDefault(x => x is IAtomGroupStart);
                return GetRelevantAtomsInSameLayer(firstAtom, true)
                    .Where(x =>
                    {
                        bool isGood = true;
                        var branchEnd = x as IAtomBranchEnd;
                        if (branchEnd != null && branchEnd.Start != null)
                        {
                            var branchSetting = branchEnd.Setting as AtomBranchEndSetting;
                            // A branch end is excluded when its start has a different number of
                            // non-default nodes than its setting has non-default branches; for
                            // example, 3 nodes against 2 branches excludes it.
                            if (branchEnd.Start.Nodes.Where(d => !d.ConditionInfo.IsDefault).Count() != (branchSetting.Branches.Where(e => !e.BranchNode.ConditionInfo.IsDefault).Count()))
                            {
                                isGood = false;
                            }
                        }
                        return isGood;
                    }).ToList();
            }
            else
            {
                return base.GetFlowpageAvailableAtoms(targetAtom);
            }
        }
        public IList<IDataItem> GetGroupInputItems()
        {
            // Input items come from the owning group module, not from this page.
            return AtomGroupBelongto.GetGroupInputItems();
        }

        protected override string GetNewAtomId()
        {
            // Uses the group's generator so ids match AddAtom's; the sequence is discarded.
            AtomGroupBelongto.GenerateIDAndSequence(out string id, out _);
            return id;
        }
        /// <summary>
        /// Group中使用
        /// </summary>
        public IAtom GetGroupModuleAtom()
        {
            return AtomGroupBelongto;
        }
    }
}
