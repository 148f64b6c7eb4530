/*
 * Keeps a registry of algorithm flows keyed by flow id, a list of registered atom ids, and
 * flow-runner atoms grouped by the id of the flow they connect to. Lookups such as GetAtom,
 * GetOwnerFlow and GetOwnerFlowPage scan the registered flows in dictionary order and stop at the
 * first flow that holds the atom id. The class also holds copy state: a source container, a source
 * flow and an atom list set together and cleared together, plus a cache that maps source ids to
 * target ids. It also raises notifications for atom selection, switch-case enable changes and
 * container view-model cleanup. Reset clears only the three registries and leaves the copy state
 * and the id cache in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    public class AlgoCntrFlowService : IAlgoCntrFlowService, IResetService
    {
        #region constant
        #endregion

        #region fields
        /// <summary>
        /// Atom ids in registration order; it is a List, so registering the same atom twice stores
        /// its id twice and each UnregisterAtom removes one copy.
        /// </summary>
        public readonly List<string> AlgoAtoms = new List<string>();
        public readonly Dictionary<string, IAlgoFlow> AlgoFlowDict = new Dictionary<string, IAlgoFlow>();
        /// <summary>
        /// Runners keyed by the flow id they report from GetConnectedFlowId; a list is created on
        /// the first runner for a flow and stays in place, possibly empty, after its runners are
        /// unregistered.
        /// </summary>
        public readonly Dictionary<string, IList<IAlgoFlowRunner>> AlgoFlowRunnersDict = new Dictionary<string, IList<IAlgoFlowRunner>>();

        /// <summary>
        /// The copy fields below are written only by SetAlgoAtomCopyContext and
        /// ClearAlgoAtomCopyContext, so source container, source flow and atom list change
        /// together.
        /// </summary>
        private IAlgoFlow CopySourceFlow;
        private IAtomAlgoCntr CopySourceCntr;
        private readonly List<IAtom> CopyDataContextAtoms = new List<IAtom>();
        /// <summary>
        /// Maps a source id to the id created for it during a copy; the later registration for the
        /// same source id overwrites the earlier one.
        /// </summary>
        private readonly Dictionary<string, string> CopyIdCache = new Dictionary<string, string>();
        #endregion

        #region properties
        public IAlgoFlow CurrentPastTargetFlow { get; set; }
        #endregion

        #region events
        public event NotifyEventHandler<IAtom> CurrentAlgoAtomChanged;
        public event NotifyEventHandler<IAtom> LogicSwitchCaseEnabledChanged;
        public event EventHandler OnCntrViewModelClean;
        #endregion

        #region constructor and destructor
        #endregion

        #region delegate and event handlers
        #endregion

        #region methods
        public void RaiseCurrentAlgAtomChanged(IAtom atom)
        {
            CurrentAlgoAtomChanged?.Invoke(this, new NotifyEventArgs<IAtom>(atom));
        }

        /// <summary>
        /// Checks the directly registered atom ids first, then asks each registered flow, so an
        /// atom counts as present if either place knows its id.
        /// </summary>
        public bool AtomIsInAlgoCntr(IAtom atom)
        {
            if (this.AlgoAtoms.Contains(atom.Id))
            {
                return true;
            }

            foreach (IAlgoFlow flow in this.AlgoFlowDict.Values)
            {
                if (flow.ContainsAtom(atom.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches only the registered flows, not AlgoAtoms, so an atom registered through
        /// RegisterAtom alone returns null here.
        /// </summary>
        public IAtom GetAtom(string id)
        {
            foreach (IAlgoFlow flow in this.AlgoFlowDict.Values)
            {
                if (flow.ContainsAtom(id))
                {
                    return flow.GetAtom(id);
                }
            }

            return null;
        }

        public IAtom GetOwnerAlgoCntr(IAtom atom)
        {
            return this.GetOwnerFlow(atom)?.GetAlgoCntr();
        }

        /// <summary>
        /// A flow matches only if its id is a substring of the atom id and it also contains the
        /// atom; for example, an atom id "F1.A7" can belong to flow "F1" but never to flow "F2".
        /// </summary>
        public IAlgoFlow GetOwnerFlow(IAtom atom)
        {
            foreach (var flow in this.AlgoFlowDict.Values)
            {
                if (atom.Id.Contains(flow.Id) && flow.ContainsAtom(atom.Id))
                {
                    return flow;
                }
            }
            return null;
        }

        /// <summary>
        /// A second flow with an id already present is ignored, so the first registration for that
        /// id stays in effect.
        /// </summary>
        public void RegisterFlow(IAlgoFlow flow)
        {
            if (!this.AlgoFlowDict.ContainsKey(flow.Id))
            {
                this.AlgoFlowDict.Add(flow.Id, flow);
            }
        }

        public void UnregisterFlow(IAlgoFlow flow)
        {
            if (this.AlgoFlowDict.ContainsKey(flow.Id))
            {
                this.AlgoFlowDict.Remove(flow.Id);
            }
        }

        public void Reset()
        {
            this.AlgoAtoms.Clear();
            this.AlgoFlowDict.Clear();
            this.AlgoFlowRunnersDict.Clear();
        }

        public void RegisterAtom(IAtom atom)
        {
            this.AlgoAtoms.Add(atom.Id);

            if (atom is IAlgoFlowRunner algoFlowRunner)
            {
                string connectedFlowId = algoFlowRunner.GetConnectedFlowId();
                if (!this.AlgoFlowRunnersDict.ContainsKey(connectedFlowId))
                {
                    this.AlgoFlowRunnersDict.Add(connectedFlowId, new List<IAlgoFlowRunner>());
                }

                this.AlgoFlowRunnersDict[connectedFlowId].Add(algoFlowRunner);
            }
        }

        public void UnregisterAtom(IAtom atom)
        {
            this.AlgoAtoms.Remove(atom.Id);

            if (atom is IAlgoFlowRunner algoFlowRunner)
            {
                string connectedFlowId = algoFlowRunner.GetConnectedFlowId();
                if (this.AlgoFlowRunnersDict.ContainsKey(connectedFlowId) &&
                    this.AlgoFlowRunnersDict[connectedFlowId].Contains(algoFlowRunner))
                {
                    this.AlgoFlowRunnersDict[connectedFlowId].Remove(algoFlowRunner);
                }
            }
        }

        /// <summary>
        /// Unlike GetOwnerFlow, this skips the id-substring check, and it returns null when the
        /// owning flow is not an IFlowPage.
        /// </summary>
        public IFlowPage GetOwnerFlowPage(IAtom atom)
        {
            foreach (var flow in this.AlgoFlowDict.Values)
            {
                if (flow.ContainsAtom(atom.Id))
                {
                    return flow as IFlowPage;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the indexer directly, so an unknown id throws KeyNotFoundException rather than
        /// returning null.
        /// </summary>
        public IAlgoFlow GetFlowById(string id)
        {
            return this.AlgoFlowDict[id];
        }

        public IList<IAlgoFlowRunner> GetFlowRunners(string flowId)
        {
            if (this.AlgoFlowRunnersDict.ContainsKey(flowId))
            {
                return this.AlgoFlowRunnersDict[flowId];
            }
            return null;
        }

        /// <summary>
        /// The as-cast keeps one entry per flow, so a flow that is not an IFlowPage shows up as a
        /// null entry in the list.
        /// </summary>
        public IList<IFlowPage> GetFlowPages()
        {
            var list = new List<IFlowPage>();
            var flowpages = this.AlgoFlowDict.Values.Select(x => x as IFlowPage);
            list.AddRange(flowpages);
            return list;
        }

        /// <summary>
        /// The translation key is the prefix plus CustomName; when the translated text still
        /// contains the prefix, the raw name is used, so CustomName "Main" with SequenceOfCntr 3
        /// gives "Main_3" when no translation exists.
        /// </summary>
        public string GetFlowDisplayName(IAlgoFlow flow)
        {
            const string algoCntrNameKey = "AtomAlgoCntr.FlowTreeName.";
            var algoCntrIdNumberStr = flow.SequenceOfCntr.ToString();
            string flowDisplayName = TranslateHelper.Translate(algoCntrNameKey + flow.CustomName, true, false) + "_" + algoCntrIdNumberStr;
            if (flowDisplayName.Contains(algoCntrNameKey))
            {
                return flow.CustomName + "_" + algoCntrIdNumberStr;
            }
            return flowDisplayName;
        }

        /// <summary>
        /// The atom list is cleared and refilled rather than replaced, so a list already handed out
        /// by GetAlgoAtomCopyContext shows the new atoms.
        /// </summary>
        public void SetAlgoAtomCopyContext(IAtomAlgoCntr sourceCntr, IAlgoFlow sourceFlow, IList<IAtom> atoms)
        {
            CopyDataContextAtoms.Clear();
            CopySourceCntr = sourceCntr;
            CopySourceFlow = sourceFlow;
            CopyDataContextAtoms.AddRange(atoms);
        }

        public void ClearAlgoAtomCopyContext()
        {
            CopyDataContextAtoms.Clear();
            CopySourceCntr = null;
            CopySourceFlow = null;
        }

        public IAlgoFlow GetAlgoAtomCopySourceFlow()
        {
            return CopySourceFlow;
        }

        public IAtomAlgoCntr GetAlgoAtomCopySourceCntr()
        {
            return CopySourceCntr;
        }

        /// <summary>
        /// Returns the internal list itself, so later calls to SetAlgoAtomCopyContext or
        /// ClearAlgoAtomCopyContext change what the caller holds.
        /// </summary>
        public IList<IAtom> GetAlgoAtomCopyContext()
        {
            return CopyDataContextAtoms;
        }

        public void RegisterCopyIDToCache(string sourceId, string targetId)
        {
            CopyIdCache[sourceId] = targetId;
        }

        /// <summary>
        /// Matches by substring: the first cache key contained in sourceId wins, so with "A1"
        /// mapped to "B1", the id "A1.child" returns that pair; with no match, the default pair
        /// with null key and value is returned.
        /// </summary>
        public KeyValuePair<string, string> GetCopyIDFromCache(string sourceId)
        {
            var pairFound = CopyIdCache.FirstOrDefault(x => sourceId.Contains(x.Key));
            return pairFound;
        }

        public void ClearCopyIDCache()
        {
            CopyIdCache.Clear();
            return;
        }

        public void RaiseLogicSwitchCaseEnabledChanged(IAtom atom)
        {
            LogicSwitchCaseEnabledChanged?.Invoke(this, new NotifyEventArgs<IAtom>(atom));
        }

        public void RaiseOnCntrViewModelClean()
        {
            OnCntrViewModelClean?.Invoke(this, new EventArgs()); ;
        }
        #endregion
    }
}
