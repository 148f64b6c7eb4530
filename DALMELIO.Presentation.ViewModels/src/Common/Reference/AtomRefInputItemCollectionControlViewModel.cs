/*
 * Builds the editable list of reference inputs for one atom and works out which atoms those inputs
 * may point to. The constructor passes the atom's setting and the input items to the generic base,
 * keeps the atom, and only then calls Initialize. Each item view model it creates shares the atom,
 * has this collection as parent and copies the current display flags. GetAvailableAtoms picks the
 * candidate source atoms from where the atom sits: inside an algorithm container, behind a branch
 * end, behind a flow queue, or on an ordinary or algorithm flow page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class AtomRefInputItemCollectionControlViewModel : RefInputItemCollectionControlViewModel<AtomRefInputItemControlViewModel>
    {
        private IAtom _atom;

        /// <summary>
        /// By default every listed source is offered, including the two algorithm-container flow
        /// sources; callers narrow the choice by passing fewer flags.
        /// </summary>
        public AtomRefInputItemCollectionControlViewModel(IAtom atom, IList<RefInputItem> inputItems, IList<Type> compatibleTypes = null,
            DataSource dataSource = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput | DataSource.SystemVariable | DataSource.AlgoCntrFlowInput | DataSource.AlgoCntrFlowVariable)
            : base(atom.Setting, inputItems, compatibleTypes, dataSource)
        {
            // Assigned before Initialize, because the factory methods below read _atom and must
            // not find it unset if they run during initialization.
            _atom = atom;
            Initialize();
        }
        #region overridden
        public IAtom Atom { get => _atom; }

        protected override AtomRefInputItemControlViewModel CreateRefInputItemControlViewModel(RefInputItem refInputItem)
        {
            // The display flags are copied once at creation, so changing them on the collection
            // later does not touch items that were already built.
            return new AtomRefInputItemControlViewModel(_atom, refInputItem, this) { ShowSelectType = ShowSelectType, ShowHeader = ShowHeader, IsNameEditable = IsNameEditable, CanSelectType = CanSelectType };
        }
        protected override System.Collections.ObjectModel.ObservableCollection<AtomRefInputItemControlViewModel> CreateRefInputItemControlViewModels()
        {
            return new System.Collections.ObjectModel.ObservableCollection<AtomRefInputItemControlViewModel>(this.InputItems.Select(x => CreateRefInputItemControlViewModel(x)));
        }

        /// <summary>
        /// An atom inside an algorithm container returns its predecessors in the owning flow
        /// straight away. Otherwise the owner page is looked up in the flow page set and, failing
        /// that, through the algorithm service.
        /// </summary>
        public override IEnumerable<IAtom> GetAvailableAtoms()
        {
            var algoSer = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            if(algoSer.AtomIsInAlgoCntr(Atom))
            {
                return algoSer.GetOwnerFlow(Atom).GetPreAtoms(Atom);
            }
            var flowPageSer = ServiceManager.Instance.GetService<IFlowPageService>();
            IFlowPage page = null;
            page = flowPageSer.FlowPageSet.GetOwnerPage(_atom);
            if (page == null)
            {
                page = algoSer.GetOwnerFlowPage(_atom);
            }
            var availableAtoms = new List<IAtom>();
            var node = _atom as IAtomBranchEnd;
            if (node != null)
            {
                var branchNode = ((AtomBranchEndSetting)node.Setting).SelectedBranch.BranchNode;
                // A branch-end atom sees only the atoms of the branch node chosen in its setting.
                availableAtoms.AddRange(page.GetBranchAtoms(branchNode, false, false));
            }
            else
            {
                var flowQueue = _atom as IAtomFlowQueue;
                if(flowQueue!=null)
                {
                    var setting = (AtomQueueSetting)flowQueue.Setting;
                    if (setting != null && setting.SelectedFlow != null)
                    {
                        var flowAtom = setting.SelectedFlow.Atom;
                        availableAtoms.Add(flowAtom);
                        // Example: a queue whose selected flow atom F has incoming connectors from
                        // A, from A again and from branch node N yields [F, A], because branch
                        // nodes are dropped and repeated sources collapse. A queue with no setting
                        // or no selected flow gets an empty list.
                        availableAtoms.AddRange(page.GetPreConnectors(flowAtom, true).Where(x=>(!(x.SourceAtom is IAtomBranchNode))).Select(x => x.SourceAtom).Distinct());
                    }
                }
                else
                {
                    var algoFlow = page as IAlgoFlow;
                    if (algoFlow != null)
                    {
                        // An algorithm flow page offers all of its atoms, while any other page
                        // decides for itself which atoms this atom may use.
                        availableAtoms.AddRange(algoFlow.GetAllAtoms());
                    }
                    else
                    {
                        availableAtoms.AddRange(page.GetFlowpageAvailableAtoms(_atom));
                    }
                }
            }            
            return availableAtoms;
        }
        #endregion
    }
}
