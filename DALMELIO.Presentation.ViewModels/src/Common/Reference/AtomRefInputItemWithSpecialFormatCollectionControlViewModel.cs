/*
 * Builds the reference inputs of an atom together with one true/false format entry per input, held
 * in a list shared with the caller. Each item view model looks up its format by the item's Id and,
 * when none exists, creates a new entry and appends it. As a result the caller's list grows to
 * cover every input that has been shown. Candidate source atoms are chosen the same way as for
 * plain atom inputs, by where the atom sits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class AtomRefInputItemWithSpecialFormatCollectionControlViewModel : RefInputItemCollectionControlViewModel<AtomRefInputItemControlViewModel>
    {
        private List<SpecialFormatConfigItem> _formats;
        private IAtom _atom;

        /// <summary>
        /// The list is passed by ref but only read here; because it is the same List object,
        /// entries added later also appear in the caller's list. Unlike the plain atom collection,
        /// the default sources leave out the two algorithm-container flow sources.
        /// </summary>
        public AtomRefInputItemWithSpecialFormatCollectionControlViewModel(IAtom atom, IList<RefInputItem> inputItems, ref List<SpecialFormatConfigItem> formats, IList<Type> compatibleTypes = null,
            DataSource dataSource = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput | DataSource.SystemVariable)
            : base(atom.Setting, inputItems, compatibleTypes, dataSource)
        {
            _atom = atom;
            // Both fields are set before Initialize, because the item factory reads _formats and
            // _atom.
            _formats = formats;
            Initialize();
        }
        #region overridden
        public IAtom Atom { get => _atom; }

        protected override AtomRefInputItemControlViewModel CreateRefInputItemControlViewModel(RefInputItem refInputItem)
        {
            // If several entries share an Id, the first one wins. Example: with entries for Ids 3
            // and 7, an input with Id 5 finds nothing here, so a new entry for 5 is appended.
            var format = _formats.FirstOrDefault(x => x.RefItemID == refInputItem.Item.Id);
            if(format==null)
            {
                format = new SpecialFormatConfigItem(refInputItem.Item);
                _formats.Add(format);
            }
            // The item is returned as the base atom input type to fit the shared collection, while
            // the format support comes from the derived class.
            return new AtomRefInputItemControlWithSpecialFormatViewModel(_atom, refInputItem,format, this) {
                ShowSelectType = ShowSelectType, ShowHeader = ShowHeader, IsNameEditable = IsNameEditable, CanSelectType = CanSelectType 
            };
        }
        protected override System.Collections.ObjectModel.ObservableCollection<AtomRefInputItemControlViewModel> CreateRefInputItemControlViewModels()
        {
            return new System.Collections.ObjectModel.ObservableCollection<AtomRefInputItemControlViewModel>(this.InputItems.Select(x => CreateRefInputItemControlViewModel(x)));
        }

        public override IEnumerable<IAtom> GetAvailableAtoms()
        {
            var algoSer = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            // An atom inside an algorithm container returns its predecessors in the owning flow.
            // Otherwise the owner page comes from the flow page set or, failing that, from the
            // algorithm service.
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
                        // Keeps the selected flow atom plus the distinct sources of its incoming
                        // connectors that are not branch nodes. Without a selected flow the list
                        // stays empty.
                        availableAtoms.AddRange(page.GetPreConnectors(flowAtom, true).Where(x => (!(x.SourceAtom is IAtomBranchNode))).Select(x => x.SourceAtom).Distinct());
                    }
                }
                else
                {
                    // Algorithm flow pages offer all their atoms, and other pages pick the atoms
                    // available to this atom.
                    var algoFlow = page as IAlgoFlow;
                    if (algoFlow != null)
                    {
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
