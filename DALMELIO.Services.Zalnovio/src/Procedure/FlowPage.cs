/*
 * Holds a flow page's atoms, connectors and notes, resets them, and answers questions about how
 * atoms are wired together. The queries are breadth-first walks over the Connectors collection
 * that keep a visited set so cycles end. GetRelevantConnectors walks in both directions through
 * non-flow connectors and stops at signal atoms. GetPreSignal, GetGroupStart and GetStartAtom each
 * pick one entry out of its result. GetRelevantAtomsInSameLayer and GetBranchNode share a directed
 * walk whose per-atom flags say whether to follow incoming or outgoing connectors;
 * AddAtomToSearchQueueWhenStartSearch seeds that walk and AddAtomToSearchQueue feeds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using System.Data;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        #region Segment

        protected const string SegFlowPage = "FlowPage";
        protected const string SegAtoms = "Atoms";
        protected const string SegConnectors = "Connectors";
        protected const string SegNotes = "Notes";

        /// <summary>
        /// 跨流程复制
        /// </summary>
        public const string SegCrossProcessCopy = "CrossProcessCopy";

        /// <summary>
        /// 是否Group中
        /// </summary>
        public const string SegIsInGroup = "IsInGroup";

        #endregion

        #region Fields

        private IFlowPageUndoRedoManager _undoRedoManager;
        private IDisplayElementPositionController _displayElementMoveController;
        private IMessageBoxService _messageBoxService;
        /// <summary>
        /// Backing lists for the page contents. Reset and ResetWithoutDisposeAtom clear all three,
        /// while the graph queries below read the Connectors property.
        /// </summary>
        protected NotificationList<IAtom> _atoms;
        protected NotificationList<IConnector> _connectors;
        protected NotificationList<INote> _notes;
        private const string MessageTitleErrorKey = "Message.Connect.TitleError";

        #endregion

        #region Constructors

        /// <summary>
        /// Drops all undo/redo history and ends any element move in progress.
        /// ResetWithoutDisposeAtom calls it last, so no history remains for elements that were just
        /// cleared.
        /// </summary>
        public void ClearAction()
        {
            UndoRedoManager.Clear();

            DisplayElementMoveController.EndMove();
        }

        /// <summary>
        /// Disposes every atom that implements IDisposable, then clears everything. Use
        /// ResetWithoutDisposeAtom instead when the atom objects must stay usable after the page is
        /// emptied.
        /// </summary>
        public void Reset()
        {
            // Disposal has to come before the clear, because afterwards the list no longer holds
            // the atoms.
            foreach (var item in _atoms)
            {
                if (item is IDisposable disposable)
                    disposable?.Dispose();
            }
              
            ResetWithoutDisposeAtom();
        }

        public void ResetWithoutDisposeAtom()
        {
            _atoms.Clear();
            _connectors.Clear();
            _notes.Clear();
            Signals.Clear();
            ClearAction();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// For each connector ending at the given atom (matched by Id), finds the signal that
        /// governs that connector's source atom and pairs the two. Pair Ids number repeats of the
        /// same signal in order: if two incoming connectors both trace back to a signal with Id
        /// "S", the first pair gets "S_0" and the second "S_1". Sources with no governing signal
        /// are skipped.
        /// </summary>
        public IList<IAtomFlowPairInfo> GetFlowNodes(IAtomFlow atom)
        {
            var resultList = new List<IAtomFlowPairInfo>() { };

            foreach (var item in Connectors.Where(x => x.TargetAtom.Id.Equals(atom.Id)))
            {
                var sourceAtom = item.SourceAtom;
                var signal = GetPreSignal(item.SourceAtom);
                if (null != signal)
                {
                    // This is counted before the Add below, so the suffix equals the number of
                    // earlier pairs for this signal.
                    var integrantList = resultList.Where(x => x.Signal.Id.Equals(signal.Id));
                    resultList.Add(new AtomFlowPairInfo(signal, sourceAtom) { Id = signal.Id + $"_{integrantList.Count()}" });
                }
            }

            return resultList;
        }

        /// <summary>
        /// Returns the atom itself if it is a group start. Otherwise returns the source of the
        /// first connector, in GetRelevantConnectors discovery order, that starts at a group start,
        /// or null when none is reachable. A branch node is replaced by its owning atom before the
        /// search.
        /// </summary>
        public IAtomGroupStart GetGroupStart(IAtom atom)
        {
            if (atom is IAtomGroupStart result)
            {
                return result;
            }
            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var connecotrs = this.GetRelevantConnectors(atom);
            foreach (var connector in connecotrs)
            {
                if (connector.SourceAtom is IAtomGroupStart)
                {
                    return (IAtomGroupStart)connector.SourceAtom;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetGroupStart, but for a signal atom. GetRelevantConnectors never
        /// enqueues signal atoms, so the region ends at signals and the result is a signal wired
        /// directly into the region, not one further upstream.
        /// </summary>
        public IAtomSignal GetPreSignal(IAtom atom)
        {
            if (atom is IAtomSignal result)
            {
                return result;
            }
            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var connecotrs = this.GetRelevantConnectors(atom);
            foreach (var connector in connecotrs)
            {
                if (connector.SourceAtom is IAtomSignal)
                {
                    return (IAtomSignal)connector.SourceAtom;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every signal atom that receives a connector from the region connected to the
        /// given atom, paired with that connector. Unlike the other walks, it skips
        /// IConnectorSignal connectors rather than IConnectorFlow ones. A signal can appear in
        /// several pairs if several connectors reach it.
        /// </summary>
        private List<(IAtomSignal atomSignal, IConnector connector)> GetPostSignals(IAtom atom)
        {
            var result = new List<(IAtomSignal, IConnector)>();

            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var visitedAtoms = new HashSet<IAtom>();
            var queue = new Queue<IAtom>();
            queue.Enqueue(atom);
            visitedAtoms.Add(atom);

            while (queue.Count > 0)
            {
                // Every connector is rescanned for each dequeued atom, so the cost grows with
                // atoms times connectors.
                var currentAtom = queue.Dequeue();

                // 查找所有相关的连接
                var connections = this.Connectors
                    .Where(c => !(c is IConnectorSignal)); // 假设只有普通连接会影响执行顺序

                foreach (var connection in connections)
                {
                    // A connector leaving a branch node counts as leaving the node's owner, so the
                    // owner's region includes its arms.
                    IAtom nextAtom = connection.SourceAtom;
                    if (nextAtom is IAtomBranchNode nodeV1)
                    {
                        nextAtom = nodeV1.Owner;
                    }

                    var sourceMatch = nextAtom?.Id == currentAtom.Id;
                    var targetMatch = connection.TargetAtom?.Id == currentAtom.Id;

                    if (sourceMatch || targetMatch)
                    {
                        // The walk is undirected: whichever end of the connector is not the
                        // current atom is the neighbour.
                        IAtom relevantAtom = sourceMatch ? connection.TargetAtom : nextAtom;

                        if (sourceMatch && relevantAtom is IAtomSignal)
                        {
                            // 如果源原子匹配，则将目标原子（如果是信号）添加到后继信号列表
                            result.Add((relevantAtom as IAtomSignal, connection));
                        }

                        // Signals are recorded but never enqueued, so the walk stops at them and
                        // does not spread into other signal-driven regions.
                        if (relevantAtom != null && !(relevantAtom is IAtomSignal) && !visitedAtoms.Contains(relevantAtom))
                        {
                            visitedAtoms.Add(relevantAtom);
                            queue.Enqueue(relevantAtom);
                        }
                    }
                }

                // Branch nodes are enqueued explicitly, because connectors that end at a node name
                // the node rather than its owner and would otherwise never match.
                if (currentAtom is IAtomBranchStart branchStart)
                {
                    foreach (var branchNode in branchStart.Nodes)
                    {
                        if (!visitedAtoms.Contains(branchNode))
                        {
                            visitedAtoms.Add(branchNode);
                            queue.Enqueue(branchNode);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns every non-flow connector reachable from the atom by an undirected walk, in
        /// discovery order and without duplicates, leaving out those that end at a signal.
        /// Connectors leaving a signal or a group start are kept, and GetPreSignal, GetGroupStart
        /// and GetStartAtom depend on that. The starting atom itself is not checked for being a
        /// signal.
        /// </summary>
        public IList<IConnector> GetRelevantConnectors(IAtom atom)
        {
            var connectors = new List<IConnector>();

            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var visitedAtoms = new HashSet<IAtom>();
            var queue = new Queue<IAtom>();
            queue.Enqueue(atom);
            visitedAtoms.Add(atom);

            while (queue.Count > 0)
            {
                var currentAtom = queue.Dequeue();

                // 查找所有相关的连接
                var relevantConnectors = this.Connectors
                    .Where(c => !(c is IConnectorFlow)); // 假设只有普通连接会影响执行顺序

                foreach (var connection in relevantConnectors)
                {
                    IAtom nextAtom = connection.SourceAtom;
                    if (nextAtom is IAtomBranchNode nodeV1)
                    {
                        nextAtom = nodeV1.Owner;
                    }

                    var sourceMatch = nextAtom?.Id == currentAtom.Id;
                    var targetMatch = connection.TargetAtom?.Id == currentAtom.Id;
                    // A connector into a signal is neither kept nor followed, so downstream
                    // signals bound the region.
                    if ((sourceMatch || targetMatch) && (!(connection.TargetAtom is IAtomSignal)))
                    {
                        // Both ends of a connector can be visited, so Contains keeps it from being
                        // added twice.
                        if (!connectors.Contains(connection))
                            connectors.Add(connection);

                        IAtom relevantAtom = sourceMatch ? connection.TargetAtom : nextAtom;
                        if (relevantAtom != null && !(relevantAtom is IAtomSignal) && !visitedAtoms.Contains(relevantAtom))
                        {
                            visitedAtoms.Add(relevantAtom);
                            queue.Enqueue(relevantAtom);
                        }
                    }
                }

                if (currentAtom is IAtomBranchStart branchStart)
                {
                    foreach (var node2 in branchStart.Nodes)
                    {
                        if (!visitedAtoms.Contains(node2))
                        {
                            visitedAtoms.Add(node2);
                            queue.Enqueue(node2);
                        }
                    }
                }
            }

            return connectors.Where(x => !(x.TargetAtom is IAtomSignal)).ToList();
        }

        /// <summary>
        /// Collects the atoms at the same nesting level as the given one by walking backward along
        /// incoming connectors and forward along outgoing ones. Each branch or while block is
        /// treated as a unit: its start and end are listed, but its interior is jumped over. The
        /// result list is checked separately from the visited set, so the starting atom is also
        /// listed when a connector leads back to it. Signal sources met while walking backward are
        /// listed but not walked from.
        /// </summary>
        public IList<IAtom> GetRelevantAtomsInSameLayer(IAtom atom, bool needWhileHierarchicalAtoms)
        {
            List<IAtom> result = new List<IAtom>();

            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var visitedAtoms = new HashSet<IAtom>();
            var queue = new Queue<(IAtom, bool, bool)>();
            AddAtomToSearchQueueWhenStartSearch(atom, ref queue, ref visitedAtoms);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                var currentAtom = current.Item1;
                var isSearchPreNeeded = current.Item2;
                var isSearchPostNeeded = current.Item3;

                // 查找所有相关的连接
                var relevantConnectors = this.Connectors
                    .Where(c => !(c is IConnectorFlow)); // 假设只有普通连接会影响执行顺序

                foreach (var connection in relevantConnectors)
                {
                    if (isSearchPreNeeded)
                    {
                        // Unlike the undirected walks, branch-node sources are not mapped to their
                        // owner here.
                        IAtom atomNode = connection.SourceAtom;
                        if (connection.TargetAtom?.Id == currentAtom.Id)
                        {
                            var relevantAtom = atomNode;
                            var nextSearchPre = true;
                            var nextSearchPost = true;
                            // Arriving backward at a block end means the block sits before the
                            // current atom. The end itself is walked only forward, so the walk
                            // does not descend into the block.
                            if (relevantAtom is IAtomBranchEnd || relevantAtom is IAtomWhileEnd)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                            }

                            // A branch node or while start as the source means the walk would
                            // leave the inside of a block for its enclosing layer, so that source
                            // is neither listed nor followed.
                            if (!(relevantAtom is IAtomBranchNode || relevantAtom is IAtomWhileStart))
                            {
                                if (!result.Contains(relevantAtom))
                                {
                                    result.Add(relevantAtom);
                                }

                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }

                            // With this flag, the contents of a loop found behind the current
                            // atom, as returned by GetWhileAtoms, are merged in without
                            // duplicates.
                            if (needWhileHierarchicalAtoms)
                            {
                                if (relevantAtom is IAtomWhileEnd whileEndTemp)
                                {
                                    foreach (var atomTemp in GetWhileAtoms(whileEndTemp.Start, whileEndTemp, false, needWhileHierarchicalAtoms))
                                    {
                                        if (!result.Contains(atomTemp))
                                        {
                                            result.Add(atomTemp);
                                        }
                                    }
                                }
                            }

                            // The end was just listed, so its start is listed too, and the
                            // backward walk resumes from the start, skipping the block body.
                            if (relevantAtom is IAtomBranchEnd branchEnd && branchEnd.Start != null)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                                if (result.Contains(relevantAtom) && !result.Contains(branchEnd.Start))
                                {
                                    result.Add(branchEnd.Start);
                                }
                                relevantAtom = branchEnd.Start;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                            else if (relevantAtom is IAtomWhileEnd whileEnd && whileEnd.Start != null)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                                if (result.Contains(relevantAtom) && !result.Contains(whileEnd.Start))
                                {
                                    result.Add(whileEnd.Start);
                                }
                                relevantAtom = whileEnd.Start;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                        }
                    }

                    if (isSearchPostNeeded)
                    {
                        if (connection.SourceAtom?.Id == currentAtom.Id)
                        {
                            var relevantAtom = connection.TargetAtom;
                            var nextSearchPre = true;
                            var nextSearchPost = true;
                            // A block start reached going forward is walked only backward, so its
                            // connectors into the block are not followed.
                            if (relevantAtom is IAtomBranchStart || relevantAtom is IAtomWhileStart)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                            }

                            // Reaching a block end going forward means leaving a block's interior,
                            // which belongs to another layer, so the end is not listed here.
                            if (!(relevantAtom is IAtomBranchEnd || relevantAtom is IAtomWhileEnd))
                            {
                                if (!result.Contains(relevantAtom))
                                {
                                    result.Add(relevantAtom);
                                }

                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }

                            // Jumps from the block start to its end and continues forward from
                            // there, so the atoms after the block are still collected.
                            if (relevantAtom is IAtomBranchStart branchTart && branchTart.End != null)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                                if (result.Contains(relevantAtom) && !result.Contains(branchTart.End))
                                {
                                    result.Add(branchTart.End);
                                }
                                relevantAtom = branchTart.End;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                            else if (relevantAtom is IAtomWhileStart whileTart && whileTart.End != null)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                                if (result.Contains(relevantAtom) && !result.Contains(whileTart.End))
                                {
                                    result.Add(whileTart.End);
                                }
                                relevantAtom = whileTart.End;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the target of the first connector in the region whose source is a signal or
        /// group start, which is the first atom after the region's entry point. Returns null if the
        /// region has no such connector.
        /// </summary>
        public IAtom GetStartAtom(IAtom atom)
        {
            if (atom is IAtomBranchNode node)
            {
                atom = node.Owner;
            }

            var connecotrs = this.GetRelevantConnectors(atom);

            foreach (var connector in connecotrs)
            {
                if (connector.SourceAtom is IAtomSignal || connector.SourceAtom is IAtomGroupStart)
                {
                    return connector.TargetAtom;
                }
            }

            return null;
        }

        /// <summary>
        /// Marks an atom visited when it is queued rather than when it is processed. Each atom is
        /// therefore queued once and keeps the direction flags of its first arrival. Null atoms and
        /// signals are never queued.
        /// </summary>
        private void AddAtomToSearchQueue(IAtom atom, bool searchPre, bool searchPost, ref Queue<(IAtom, bool, bool)> queue, ref HashSet<IAtom> visitedAtoms)
        {
            if (atom != null && (!(atom is IAtomSignal)) && (!visitedAtoms.Contains(atom)))
            {
                visitedAtoms.Add(atom);
                queue.Enqueue((atom, searchPre, searchPost));
            }
        }

        /// <summary>
        /// Seeds the directed walk. A block start is queued backward-only and its end forward-only,
        /// and the same pairing applies when starting from an end. For a branch start S with end E,
        /// the queue starts as (S, backward) and (E, forward), so the block interior is skipped.
        /// Any other atom is searched in both directions.
        /// </summary>
        private void AddAtomToSearchQueueWhenStartSearch(IAtom atom, ref Queue<(IAtom, bool, bool)> queue, ref HashSet<IAtom> visitedAtoms)
        {
            if (atom is IAtomBranchStart branchTart)
            {
                AddAtomToSearchQueue(atom, true, false, ref queue, ref visitedAtoms);
                if (branchTart.End != null)
                {
                    AddAtomToSearchQueue(branchTart.End, false, true, ref queue, ref visitedAtoms);
                }
            }
            else if (atom is IAtomBranchEnd branchEnd)
            {
                AddAtomToSearchQueue(atom, false, true, ref queue, ref visitedAtoms);
                if (branchEnd.Start != null)
                {
                    AddAtomToSearchQueue(branchEnd.Start, true, false, ref queue, ref visitedAtoms);
                }
            }
            else if (atom is IAtomWhileStart whileTart)
            {
                AddAtomToSearchQueue(atom, true, false, ref queue, ref visitedAtoms);
                if (whileTart.End != null)
                {
                    AddAtomToSearchQueue(whileTart.End, false, true, ref queue, ref visitedAtoms);
                }
            }
            else if (atom is IAtomWhileEnd whileEnd)
            {
                AddAtomToSearchQueue(atom, false, true, ref queue, ref visitedAtoms);
                if (whileEnd.Start != null)
                {
                    AddAtomToSearchQueue(whileEnd.Start, true, false, ref queue, ref visitedAtoms);
                }
            }
            else
            {
                AddAtomToSearchQueue(atom, true, true, ref queue, ref visitedAtoms);
            }
        }

        /// <summary>
        /// Finds the branch arm an atom sits on. It returns the first branch node, and the
        /// connector leaving it, met while walking backward through the atom's layer, jumping over
        /// nested closed blocks. A branch node passed in is returned with a null connector, and
        /// (null, null) means no arm was found.
        /// </summary>
        public (IAtomBranchNode node, IConnector connector) GetBranchNode(IAtom atom)
        {
            if (atom is IAtomBranchNode node)
            {
                return (node, null);
            }

            var visitedAtoms = new HashSet<IAtom>();
            var queue = new Queue<(IAtom, bool, bool)>();
            AddAtomToSearchQueueWhenStartSearch(atom, ref queue, ref visitedAtoms);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                var currentAtom = current.Item1;
                var isSearchPreNeeded = current.Item2;
                var isSearchPostNeeded = current.Item3;

                // 查找所有相关的连接
                var relevantConnectors = this.Connectors
                    .Where(c => !(c is IConnectorFlow)); // 假设只有普通连接会影响执行顺序

                foreach (var connection in relevantConnectors)
                {
                    if (isSearchPreNeeded)
                    {
                        IAtom atomNode = connection.SourceAtom;

                        var sourceMatch = false;
                        if (connection.TargetAtom?.Id == currentAtom.Id)
                        {
                            sourceMatch = true;
                        }

                        // The first connector from a branch node ends the whole search, so the
                        // answer depends on connector order when several arms qualify.
                        if (atomNode is IAtomBranchNode branchNode)
                        {
                            if (sourceMatch)
                            {
                                return (branchNode, connection);
                            }
                        }

                        if (sourceMatch)
                        {
                            var relevantAtom = atomNode;
                            if (relevantAtom is IAtomBranchNode)
                            {
                                return (relevantAtom as IAtomBranchNode, connection);
                            }

                            var nextSearchPre = true;
                            var nextSearchPost = true;
                            if (relevantAtom is IAtomBranchEnd || relevantAtom is IAtomWhileEnd)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                            }

                            // The backward walk does not go past a while start, so an atom inside
                            // a loop body looks for an arm only within the loop.
                            if (!(relevantAtom is IAtomWhileStart))
                            {
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }

                            if (relevantAtom is IAtomBranchEnd branchEnd && branchEnd.Start != null)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                                relevantAtom = branchEnd.Start;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                            else if (relevantAtom is IAtomWhileEnd whileEnd && whileEnd.Start != null)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                                relevantAtom = whileEnd.Start;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                        }
                    }

                    // Atoms after the current one are queued too, because their own backward walks
                    // may reach the branch node.
                    if (isSearchPostNeeded)
                    {
                        if (connection.SourceAtom?.Id == currentAtom.Id)
                        {
                            var relevantAtom = connection.TargetAtom;
                            var nextSearchPre = true;
                            var nextSearchPost = true;
                            if (relevantAtom is IAtomBranchStart || relevantAtom is IAtomWhileStart)
                            {
                                nextSearchPre = true;
                                nextSearchPost = false;
                            }

                            if (!(relevantAtom is IAtomBranchEnd || relevantAtom is IAtomWhileEnd))
                            {
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }

                            if (relevantAtom is IAtomBranchStart branchTart && branchTart.End != null)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                                relevantAtom = branchTart.End;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                            else if (relevantAtom is IAtomWhileStart whileTart && whileTart.End != null)
                            {
                                nextSearchPre = false;
                                nextSearchPost = true;
                                relevantAtom = whileTart.End;
                                AddAtomToSearchQueue(relevantAtom, nextSearchPre, nextSearchPost, ref queue, ref visitedAtoms);
                            }
                        }
                    }
                }
            }

            return (null, null); // 如果无法找到对应的 IAtomBranchNode，则返回 null
        }

        #endregion
    }
}
