/*
 * Finds the structure around an atom on the flow page by breadth-first search over the page's
 * Connectors, always skipping IConnectorFlow connectors. It can find the matching branch end,
 * while start or while end, or the nearest branch node or while start. Each search method builds
 * its own queue of (atom, isSearchFromEndBranchToStart, isSearchFromStartBranchToEnd) entries and
 * a HashSet. Both are handed by ref to AddAtomToSearchQueue or AddAtomToSearchQueueWhenStartSearch
 * on every enqueue. For each dequeued entry, the whole connector list is scanned in two phases:
 * one walks to predecessors (connectors whose TargetAtom is the entry), the other to successors
 * (connectors whose SourceAtom is the entry); when the walk reaches a block start or end, the
 * paired End or Start is queued too. A method returns the first matching atom it meets, usually
 * with the connector that reached it, or (null, null) once the queue is empty.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure;

public partial class FlowPage
    : IFlowPageRetrival
    , IImportExport
    , IFlowPageTransaction
    , IFlowPage
    , ISerialize
    , IUndoRedo
{
    /// <summary>
    /// *** Đây là 1 hàm có mục đích tìm nhánh cho currentAtom
    /// </summary>
    /// <param name="isSkipCurrentBranchEnd">Nếu == true thì không cần tìm, mà sẽ trả ra luôn currentAtom</param>
    private (IAtomBranchEnd? currentBranchEnd, IConnector? connectorTemp) GetBranchEnd(IAtom atom, bool isSkipCurrentBranchEnd = false)
    {
        // Unless the caller asks to skip it, an atom that already is a branch end is its own
        // answer, returned with a null connector because no edge was followed. With
        // isSkipCurrentBranchEnd true, a branch end given as input is searched from like any other
        // atom.
        if (!isSkipCurrentBranchEnd && atom is IAtomBranchEnd)
        {
            return ((IAtomBranchEnd)atom, null);
        }

        // Created fresh on every call and handed to the add helpers on each enqueue, so no search
        // state carries over from one call to the next.
        HashSet<IAtom> listAddedToSearchQueue = new();
        // The tuple lists the end-to-start flag first, while every AddAtomToSearchQueue call below
        // passes the start-to-end local first. Which queue field each argument lands in is decided
        // inside that helper, so keep the argument order as it is when editing any call.
        Queue<(IAtom atom, bool isSearchFromEndBranchToStart, bool isSearchFromStartBranchToEnd)> atomsToSearchQueue = new();

        // The starting entry and its flags come from AddAtomToSearchQueueWhenStartSearch; the loop
        // below only handles what it finds in the queue.
        AddAtomToSearchQueueWhenStartSearch(atom, ref atomsToSearchQueue, ref listAddedToSearchQueue);

        // The answer is the first branch end met in queue order; within one entry, ties are broken
        // by the order of Connectors.
        while (atomsToSearchQueue.Count > 0)
        {
            var atomSearch = atomsToSearchQueue.Dequeue();

            // Every dequeued entry rescans the full connector list, so the cost grows with queue
            // length times connector count. Both phases below look at the same connector in one
            // pass.
            foreach (var connector in Connectors)
            {
                // Flow connectors never take part in the search. The braces after continue are
                // only a scope block for the rest of the iteration.
                if (connector is IConnectorFlow) continue;
                {
                    // Backward phase: the entry's predecessors are the SourceAtom of each
                    // connector whose TargetAtom has the entry's Id. In this method this phase
                    // never returns a result; it only feeds the queue.
                    if (atomSearch.isSearchFromEndBranchToStart)
                    {
                        IAtom? atomTemp = connector.SourceAtom;

                        if (connector.TargetAtom?.Id == atomSearch.atom.Id)
                        {
                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // A predecessor that closes a block (a branch end or a while end) gets
                            // the end-to-start local true and the start-to-end local false; any
                            // other predecessor keeps both true. The filter that follows does not
                            // queue branch nodes or while starts, so the backward walk does not go
                            // on from them.
                            if (atomTemp is IAtomBranchEnd or IAtomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchNode) && !(atomTemp is IAtomWhileStart))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // A predecessor branch end with a non-null Start also queues that
                            // Start, flagged start-to-end only; with a null Start nothing extra is
                            // queued. The while-end branch below does the same with its own Start.
                            if (atomTemp is IAtomBranchEnd { Start: not null } atomBranchEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomBranchEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileEnd { Start: not null } atomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomWhileEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }

                    // Reset for each connector. It records only whether this connector leaves the
                    // entry, and it stays false when the entry is not flagged for the forward
                    // phase.
                    bool isFound = false;

                    // Forward phase: successors are the TargetAtom of connectors whose SourceAtom
                    // has the entry's Id. Example: with A→B→E, where E is a branch end and A is
                    // queued for this phase, scanning A→B queues B with both flags; when B is
                    // scanned, B→E matches the check below and (E, the B→E connector) is returned.
                    if (atomSearch.isSearchFromStartBranchToEnd)
                    {
                        isFound = connector.SourceAtom?.Id == atomSearch.atom.Id;

                        // The result is the first branch end found directly after a
                        // forward-searched entry, returned with the connector that reaches it.
                        if (connector.TargetAtom is IAtomBranchEnd atomBranchEnd)
                        {
                            if (isFound)
                            {
                                return (atomBranchEnd, connector);
                            }
                        }

                        // Only connectors that leave the entry are followed; any other connector
                        // is ignored in this phase.
                        if (isFound)
                        {
                            var atomTemp = connector.TargetAtom;

                            if (atomTemp is IAtomBranchEnd atomEnd)
                            {
                                return (atomEnd, connector);
                            }

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // A successor that opens a block (a branch start or a while start) is
                            // marked start-to-end only. The filter after it keeps while ends out
                            // of the queue, so in this method the forward walk does not go on from
                            // a while end.
                            if (atomTemp is IAtomBranchStart or IAtomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomWhileEnd))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // For a successor branch start with a non-null End, that End is queued
                            // too, flagged end-to-start only; the while-start branch does the same
                            // with its End. With a null End, only the start itself was queued.
                            if (atomTemp is IAtomBranchStart { End: not null } atomBranchStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomBranchStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileStart { End: not null } atomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomWhileStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }
                }
            }
        }

        // The queue is empty and no branch end was met, so both values are null; callers have to
        // handle that pair.
        return (null, null);
    }

    /// <summary>
    /// *** Đây là 1 hàm có mục đích tìm node nhánh gần nhất cho các atom nối tới currentAtom
    /// </summary>
    public IList<IAtomBranchNode> GetBranchNodes(IAtomBranchEnd atom)
    {
        // Takes every non-flow connector whose TargetAtom has the branch end's Id and that is not
        // also an IAtomSignal, resolves its SourceAtom through GetBranchNode, and keeps the
        // non-null node parts. One entry is produced per incoming connector, in Connectors order,
        // and duplicates are not removed: two incoming connectors that resolve to the same node
        // add it twice. GetBranchNode runs when ToList enumerates the query.
        var listResult = Connectors
                                .Where(x => x is not IConnectorFlow)
                                .Where(x => x.TargetAtom.Id == atom.Id && x is not IAtomSignal)
                                .Select(x => GetBranchNode(x.SourceAtom).node)
                                .Where(x => x != null)
                                .ToList();

        // ToList builds a new list on every call, so callers can change it without touching the
        // page's connectors.
        return listResult;
    }

    /// <summary>
    /// *** Đây là 1 hàm có mục đích tìm nhánh cho currentAtom
    /// </summary>
    /// <param name="isSkipCurrentWhileStart">Nếu == true thì không cần tìm, mà sẽ trả ra luôn currentAtom</param>
    public (IAtomWhileStart? currentWhileStart, IConnector? connectorTemp) GetWhileStart(IAtom atom, bool isSkipCurrentWhileStart = false)
    {
        // A while start given as input is its own answer, with a null connector, unless
        // isSkipCurrentWhileStart is true.
        if (!isSkipCurrentWhileStart && atom is IAtomWhileStart)
        {
            return ((IAtomWhileStart)atom, null);
        }

        HashSet<IAtom> listAddedToSearchQueue = new();
        Queue<(IAtom atom, bool isSearchFromEndBranchToStart, bool isSearchFromStartBranchToEnd)> atomsToSearchQueue = new();

        // As in GetBranchEnd, the starting entry and its flags come from
        // AddAtomToSearchQueueWhenStartSearch.
        AddAtomToSearchQueueWhenStartSearch(atom, ref atomsToSearchQueue, ref listAddedToSearchQueue);

        while (atomsToSearchQueue.Count > 0)
        {
            var atomSearch = atomsToSearchQueue.Dequeue();

            foreach (var connector in Connectors)
            {
                if (connector is IConnectorFlow) continue;
                {
                    bool isFound = false;

                    // Backward phase, and the only place this method returns a result: the first
                    // while start that is the SourceAtom of a connector into a backward-walked
                    // entry is returned with that connector. Example: with W→X→Y, where W is a
                    // while start and Y is queued backward, scanning X→Y queues X with both flags,
                    // and scanning W→X then returns (W, the W→X connector).
                    if (atomSearch.isSearchFromEndBranchToStart)
                    {
                        var atomTemp = connector.SourceAtom;

                        isFound = connector.TargetAtom?.Id == atomSearch.atom.Id;

                        if (atomTemp is IAtomWhileStart atomEnd1)
                        {
                            if (isFound)
                            {
                                return (atomEnd1, connector);
                            }
                        }

                        if (isFound)
                        {
                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // A predecessor that ends a block (a branch end or a while end) is
                            // marked end-to-start only. The filter below skips only branch nodes,
                            // so the backward walk stops at branch nodes; a while start has
                            // already caused a return before this point.
                            if (atomTemp is IAtomBranchEnd or IAtomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                            }

                            if (atomTemp is IAtomWhileStart atomWhileStart1)
                            {
                                return (atomWhileStart1, connector);
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchNode))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // A predecessor branch end or while end with a non-null Start also
                            // queues that Start, flagged start-to-end only.
                            if (atomTemp is IAtomBranchEnd { Start: not null } atomBranchEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomBranchEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileEnd { Start: not null } atomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomWhileEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }

                    // The forward phase never returns in this method. It only adds successors to
                    // the queue, keeping branch ends and while ends out, and queues the End of any
                    // successor branch start or while start that has one.
                    if (atomSearch.isSearchFromStartBranchToEnd)
                    {
                        if (connector.SourceAtom?.Id == atomSearch.atom.Id)
                        {
                            var atomTemp = connector.TargetAtom;

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // Successor block starts are marked start-to-end only; other
                            // successors keep both flags.
                            if (atomTemp is IAtomBranchStart or IAtomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchEnd or IAtomWhileEnd))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // The paired End is queued with the locals set to end-to-start only,
                            // giving the backward phase, which is the phase that can return, a new
                            // entry.
                            if (atomTemp is IAtomBranchStart { End: not null } atomBranchStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomBranchStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileStart { End: not null } atomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomWhileStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }
                }
            }
        }

        // No while start was reachable, so both values are null.
        return (null, null);
    }

    /// <summary>
    /// Overload for a while end. It runs the same search as GetWhileStart(IAtom, bool), but it has
    /// no early return and seeds the queue differently. When the argument's static type is
    /// IAtomWhileEnd and no flag is passed, C# overload resolution picks this overload over the
    /// IAtom one.
    /// </summary>
    public (IAtomWhileStart? currentWhileStart, IConnector? connectorTemp) GetWhileStart(IAtomWhileEnd atom)
    {
        HashSet<IAtom> listAddedToSearchQueue = new();
        Queue<(IAtom atom, bool isSearchFromEndBranchToStart, bool isSearchFromStartBranchToEnd)> atomsToSearchQueue = new();

        // The while end is queued directly through AddAtomToSearchQueue with the fixed positional
        // pair (true, false). It does not go through AddAtomToSearchQueueWhenStartSearch, so its
        // starting flags come only from that pair.
        AddAtomToSearchQueue(atom, true, false, ref atomsToSearchQueue, ref listAddedToSearchQueue);

        while (atomsToSearchQueue.Count > 0)
        {
            var atomSearch = atomsToSearchQueue.Dequeue();

            foreach (var connector in Connectors)
            {
                if (connector is IConnectorFlow) continue;
                {
                    bool isFound = false;

                    // From here the body matches GetWhileStart(IAtom, bool). A result comes only
                    // from this backward phase, when the SourceAtom of a connector into the entry
                    // is a while start; a change to either body has to be copied to the other to
                    // keep them in step.
                    if (atomSearch.isSearchFromEndBranchToStart)
                    {
                        var atomTemp = connector.SourceAtom;

                        isFound = connector.TargetAtom?.Id == atomSearch.atom.Id;

                        if (atomTemp is IAtomWhileStart atomEnd1)
                        {
                            if (isFound)
                            {
                                return (atomEnd1, connector);
                            }
                        }

                        if (isFound)
                        {
                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // Predecessor block ends are marked end-to-start only. Branch nodes
                            // are not queued, and the non-null Start of a branch end or while end
                            // is queued start-to-end only, as in the other overload.
                            if (atomTemp is IAtomBranchEnd or IAtomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                            }

                            if (atomTemp is IAtomWhileStart atomWhileStart1)
                            {
                                return (atomWhileStart1, connector);
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchNode))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            if (atomTemp is IAtomBranchEnd { Start: not null } atomBranchEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomBranchEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileEnd { Start: not null } atomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomWhileEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }

                    // The forward phase only adds successors (not branch ends or while ends) and
                    // the paired Ends of successor starts; it returns nothing.
                    if (atomSearch.isSearchFromStartBranchToEnd)
                    {
                        if (connector.SourceAtom?.Id == atomSearch.atom.Id)
                        {
                            var atomTemp = connector.TargetAtom;

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            if (atomTemp is IAtomBranchStart or IAtomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchEnd or IAtomWhileEnd))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            if (atomTemp is IAtomBranchStart { End: not null } atomBranchStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomBranchStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileStart { End: not null } atomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomWhileStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }
                }
            }
        }

        // Both values are null when no while start can be reached from the given while end.
        return (null, null);
    }

    /// <summary>
    /// *** Đây là 1 hàm có mục đích tìm nhánh cho currentAtom
    /// </summary>
    /// <param name="isSkipCurrentWhileEnd">Nếu == true thì không cần tìm, mà sẽ trả ra luôn currentAtom</param>
    public (IAtomWhileEnd? currentWhileEnd, IConnector? connectorTemp) GetWhileEnd(IAtom atom, bool isSkipCurrentWhileEnd = false)
    {
        // A while end given as input is its own answer, with a null connector, unless
        // isSkipCurrentWhileEnd is true.
        if (!isSkipCurrentWhileEnd && atom is IAtomWhileEnd)
        {
            return ((IAtomWhileEnd)atom, null);
        }

        HashSet<IAtom> listAddedToSearchQueue = new();
        Queue<(IAtom atom, bool isSearchFromEndBranchToStart, bool isSearchFromStartBranchToEnd)> atomsToSearchQueue = new();

        // The starting entry and its flags come from AddAtomToSearchQueueWhenStartSearch, as in
        // the other searches.
        AddAtomToSearchQueueWhenStartSearch(atom, ref atomsToSearchQueue, ref listAddedToSearchQueue);

        while (atomsToSearchQueue.Count > 0)
        {
            var atomSearch = atomsToSearchQueue.Dequeue();

            foreach (var connector in Connectors)
            {
                if (connector is IConnectorFlow) continue;
                {
                    // Backward phase, with the same rules as in GetBranchEnd: predecessors are
                    // queued unless they are branch nodes or while starts, and a predecessor
                    // branch end or while end also queues its non-null Start. This phase returns
                    // no result here.
                    if (atomSearch.isSearchFromEndBranchToStart)
                    {
                        IAtom? atomTemp = connector.SourceAtom;

                        if (connector.TargetAtom?.Id == atomSearch.atom.Id)
                        {
                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            if (atomTemp is IAtomBranchEnd or IAtomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchNode) && !(atomTemp is IAtomWhileStart))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            if (atomTemp is IAtomBranchEnd { Start: not null } atomBranchEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomBranchEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileEnd { Start: not null } atomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomWhileEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }

                    bool isFound = false;

                    // Forward phase: the first while end found as the TargetAtom of a connector
                    // that leaves a forward-searched entry is returned with that connector.
                    // Example: with S→T→V, where V is a while end and S is queued forward,
                    // scanning S→T queues T, and scanning T→V returns (V, the T→V connector).
                    if (atomSearch.isSearchFromStartBranchToEnd)
                    {
                        isFound = connector.SourceAtom?.Id == atomSearch.atom.Id;

                        if (connector.TargetAtom is IAtomWhileEnd atomWhileEnd)
                        {
                            if (isFound)
                            {
                                return (atomWhileEnd, connector);
                            }
                        }

                        if (isFound)
                        {
                            var atomTemp = connector.TargetAtom;

                            if (atomTemp is IAtomWhileEnd)
                            {
                                return ((IAtomWhileEnd)atomTemp, connector);
                            }

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // Successor block starts are marked start-to-end only. The filter that
                            // follows keeps only branch ends out of the queue; GetBranchEnd does
                            // the reverse and keeps only while ends out.
                            if (atomTemp is IAtomBranchStart or IAtomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchEnd))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // A successor branch start or while start with a non-null End also
                            // queues that End, flagged end-to-start only.
                            if (atomTemp is IAtomBranchStart { End: not null } atomBranchStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomBranchStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileStart { End: not null } atomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomWhileStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }
                }
            }
        }

        // The queue is empty and no while end was met, so both values are null.
        return (null, null);
    }

    /// <summary>
    /// Để xác định node nhánh gần nhất cho currentAtom
    /// 1 node nhánh gần nhất là 1 node bắt đầu nhánh, hoặc 1 node bắt đầu của While
    /// </summary>
    public (IAtom? currentBranchNodeOrWhileStart, IConnector? connectorTemp) GetBranchNodeOrWhileStart(IAtom atom, bool isSkipCurrentBranchNodeOrWhileStart = false)
    {
        // The early return covers both while starts and branch nodes. With the skip flag set, the
        // atom is searched from instead, and the Id checks below stop it from being returned as
        // its own answer.
        if (!isSkipCurrentBranchNodeOrWhileStart)
        {
            if (atom is IAtomWhileStart or IAtomBranchNode)
            {
                return (atom, null);

            }
        }

        // Unlike the other searches, every result here comes with a null connector, so callers get
        // only the atom.
        HashSet<IAtom> listAddedToSearchQueue = new();
        Queue<(IAtom atom, bool isSearchFromEndBranchToStart, bool isSearchFromStartBranchToEnd)> atomsToSearchQueue = new();

        AddAtomToSearchQueueWhenStartSearch(atom, ref atomsToSearchQueue, ref listAddedToSearchQueue);

        while (atomsToSearchQueue.Count > 0)
        {
            var atomSearch = atomsToSearchQueue.Dequeue();

            foreach (var connector in Connectors)
            {
                if (connector is IConnectorFlow) continue;
                {
                    bool isFound = false;

                    // Backward phase: the first predecessor that is a while start or a branch
                    // node, other than the starting atom (compared by Id), is returned. Example:
                    // with N→P→Q, where N is a branch node and Q is queued backward, scanning P→Q
                    // queues P, and scanning N→P returns (N, null).
                    if (atomSearch.isSearchFromEndBranchToStart)
                    {
                        var atomTemp = connector.SourceAtom;

                        isFound = connector.TargetAtom?.Id == atomSearch.atom.Id;

                        if (atomTemp is IAtomWhileStart or IAtomBranchNode)
                        {
                            if (isFound && atomTemp.Id != atom.Id)
                            {
                                return (atomTemp, null);
                            }
                        }

                        if (isFound)
                        {
                            if (atomTemp is IAtomWhileStart or IAtomBranchNode)
                            {
                                if (atomTemp.Id != atom.Id)
                                {
                                    return (atomTemp, null);
                                }
                            }

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            // The predecessor is queued with no type filter. Suppose the starting
                            // atom is itself a branch node or while start and is reached again
                            // while the skip flag is set; then it is handed to the queue and the
                            // walk goes on through it rather than stopping there.
                            if (atomTemp is IAtomBranchEnd or IAtomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                            }

                            // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                            AddAtomToSearchQueue(atomTemp,
                                isSearchFromStartBranchToEnd,
                                isSearchFromEndBranchToStart,
                                ref atomsToSearchQueue,
                                ref listAddedToSearchQueue);

                            // A predecessor branch end or while end with a non-null Start also
                            // queues that Start, flagged start-to-end only, as in the other
                            // searches.
                            if (atomTemp is IAtomBranchEnd { Start: not null } atomBranchEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomBranchEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileEnd { Start: not null } atomWhileEnd)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                                atomTemp = atomWhileEnd.Start;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }

                    // The forward phase adds successors, except branch ends and while ends, plus
                    // the End of any successor start that has one. It never returns, so results
                    // come only from walking backward.
                    if (atomSearch.isSearchFromStartBranchToEnd)
                    {
                        if (connector.SourceAtom?.Id == atomSearch.atom.Id)
                        {
                            var atomTemp = connector.TargetAtom;

                            bool isSearchFromStartBranchToEnd = true;
                            bool isSearchFromEndBranchToStart = true;

                            if (atomTemp is IAtomBranchStart or IAtomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = true;
                                isSearchFromEndBranchToStart = false;
                            }

                            // Đối với function, ta sẽ bỏ qua không tìm kiếm 
                            if (!(atomTemp is IAtomBranchEnd or IAtomWhileEnd))
                            {
                                // Nếu khởi tạo kết nối bị sai, thì ta vẫn cần tiếp tục tìm theo logic tìm kiếm
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }

                            // The paired End is queued with the locals set to end-to-start only,
                            // giving the backward phase, which can return, a new entry.
                            if (atomTemp is IAtomBranchStart { End: not null } atomBranchStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomBranchStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                            else if (atomTemp is IAtomWhileStart { End: not null } atomWhileStart)
                            {
                                isSearchFromStartBranchToEnd = false;
                                isSearchFromEndBranchToStart = true;
                                atomTemp = atomWhileStart.End;
                                AddAtomToSearchQueue(atomTemp,
                                    isSearchFromStartBranchToEnd,
                                    isSearchFromEndBranchToStart,
                                    ref atomsToSearchQueue,
                                    ref listAddedToSearchQueue);
                            }
                        }
                    }
                }
            }
        }

        // No branch node or while start was reached, so both values are null.
        return (null, null);
    }
}
