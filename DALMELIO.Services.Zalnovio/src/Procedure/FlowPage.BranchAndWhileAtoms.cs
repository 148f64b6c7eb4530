/*
 * Finds structural atoms on a flow page by breadth-first searches over its connectors, skipping
 * flow connectors. It can find the nearest branch or while end, the nearest upstream signal,
 * branch node, while start or group start, and the set of atoms enclosed by a branch or while
 * block. Each search keeps a queue of (atom, flag, flag) entries and a visited set that is passed
 * by ref to every enqueue call. For each dequeued atom it scans all Connectors. When Item2 is set
 * it follows connectors that end at the atom back to their source, and when Item3 is set it
 * follows connectors that leave the atom on to their target. Reaching a branch or while start or
 * end also queues the partner atom at the other side of the block, so the walk can step over the
 * block. GetHierarchicalAtoms and the two collectors call each other to gather nested blocks when
 * the caller asks for them.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public partial class FlowPage : IFlowPageRetrival, IImportExport, IFlowPageTransaction, IFlowPage, ISerialize, IUndoRedo
    {
        /// <summary>
        /// Returns the first branch or while end found as the target of a connector leaving a
        /// visited atom, together with that connector, or (atom, null) when the atom is itself an
        /// end and is not skipped. Example: with a→S, S.End = E and E→b→W, the connector a→S queues
        /// S and also queues E through S.End. E is never returned, because it was not reached as a
        /// connector target. If the search reaches b, the connector b→W returns (W, b→W). When
        /// nothing is found the result is (null, null).
        /// </summary>
        public (IAtom atom, IConnector con) GetBranchEndOrWhileEnd(IAtom atom, bool isSkipCurrentBranchEndOrWhileEnd = false)
        {
            if (!isSkipCurrentBranchEndOrWhileEnd)
            {
                if (atom is IAtomWhileEnd || atom is IAtomBranchEnd)
                    return (atom, null);
            }

            // Each search owns its queue and visited set, so repeated calls share no state.
            var searchedAtoms = new HashSet<IAtom>();
            var atomsQ = new Queue<(IAtom, bool, bool)>();
            AddAtomToSearchQueueWhenStartSearch(atom, ref atomsQ, ref searchedAtoms);
            while (atomsQ.Count > 0)
            {
                var a = atomsQ.Dequeue();
                // Every dequeue scans the whole Connectors collection, so the cost grows with
                // atoms times connectors.
                foreach (var con in Connectors)
                {
                    if (con is not IConnectorFlow)
                    {
                        var sourceMatched = false;
                        // Item2 means walking against the arrow: the connector must end at the
                        // dequeued atom, and its source becomes the next atom.
                        if (a.Item2)
                        {
                            var otherAtom = con.SourceAtom;
                            sourceMatched = con.TargetAtom?.Id == a.Item1.Id;
                            if (sourceMatched)
                            {
                                //IAtomBranchEnd 和 IAtomWhileEnd 不用搜索下游
                                //IAtomWhileStart 不用搜索下游
                                var isForward = true;
                                var isBackward = true;
                                // An end reached against the arrow is queued with isForward false
                                // and isBackward true, which limits the directions later taken
                                // from it.
                                if (otherAtom is IAtomBranchEnd or IAtomWhileEnd)
                                {
                                    isForward = false;
                                    isBackward = true;
                                }

                                // Branch nodes and while starts reached against the arrow are not
                                // queued, so the walk does not climb out through them.
                                if (otherAtom is not IAtomBranchNode && otherAtom is not IAtomWhileStart)
                                {
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                // Jumps from an end found upstream to its block start, queued with
                                // isForward true and isBackward false, so the block is treated as
                                // one step.
                                if (otherAtom is IAtomBranchEnd branchEnd && branchEnd.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = branchEnd.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileEnd whileEnd && whileEnd.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = whileEnd.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }

                        {
                            // sourceMatched from the block above stays in scope here and is false
                            // unless Item2 was set and the connector ends at the dequeued atom.
                            var targetMatched = false;
                            if (a.Item3)
                            {
                                targetMatched = con.SourceAtom?.Id == a.Item1.Id;

                                // When the connector enters the dequeued atom and that atom is
                                // itself an end, the atom is returned with this connector. This
                                // needs both flags set on the entry.
                                if (con.TargetAtom is IAtomWhileEnd or IAtomBranchEnd)
                                {
                                    if (sourceMatched)
                                        return (con.TargetAtom, con);
                                }

                                if (targetMatched)
                                {
                                    var otherAtom = con.TargetAtom;
                                    // The first end met as the target of a leaving connector ends
                                    // the search, so nearer ends win in breadth-first order.
                                    if (otherAtom is IAtomWhileEnd or IAtomBranchEnd)
                                    {
                                        return (otherAtom, con);
                                    }

                                    //IAtomBranchStart 和 IAtomWhileStart 不用搜索上游
                                    //IAtomBranchEnd 和 IAtomWhileEnd 不用搜索上游
                                    var isForward = true;
                                    var isBackward = true;
                                    // A branch or while start reached along the arrow is queued
                                    // with isForward true and isBackward false.
                                    if (otherAtom is IAtomBranchStart or IAtomWhileStart)
                                    {
                                        isForward = true;
                                        isBackward = false;
                                    }

                                    if (otherAtom is not IAtomBranchEnd && otherAtom is not IAtomWhileEnd)
                                    {
                                        AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                    }

                                    // Queues the block end of a start reached along the arrow with
                                    // isForward false and isBackward true. An end reached this way
                                    // is only queued and never returned, which is how nested
                                    // blocks are skipped.
                                    if (otherAtom is IAtomBranchStart branchStart && branchStart.End != null)
                                    {
                                        isForward = false;
                                        isBackward = true;
                                        otherAtom = branchStart.End;
                                        AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                    }
                                    else if (otherAtom is IAtomWhileStart whileStart && whileStart.End != null)
                                    {
                                        isForward = false;
                                        isBackward = true;
                                        otherAtom = whileStart.End;
                                        AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No end is reachable through non-flow connectors from the given atom.
            return (null, null);
        }

        /// <summary>
        /// Walks outward from the atom looking for the nearest signal, branch node, while start or
        /// group start. The atom itself is returned when it matches and is not skipped. The
        /// connector in the result is always null.
        /// </summary>
        public (IAtom atom, IConnector con) GetSignalOrBranchNodeOrWhileStart(IAtom atom, bool isSkipCurrentSignalOrBranchEndOrWhileEnd = false)
        {
            if (!isSkipCurrentSignalOrBranchEndOrWhileEnd)
            {
                if (atom is IAtomWhileStart or IAtomBranchNode or IAtomSignal or IAtomGroupStart)
                    return (atom, null);
            }

            var searchedAtoms = new HashSet<IAtom>();
            var atomsQ = new Queue<(IAtom, bool, bool)>();
            // The queue and visited set are seeded through the same start helper that
            // GetBranchEndOrWhileEnd uses.
            AddAtomToSearchQueueWhenStartSearch(atom, ref atomsQ, ref searchedAtoms);
            while (atomsQ.Count > 0)
            {
                var a = atomsQ.Dequeue();

                foreach (var con in Connectors)
                {
                    if (con is not IConnectorFlow)
                    {
                        var sourceMatched = false;
                        if (a.Item2)
                        {
                            var otherAtom = con.SourceAtom;
                            sourceMatched = con.TargetAtom?.Id == a.Item1.Id;

                            // A match is returned only when it is the source of a connector
                            // entering the dequeued atom and is not the starting atom, so a
                            // skipped starting atom cannot be found again through a loop.
                            if (otherAtom is IAtomWhileStart or IAtomBranchNode or IAtomSignal or IAtomGroupStart)
                            {
                                if (sourceMatched && otherAtom.Id != atom.Id)
                                {
                                    return (otherAtom, null);
                                }
                            }

                            if (sourceMatched)
                            {
                                //IAtomBranchEnd 和 IAtomWhileEnd 不用搜索下游
                                if (otherAtom is IAtomWhileStart or IAtomBranchNode or IAtomSignal or IAtomGroupStart)
                                {
                                    if (otherAtom.Id != atom.Id)
                                    {
                                        return (otherAtom, null);
                                    }
                                }

                                var isForward = true;
                                var isBackward = true;
                                // Ends reached against the arrow are queued with isForward false
                                // and isBackward true. Every other source, including a matched
                                // starting atom, is queued as well.
                                if (otherAtom is IAtomBranchEnd or IAtomWhileEnd)
                                {
                                    isForward = false;
                                    isBackward = true;
                                }

                                AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);

                                // Jumps from an upstream end to its block start, with isForward
                                // true and isBackward false, so the search continues in front of
                                // the block.
                                if (otherAtom is IAtomBranchEnd branchEnd && branchEnd.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = branchEnd.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileEnd whileEnd && whileEnd.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = whileEnd.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }

                        // Targets reached along the arrow are never returned. They only widen the
                        // search, and a match among them is found later when one of their incoming
                        // connectors is examined.
                        if (a.Item3)
                        {
                            if (con.SourceAtom?.Id == a.Item1.Id)
                            {
                                var otherAtom = con.TargetAtom;

                                var isForward = true;
                                var isBackward = true;
                                if (otherAtom is IAtomBranchStart or IAtomWhileStart)
                                {
                                    isForward = true;
                                    isBackward = false;
                                }

                                // Ends reached along the arrow are kept out of the queue. The
                                // block start's End link below is the only way the search reaches
                                // them from this side.
                                if (otherAtom is not IAtomBranchEnd && otherAtom is not IAtomWhileEnd)
                                {
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                // From a start reached along the arrow, the search jumps to its
                                // end with isForward false and isBackward true.
                                if (otherAtom is IAtomBranchStart branchStart && branchStart.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    otherAtom = branchStart.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileStart whileStart && whileStart.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    otherAtom = whileStart.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }
                    }
                }
            }

            // None of the wanted atom kinds is reachable.
            return (null, null);
        }

        /// <summary>
        /// Collects the atoms of one branch path, stopping at the end of the node's owner.
        /// atom.Owner must not be null, because its End is read before any search runs.
        /// </summary>
        public IList<IAtom> GetBranchAtoms(IAtomBranchNode atom, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            var l = new List<IAtom>();
            GetBranchAtoms(atom, atom.Owner.End, l, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);
            return l;
        }

        /// <summary>
        /// All nodes add to one list. Each node search uses its own visited set, and the Contains
        /// checks keep an atom reached from two nodes from being listed twice.
        /// </summary>
        public IList<IAtom> GetBranchAtoms(IAtomBranchStart branchStart, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            var atoms = new List<IAtom>();
            foreach (var node in branchStart.Nodes)
            {
                GetBranchAtoms(node, branchStart.End, atoms, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);
            }

            return atoms;
        }

        /// <summary>
        /// Gathers, in discovery order, the atoms reachable from one branch node without passing
        /// through the given end. Nested blocks are expanded through GetHierarchicalAtoms when the
        /// matching flag is set.
        /// </summary>
        private void GetBranchAtoms(IAtomBranchNode branchNode, IAtomBranchEnd end, List<IAtom> atoms, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            var searchedAtoms = new HashSet<IAtom>();
            var atomsQ = new Queue<(IAtom, bool, bool)>();
            // The node is only the seed. It is never added to the list itself.
            AddAtomToSearchQueue(branchNode, false, true, ref atomsQ, ref searchedAtoms);
            while (atomsQ.Count > 0)
            {
                var a = atomsQ.Dequeue();
                foreach (var con in Connectors)
                {
                    if (con is not IConnectorFlow)
                    {
                        if (a.Item2)
                        {
                            var otherAtom = con.SourceAtom;
                            if (con.TargetAtom?.Id == a.Item1.Id)
                            {
                                //IAtomBranchEnd 和 IAtomWhileEnd 不用搜索下游
                                //IAtomWhileStart 不用搜索下游
                                var isForward = true;
                                var isBackward = true;
                                if (otherAtom is IAtomBranchEnd or IAtomWhileEnd)
                                {
                                    // A nested end found upstream pulls in its whole block first
                                    // when the matching hierarchical flag is set.
                                    if ((needBranchHierarchicalAtoms && otherAtom is IAtomBranchEnd) || (needWhileHierarchicalAtoms && otherAtom is IAtomWhileEnd))
                                    {
                                        GetHierarchicalAtoms(otherAtom, atoms, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);
                                    }
                                    isForward = false;
                                    isBackward = true;
                                }

                                // Sibling branch nodes reached upstream are neither listed nor
                                // followed, which keeps the walk from crossing into other paths of
                                // the same branch.
                                if (otherAtom is not IAtomBranchNode)
                                {
                                    if (!atoms.Contains(otherAtom))
                                        atoms.Add(otherAtom);

                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                if (otherAtom is IAtomBranchEnd branchEnd_0 && branchEnd_0.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    // The end was just listed above, so its block start is listed
                                    // too. This keeps a nested block's start and end together in
                                    // the result.
                                    if (atoms.Contains(otherAtom) && !atoms.Contains(branchEnd_0.Start))
                                        atoms.Add(branchEnd_0.Start);
                                    otherAtom = branchEnd_0.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileEnd whileEnd_0 && whileEnd_0.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    if (atoms.Contains(otherAtom) && !atoms.Contains(whileEnd_0.Start))
                                        atoms.Add(whileEnd_0.Start);
                                    otherAtom = whileEnd_0.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }

                        if (a.Item3)
                        {
                            if (con.SourceAtom?.Id == a.Item1.Id)
                            {
                                var otherAtom = con.TargetAtom;

                                var isForward = true;
                                var isBackward = true;
                                if (otherAtom is IAtomBranchStart or IAtomWhileStart)
                                {
                                    // A nested start found downstream pulls in its whole block
                                    // first when the matching hierarchical flag is set.
                                    if ((needBranchHierarchicalAtoms && otherAtom is IAtomBranchStart) || (needWhileHierarchicalAtoms && otherAtom is IAtomWhileStart))
                                    {
                                        GetHierarchicalAtoms(otherAtom, atoms, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);
                                    }

                                    isForward = true;
                                    isBackward = false;
                                }

                                // The branch's own end is the stop: it is neither listed nor
                                // queued. The end == null test comes before the Id comparison, so
                                // end.Id is never read when end is null. With a null end every
                                // branch end is listed.
                                if (otherAtom is not IAtomBranchEnd || (otherAtom is IAtomBranchEnd && end == null) || (otherAtom is IAtomBranchEnd && otherAtom.Id != end.Id))
                                {
                                    if (!atoms.Contains(otherAtom))
                                        atoms.Add(otherAtom);

                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                // The nested end is listed beside its start and queued, so the
                                // walk continues beyond the nested block.
                                if (otherAtom is IAtomBranchStart branchStart_0 && branchStart_0.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    if (atoms.Contains(otherAtom) && !atoms.Contains(branchStart_0.End))
                                        atoms.Add(branchStart_0.End);
                                    otherAtom = branchStart_0.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileStart whileStart_0 && whileStart_0.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    if (atoms.Contains(otherAtom) && !atoms.Contains(whileStart_0.End))
                                        atoms.Add(whileStart_0.End);
                                    otherAtom = whileStart_0.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the atoms between a while start and its end. The search is seeded from both
        /// sides, and the start and end themselves are left out of the result.
        /// </summary>
        public IList<IAtom> GetWhileAtoms(IAtomWhileStart start, IAtomWhileEnd end, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            var atoms = new List<IAtom>();
            var searchedAtoms = new HashSet<IAtom>();
            var atomsQ = new Queue<(IAtom, bool, bool)>();
            // The start is seeded with false, true. The end, when given, is seeded with true,
            // false, so the loop body is reached from both boundaries.
            AddAtomToSearchQueue(start, false, true, ref atomsQ, ref searchedAtoms);
            if (end != null)
            {
                AddAtomToSearchQueue(end, true, false, ref atomsQ, ref searchedAtoms);
            }
            while (atomsQ.Count > 0)
            {
                var a = atomsQ.Dequeue();
                foreach (var con in Connectors)
                {
                    if (con is not IConnectorFlow)
                    {
                        if (a.Item2)
                        {
                            var otherAtom = con.SourceAtom;
                            if (con.TargetAtom?.Id == a.Item1.Id)
                            {
                                //IAtomBranchEnd 和 IAtomWhileEnd 不用搜索下游
                                //IAtomWhileStart 不用搜索下游
                                var isForward = true;
                                var isBackward = true;
                                if (otherAtom is IAtomBranchEnd or IAtomWhileEnd)
                                {
                                    // A nested end found upstream adds its whole block first when
                                    // the matching hierarchical flag is set.
                                    if ((otherAtom is IAtomBranchEnd && needBranchHierarchicalAtoms) || (otherAtom is IAtomWhileEnd && needWhileHierarchicalAtoms))
                                        GetHierarchicalAtoms(otherAtom, atoms, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);

                                    isForward = false;
                                    isBackward = true;
                                }

                                // Only this loop's own start is left out. Other while starts are
                                // listed and followed. start must not be null when a while start
                                // is met, because its Id is read.
                                if (otherAtom is not IAtomWhileStart || (otherAtom is IAtomWhileStart && otherAtom.Id != start.Id))
                                {
                                    if (!atoms.Contains(otherAtom))
                                        atoms.Add(otherAtom);
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                // Unlike the branch collector, the partner start is queued here
                                // but not listed. It appears in the result only if reached
                                // directly or through GetHierarchicalAtoms.
                                if (otherAtom is IAtomBranchEnd branchEnd_0 && branchEnd_0.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = branchEnd_0.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileEnd whileEnd_0 && whileEnd_0.Start != null)
                                {
                                    isForward = true;
                                    isBackward = false;
                                    otherAtom = whileEnd_0.Start;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }

                        if (a.Item3)
                        {
                            if (con.SourceAtom?.Id == a.Item1.Id)
                            {
                                var otherAtom = con.TargetAtom;

                                var isForward = true;
                                var isBackward = true;
                                if (otherAtom is IAtomBranchStart or IAtomWhileStart)
                                {
                                    if ((otherAtom is IAtomBranchStart && needBranchHierarchicalAtoms) || (otherAtom is IAtomWhileStart && needWhileHierarchicalAtoms))
                                        GetHierarchicalAtoms(otherAtom, atoms, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms);

                                    isForward = true;
                                    isBackward = false;
                                }

                                // This loop's own end is the stop, and with a null end every while
                                // end is listed. The end == null test guards the Id comparison.
                                if (otherAtom is not IAtomWhileEnd || (otherAtom is IAtomWhileEnd && end == null) || (otherAtom is IAtomWhileEnd && otherAtom.Id != end.Id))
                                {
                                    if (!atoms.Contains(otherAtom))
                                        atoms.Add(otherAtom);
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }

                                // Jumping over a nested block to its end lets the walk continue
                                // past the block without listing the jump target.
                                if (otherAtom is IAtomBranchStart branchStart_0 && branchStart_0.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    otherAtom = branchStart_0.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                                else if (otherAtom is IAtomWhileStart whileStart_0 && whileStart_0.End != null)
                                {
                                    isForward = false;
                                    isBackward = true;
                                    otherAtom = whileStart_0.End;
                                    AddAtomToSearchQueue(otherAtom, isForward, isBackward, ref atomsQ, ref searchedAtoms);
                                }
                            }
                        }
                    }
                }
            }
            // Atoms are in discovery order with no duplicates, because every add goes through a
            // Contains check.
            return atoms;
        }

        /// <summary>
        /// Adds a nested block's end, start and inner atoms to the caller's list. This recurses
        /// through GetBranchAtoms or GetWhileAtoms, so depth follows how deeply blocks are nested.
        /// An atom whose kind does not match an enabled flag adds nothing.
        /// </summary>
        private void GetHierarchicalAtoms(IAtom atom, IList<IAtom> atoms, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            // A branch end is expanded only when it knows its start, because the inner search
            // starts from that start.
            if (atom is IAtomBranchEnd branchEnd && branchEnd.Start != null && needBranchHierarchicalAtoms)
            {
                if (!atoms.Contains(branchEnd))
                    atoms.Add(branchEnd);
                if (!atoms.Contains(branchEnd.Start))
                    atoms.Add(branchEnd.Start);
                // The inner collector builds its own list and visited set. The results are merged
                // here, and the Contains checks prevent duplicates.
                foreach (var branchAtom in GetBranchAtoms(branchEnd.Start, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms))
                {
                    if (!atoms.Contains(branchAtom))
                        atoms.Add(branchAtom);
                }
            }
            else if (atom is IAtomWhileEnd whileEnd && whileEnd.Start != null && needWhileHierarchicalAtoms)
            {
                if (!atoms.Contains(whileEnd))
                    atoms.Add(whileEnd);
                if (!atoms.Contains(whileEnd.Start))
                    atoms.Add(whileEnd.Start);
                // The while end is passed as the stop, so the inner search neither lists nor
                // crosses it.
                foreach (var whileAtom in GetWhileAtoms(whileEnd.Start, whileEnd, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms))
                {
                    if (!atoms.Contains(whileAtom))
                        atoms.Add(whileAtom);
                }
            }
            else if (atom is IAtomBranchStart branchStart && needBranchHierarchicalAtoms)
            {
                // A start may lack an end. It is then still listed and searched, but without a
                // stop end.
                if (!atoms.Contains(branchStart))
                    atoms.Add(branchStart);
                if (branchStart.End != null && !atoms.Contains(branchStart.End))
                    atoms.Add(branchStart.End);
                foreach (var branchAtom in GetBranchAtoms(branchStart, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms))
                {
                    if (!atoms.Contains(branchAtom))
                        atoms.Add(branchAtom);
                }
            }
            else if (atom is IAtomWhileStart whileStart && needWhileHierarchicalAtoms)
            {
                if (!atoms.Contains(whileStart))
                    atoms.Add(whileStart);
                if (whileStart.End != null && !atoms.Contains(whileStart.End))
                    atoms.Add(whileStart.End);
                // whileStart.End may be null here, in which case GetWhileAtoms seeds only the
                // start and lists every while end it meets.
                foreach (var whileAtom in GetWhileAtoms(whileStart, whileStart.End, needBranchHierarchicalAtoms, needWhileHierarchicalAtoms))
                {
                    if (!atoms.Contains(whileAtom))
                        atoms.Add(whileAtom);
                }
            }
        }

        /// <summary>
        /// Returns a new list filled by the overload that takes an output list, so each call gets
        /// its own list.
        /// </summary>
        public IList<IConnector> GetPostConnectors(IAtom atom)
        {
            var cons = new List<IConnector>();
            GetPostConnectors(atom, cons);
            return cons;
        }
    }
}
