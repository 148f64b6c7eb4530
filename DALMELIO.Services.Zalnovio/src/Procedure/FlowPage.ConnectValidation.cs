/*
 * Checks whether a proposed connector between two atoms of a flow diagram may be added. On the
 * first rule it breaks, it shows an error message box with a resource key and returns false.
 * ValidConnect runs general checks first, then takes one of three branches: signal to ordinary
 * atom, ordinary atom to signal, or atom to atom, where the last keeps branch and while structures
 * paired. Adding a connector ignores one whose source and target ids match an existing one, and
 * refreshes every while end and branch end after a real add. The same part also picks the
 * connector class from the endpoints, gathers connectors touching a set of atoms, and adds notes
 * with optional undo recording.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        /// <summary>
        /// Returns true only when every applicable rule passes. Each failure shows one message box
        /// and returns false at once, so the user sees only the first rule broken.
        /// removedConnectors is assigned before any check so the out parameter is set on every
        /// return path.
        /// </summary>
        private bool ValidConnect(IConnector connector, out List<IConnector> removedConnectors)
        {
            removedConnectors = new List<IConnector>();

            // These three checks (duplicate, closed loop, alternate path) apply to every kind of
            // endpoint. They run before the endpoint-type rules.
            if (CheckIsConnectorExist(connector))
            {
                _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.ExistedConnector", MessageBoxButtonEnum.Yes, true);
                return false;
            }

            if (CheckIsLoop(connector))
            {
                _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.FormAClosedLoop", MessageBoxButtonEnum.Yes, true);
                return false;
            }

            if(CheckSourceToTargetHasAnotherPath(connector))
            {
                _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.HasAnotherPath", MessageBoxButtonEnum.Yes, true);
                return false;
            }


            // The start atoms are looked up once here and reused by several branches below. A null
            // start atom is treated as a distinct case: a flow source without one is rejected at
            // the FlowNoSignal check, and the cross-flow check only applies when both are
            // non-null.
            var srcFirstAtom = GetStartAtom(connector.SourceAtom);
            var targetFirstAtom = GetStartAtom(connector.TargetAtom);
            // A signal may never be connected directly to another signal. The branches below
            // therefore assume at most one endpoint is a signal.
            if (connector.SourceAtom is IAtomSignal && connector.TargetAtom is IAtomSignal)
            {
                _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalToSignal", MessageBoxButtonEnum.Yes, true);
                return false;
            }
            #region 信号修改至其他节点
            // A signal may only point at a free-standing atom. The target must not be a branch end
            // or while end, must not sit under a branch node or while start, and must not already
            // have a preceding signal.
            if (connector.SourceAtom is IAtomSignal && !(connector.TargetAtom is IAtomSignal))
            {
                if (connector.TargetAtom is IAtomBranchEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalToBranchEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (connector.TargetAtom is IAtomWhileEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalToWhileEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }

                // true is passed for the target side and false for the source side, the same
                // convention used by every lookup of this kind in the method.
                var (targetNode, targetNodeConnector) = GetBranchNodeOrWhileStart(connector.TargetAtom, true);
                if (targetNode != null)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalToAtomInBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                    return false;
                }

                var targetPreSignal = GetPreSignal(connector.TargetAtom);
                if (targetPreSignal != null)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalToAtomInFlow", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
            }
            #endregion
            #region 节点修改连接信号
            else if (!(connector.SourceAtom is IAtomSignal) && connector.TargetAtom is IAtomSignal)
            {
                // A signal target must also be a flow atom. For such a target, CreateConnector
                // builds a ConnectorFlow.
                if (!(connector.TargetAtom is IAtomFlow))
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SignalAsTarget", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (srcFirstAtom == null)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.FlowNoSignal", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                // Rejects the connection when another connector already feeds this flow from an
                // atom with the same start atom. For example, if atoms A and B both start at S and
                // A already connects to flow F, connecting B to F is refused. Distinct only
                // collapses repeated start atoms before the membership test.
                if (Connectors.Where((x) => { return x.TargetAtom.Id == connector.TargetAtom.Id; })
                    .Select(x => GetStartAtom(x.SourceAtom))
                    .Distinct()
                    .Contains(srcFirstAtom))
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.SameSignalToFlow", MessageBoxButtonEnum.Yes, true);
                    return false;
                }

                if (connector.SourceAtom is IAtomBranchNode)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchNodeToSignal", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (connector.SourceAtom is IAtomWhileStart)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileStartToSignal", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                // Only an enclosing while start blocks the connection here. An atom enclosed by a
                // branch node may still feed a flow.
                var (sourceNode, sourceNodeConnector) = GetBranchNodeOrWhileStart(connector.SourceAtom, false);
                if (sourceNode != null && sourceNode is IAtomWhileStart)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.AtomInWhileToSignal", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
            }
            #endregion
            else
            {
                // Outside a group flow page, two atoms with different known start atoms cannot be
                // joined. If either start atom is null this check is skipped and the later
                // enclosure rules decide.
                if (srcFirstAtom != null && targetFirstAtom != null && srcFirstAtom.Id != targetFirstAtom.Id && !(this is IGroupFlowPage))
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.AtomInDifferentFlow", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                #region 指向限制
                // A branch node or while start may not jump straight to any closing atom; at least
                // one atom must sit between them.
                if (connector.SourceAtom is IAtomBranchNode && connector.TargetAtom is IAtomBranchEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchNodeToBranchEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (connector.SourceAtom is IAtomBranchNode && connector.TargetAtom is IAtomWhileEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchNodeToWhileEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (connector.SourceAtom is IAtomWhileStart && connector.TargetAtom is IAtomBranchEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileStartToBranchEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                if (connector.SourceAtom is IAtomWhileStart && connector.TargetAtom is IAtomWhileEnd)
                {
                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileStartToWhileEnd", MessageBoxButtonEnum.Yes, true);
                    return false;
                }
                #endregion
                #region 分支及循环节点特殊关系处理
                // A branch node has at most one outgoing connector. Its target may only be free or
                // already enclosed by this same branch node.
                if (connector.SourceAtom is IAtomBranchNode branchNode)
                {
                    if (Connectors.Any(c => c.SourceAtom.Id == branchNode.Id))
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchNodeAlreadyConnected", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                    var (targetNode, targetNodeConnector) = GetSignalOrBranchNodeOrWhileStart(connector.TargetAtom, true);
                    if (targetNode != null && targetNode.Id != branchNode.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchNodeToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                }
                else if (connector.SourceAtom is IAtomWhileStart whileStart)
                {
                    if (Connectors.Any(c => c.SourceAtom.Id == whileStart.Id))
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileStartAlreadyConnected", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                    var (targetNode, targetNodeConnector) = GetSignalOrBranchNodeOrWhileStart(connector.TargetAtom, true);
                    if (targetNode != null && targetNode.Id != whileStart.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileStartToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                }
                else if (connector.TargetAtom is IAtomBranchEnd branchEnd)
                {
                    // Only the node is used; the connector that GetBranchNode also returns is
                    // discarded.
                    var sourceBranchNode = GetBranchNode(connector.SourceAtom).Item1;
                    if (sourceBranchNode == null)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndToBranchNode", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                    if (sourceBranchNode.Owner.End != null && sourceBranchNode.Owner.End.Id != branchEnd.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                    if (branchEnd.Start != null && sourceBranchNode.Owner.Id != branchEnd.Start.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                    if (GetBranchNodes(branchEnd).Contains(sourceBranchNode))
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndConnectSameNode", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                }
                else if (connector.TargetAtom is IAtomWhileEnd whileEnd)
                {
                    // When the source lies under a node and the while end already knows its start,
                    // they must match. The id comparison only runs after Start is known to be
                    // non-null.
                    var (sourceNode, sourceNodeConnector) = GetBranchNodeOrWhileStart(connector.SourceAtom, false);
                    if (sourceNode != null && whileEnd.Start != null && sourceNode.Id != whileEnd.Start?.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                    // Unlike the check above, a source with no enclosing while start is rejected
                    // outright.
                    var (sourceWhileStart, sourceWhileStartConnector) = GetWhileStart(connector.SourceAtom, false);
                    if (sourceWhileStart == null)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileEndToWhileStart", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                    // A while end accepts a single incoming connector, so any existing connector
                    // into it blocks the new one.
                    if (Connectors.Any(c => c.TargetAtom.Id == whileEnd.Id))
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.WhileEndAlreadyConnected", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                    if (sourceWhileStart.End != null && sourceWhileStart.End.Id != whileEnd.Id)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndToOtherBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }
                }
                else
                {
                    // Ordinary atom to ordinary atom. Both sides are tested for an enclosing
                    // branch node or while start, and the results must agree.
                    var sourceNode = GetBranchNodeOrWhileStart(connector.SourceAtom, false).Item1;
                    var targetNode = GetBranchNodeOrWhileStart(connector.TargetAtom, true).Item1;
                    if (connector.SourceAtom is IAtomBranchEnd sourceBranchEnd && sourceBranchEnd.Start != null)
                    {
                        // A branch end may only lead onward once every non-default branch node of
                        // its start has been connected to it. Example: a start with three nodes,
                        // one default, has two non-default nodes; if the setting lists only one
                        // non-default branch, 2 differs from 1 and the connection is refused.
                        var setting = sourceBranchEnd.Setting as AtomBranchEndSetting;
                        if (sourceBranchEnd.Start.Nodes.Where(x => !x.ConditionInfo.IsDefault).Count() != setting.Branches.Where(x => !x.BranchNode.ConditionInfo.IsDefault).Count())
                        {
                            _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.BranchEndNotConnectedToAllBranchNode", MessageBoxButtonEnum.Yes, true);
                            return false;
                        }
                    }

                    // An enclosed atom with no start atom may not reach an atom that has one. The
                    // next check is the mirror case for an enclosed target.
                    if (sourceNode != null && srcFirstAtom == null && targetFirstAtom != null)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.AtomInBranchOrWhileToOtherFlow", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                    if (targetNode != null && targetFirstAtom == null && srcFirstAtom != null)
                    {
                        _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.AtomInBranchOrWhileToOtherFlow", MessageBoxButtonEnum.Yes, true);
                        return false;
                    }

                    // When both atoms are enclosed they must share the same enclosing node. Two
                    // different branch nodes get their own message; any other mismatch, such as a
                    // branch node against a while start, gets the general one.
                    if (sourceNode != null && targetNode != null)
                    {
                        if (sourceNode is IAtomBranchNode if1)
                        {
                            if (targetNode is IAtomBranchNode if2)
                            {
                                if (if1.Id != if2.Id)
                                {
                                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.DifferentBranchNode", MessageBoxButtonEnum.Yes, true);
                                    return false;
                                }
                            }
                            else
                            {
                                if (sourceNode.Id != targetNode.Id)
                                {
                                    _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.DifferentBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (sourceNode.Id != targetNode.Id)
                            {
                                _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.DifferentBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                                return false;
                            }
                        }
                    }
                    else if (sourceNode != null || targetNode != null)
                    {
                        if (srcFirstAtom != null && targetFirstAtom != null)
                        {
                            _messageBoxService.ShowMessageBox(MessageTitleErrorKey, "Message.Connect.DifferentBranchOrWhile", MessageBoxButtonEnum.Yes, true);
                            return false;
                        }
                    }
                }
                #endregion
            }
            return true;
        }

        #region AddConnector

        /// <summary>
        /// Adds the connector unless one with the same source and target ids is already present.
        /// That duplicate case returns silently without refreshing, while a real add always
        /// refreshes all while and branch ends.
        /// </summary>
        protected void InnerAddConnector(IConnector connector)
        {
            if (_connectors.Any(x => x.SourceAtom.Id == connector.SourceAtom.Id && x.TargetAtom.Id == connector.TargetAtom.Id))
            {
                return;
            }
            _connectors.Add(connector);
            RefreshAllWhileEndAndBranchEnd();
        }

        /// <summary>
        /// Used when undo or redo restores a connector. A connector from a branch node is skipped
        /// if the node no longer has an owner or was removed from its owner's node list, so no
        /// connector is attached to a node that is no longer part of a branch.
        /// </summary>
        private void InnerAddConnectorUndoRedo(IConnector connector)
        {
            if (connector.SourceAtom is IAtomBranchNode branchNode)
            {
                if (branchNode.Owner == null || !branchNode.Owner.Nodes.Contains(branchNode))
                {
                    return;
                }
            }

            InnerAddConnector(connector);
        }

        #endregion


        /// <summary>
        /// A signal source takes precedence, so signal-to-flow yields ConnectorSignal.
        /// signalTypeEnum is used only in that case; otherwise a flow target gives ConnectorFlow
        /// and everything else a plain Connector.
        /// </summary>
        protected IConnector CreateConnector(IAtom src, IAtom target, SignalTypeEnum signalTypeEnum = SignalTypeEnum.ShowMessage)
        {
            IConnector result;
            if (src is IAtomSignal)
            {
                result = new ConnectorSignal(src, target, signalTypeEnum);
            }
            else if (target is IAtomFlow)
            {
                result = new ConnectorFlow(src, target);
            }
            else
            {
                result = new Connector(src, target);
            }
            return result;
        }

        /// <summary>
        /// Collects every connector whose source or target id matches one of the atoms, leaving out
        /// connectors already present in items. Every element of atoms is cast to IAtom and every
        /// connector to IDiagramDesignItem, so both casts must hold.
        /// </summary>
        private IList<IConnector> GetConnectorsFromAtoms(IList<IDiagramDesignItem> atoms, IList<IDiagramDesignItem> items)
        {
            List<IConnector> connectorList = new List<IConnector>();
            foreach (IDiagramDesignItem atom in atoms)
            {
                connectorList.AddRange(_connectors.Where(it => (it.SourceAtom.Id.Equals(((IAtom)atom).Id) || it.TargetAtom.Id.Equals(((IAtom)atom).Id)) && !items.Contains((IDiagramDesignItem)it)));
                // Connectors attach to a branch start's nodes rather than to the start itself. The
                // nodes' connectors are gathered as well, iterating over a ToList copy of Nodes.
                if (atom is IAtomBranchStart branchStart)
                {
                    foreach (IAtomBranchNode node in branchStart.Nodes.ToList())
                        connectorList.AddRange(_connectors.Where(it => (it.SourceAtom.Id.Equals(node.Id) || it.TargetAtom.Id.Equals(node.Id)) && !items.Contains((IDiagramDesignItem)it)));
                }
            }
            return connectorList;
        }

        #region 注释

        /// <summary>
        /// Width and height come from the DiagramDesigner resource values NoteWidth and NoteHight,
        /// defaulting to 250 and 200. The note is always added with undo recording requested.
        /// </summary>
        public void AddNote(double top, double left)
        {
            Note note = new Note(top, left, ResourceManager.GetValue<int>("DiagramDesigner", "NoteWidth", 250), ResourceManager.GetValue<int>("DiagramDesigner", "NoteHight", 200));
            this.AddNote(note, true);
        }

        /// <summary>
        /// The note is added before the action is recorded. The recorded action holds
        /// InnerRemoveNote for undo and InnerAddNote for redo, and nothing is recorded when
        /// isUndoRedo is false or recording is not currently allowed.
        /// </summary>
        private void AddNote(INote note, bool isUndoRedo = true)
        {
            this.InnerAddNote(note);

            if (isUndoRedo)
            {
                if (this.CanRecordUndoRedoAction())
                {
                    this.RecordUndoRedoAction(new NoteAddRemoveAction(note, InnerRemoveNote, InnerAddNote));
                }

            }
        }

        /// <summary>
        /// Appends without checking for an existing copy of the same note.
        /// </summary>
        private void InnerAddNote(INote note)
        {
            _notes.Add(note);
        }


        #endregion
    }

}
