using System;
using System.Collections.Generic;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Algorithm
{
    /// <summary>
    /// Knows every flow of the algorithm containers and which flow each step belongs to, and
    /// keeps the copy context for pasting steps between flows.
    /// </summary>
    public interface IAlgoCntrFlowService
    {
        IAlgoFlow CurrentPastTargetFlow { get; set; }

        event NotifyEventHandler<IAtom> CurrentAlgoAtomChanged;

        event NotifyEventHandler<IAtom> LogicSwitchCaseEnabledChanged;

        event EventHandler OnCntrViewModelClean;

        void RaiseCurrentAlgAtomChanged(IAtom atom);

        void RaiseLogicSwitchCaseEnabledChanged(IAtom atom);

        void RaiseOnCntrViewModelClean();

        bool AtomIsInAlgoCntr(IAtom atom);

        IAtom GetAtom(string id);

        IAtom GetOwnerAlgoCntr(IAtom atom);

        IAlgoFlow GetOwnerFlow(IAtom atom);

        IFlowPage GetOwnerFlowPage(IAtom atom);

        IAlgoFlow GetFlowById(string id);

        IList<IFlowPage> GetFlowPages();

        string GetFlowDisplayName(IAlgoFlow flow);

        IList<IAlgoFlowRunner> GetFlowRunners(string flowId);

        void RegisterFlow(IAlgoFlow flow);

        void UnregisterFlow(IAlgoFlow flow);

        void RegisterAtom(IAtom atom);

        void UnregisterAtom(IAtom atom);

        void SetAlgoAtomCopyContext(IAtomAlgoCntr sourceCntr, IAlgoFlow sourceFlow, IList<IAtom> atoms);

        void ClearAlgoAtomCopyContext();

        IAlgoFlow GetAlgoAtomCopySourceFlow();

        IAtomAlgoCntr GetAlgoAtomCopySourceCntr();

        IList<IAtom> GetAlgoAtomCopyContext();

        void RegisterCopyIDToCache(string sourceId, string targetId);

        KeyValuePair<string, string> GetCopyIDFromCache(string sourceId);

        void ClearCopyIDCache();
    }
}
