/*
 * Keeps a tree of display items for a container atom in an algorithm flow. ChildViewModels mirrors
 * the atom's Childs list, with one item per child built by
 * AtomAlgoCntrViewModel.GenDisplayItemViewModel. The constructor builds the first children and
 * subscribes to the atom's ChildChanged event. After that, edits go to the atom (InsertAtoms,
 * RemoveAtoms, TempInsert), and Cntr_ChildChanged brings the item list in line with it. The
 * expanded state is stored in the container setting. OnClean releases the children recursively and
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Collections;
using System.Windows.Media;
using System.Windows;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    /// <summary>
    /// 算法流程 Item
    /// </summary>
    public class AlgoCntrDisplayItemViewModel : AlgoDisplaylItemViewModel, IAtomContainerObjectViewModel
    {
        public override string TimeUsedToolTip
        {
            // The tooltip is the translated total-time label followed by TimeUsed.
            get { return TranslateHelper.Translate("Auto.FlowRoot.TotalTime") + this.TimeUsed; }
        }
        public override FontWeight TimeUsedFontWight { get; set; } = FontWeights.Bold;
        public override SolidColorBrush TimeUsedBrush { get; set; } = Brushes.LightGray;
        public ObservableCollection<AlgoDisplaylItemViewModel> ChildViewModels { get; set; }
        public IAtomContainerObject ContainerObject { get; set; }
        public ContainerAtomSettingBase containerAtomSetting { get; set; }
        /// <summary>
        /// When RecordExpandStatus is true, the next child added through Cntr_ChildChanged takes
        /// LastRemoveExpandStatus as its expanded state, and the flag is then cleared, so it
        /// applies to one child only.
        /// </summary>
        public bool LastRemoveExpandStatus { get; set; }
        public bool RecordExpandStatus { get; set; }
        /// <summary>
        /// While this is true, ChildChanged events are ignored and ChildViewModels is not updated
        /// to follow the atom's Childs.
        /// </summary>
        public bool PauseHandleChildChanged { get; set; }
        public override bool IsItemExpanded
        {
            get
            {
                // With no container setting, the item reports itself as expanded. The setter still
                // writes to the setting, so setting it needs a non-null setting.
                return (containerAtomSetting == null) || containerAtomSetting.IsExpanded;
            }
            set
            {
                this.containerAtomSetting.IsExpanded = value;
                this.RaisePropertyChanged("IsItemExpanded");
                // After each change, the flow tree is told to update its input/output lines.
                this.FlowTreeViewModel.RaiseToUpdateInputOutputLine();
            }
        }

        public string EndDisplayName
        {
            // The key is the tool key plus ".End". Assigned values are ignored.
            get { return TranslateHelper.Translate(AlgoAtom.Tool.Key + ".End"); }
            set { return; }
        }

        public object InsertAtomDataContext { get; set; }

        public override string TotalTimeUsed
        {
            // Always empty for containers, and assignments are discarded.
            get { return ""; }
            set { }
        }

        protected override void OnClean()
        {
            // Each child is cleaned before the list is cleared and dropped, so nested containers
            // unsubscribe too.
            foreach (var vm in ChildViewModels)
            {
                vm.Clean();
            }
            ChildViewModels.Clear();
            ChildViewModels = null;
            TimeUsedBrush = null;
            ContainerObject = null;
            containerAtomSetting = null;
            var atom = AlgoAtom as IContainerAtom;
            if (atom != null)
            {
                // Unsubscribing stops the atom from reaching this cleaned item through the
                // handler.
                atom.ChildChanged -= Cntr_ChildChanged;
            }
            base.OnClean();
        }
        public AlgoCntrDisplayItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent)
            : base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
            ChildViewModels = new ObservableCollection<AlgoDisplaylItemViewModel>();
            this.ContainerObject = atom as IContainerAtom;
            this.containerAtomSetting = atom.Setting as ContainerAtomSettingBase;
            // The atom must implement IContainerAtom, because ContainerObject is used here without
            // a null check.
            foreach (var e in ContainerObject.Childs)
            {
                ChildViewModels.Add(AtomAlgoCntrViewModel.GenDisplayItemViewModel(e, currentFlowTreeVM, algoCntrViewModel, this));
            }
            var atom_ = AlgoAtom as IContainerAtom;
            if (atom_ != null)
            {
                atom_.ChildChanged += Cntr_ChildChanged;
            }
        }
        public override void DoPastItemIntoSelf(int index, IList<IAtom> atoms)
        {
            // An index of -1 means append: with three children it becomes 3. View models are added
            // later by Cntr_ChildChanged, not here.
            if (index == -1)
            {
                index = this.ContainerObject.Childs.Count;
            }
            this.ContainerObject.InsertAtoms(index, atoms);
        }
        public override void UpdateStatus()
        {
            base.UpdateStatus();
            // ChildViewModels is null after OnClean, hence the check.
            if (ChildViewModels != null)
            {
                ChildViewModels.Foreach(x =>
                {
                    if (x != null)
                    {
                        x.UpdateStatus();
                    }
                });
            }
        }

        private void Cntr_ChildChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            // Changes made during an import are not mirrored here.
            if (FlowTreeViewModel._isImporting)
            {
                return;
            }
            if (this.PauseHandleChildChanged)
            {
                return;
            }
            if (e.AddedItems.Any())
            {
                foreach (var addItem in e.AddedItems)
                {
                    var model = AtomAlgoCntrViewModel.GenDisplayItemViewModel(
                    addItem, 
                    FlowTreeViewModel, 
                    AlgoCntrViewModel,
                    this);
                    // The position is read from the atom's Childs after the insert, so both lists
                    // keep the same order. For example, X inserted into [A,B] at 1 gives [A,X,B],
                    // and X's item goes to index 1.
                    var index = (this.AlgoAtom as IContainerAtom).Childs.IndexOf(addItem);
                    ChildViewModels.Insert(index, model);
                    model.IsItemSelected = true;
                    if(RecordExpandStatus)
                    { 
                        // The expanded state is set before Init runs on the new item.
                        model.IsItemExpanded = this.LastRemoveExpandStatus;
                        RecordExpandStatus = false;
                    }
                    model.Init();
                }
                // The container expands so the added children are visible.
                this.IsItemExpanded = true;
            }
            if (e.RemovedItems.Any())
            {
                foreach (var removedItem in e.RemovedItems)
                {
                    var vm = ChildViewModels.FirstOrDefault(x => x.AlgoAtom == removedItem);
                    
                    // The index is taken before removal, and is -1 when no item matches.
                    var index = ChildViewModels.IndexOf(vm);
                    
                    if (vm != null)
                    {
                        ChildViewModels.Remove(vm);
                        vm.Clean();
                    }
                    // Selection moves to the previous sibling. Removing index 2 selects the item
                    // now at 1. Removing index 0, or an unmatched atom (index -1 gives -2),
                    // selects this container.
                    if ((index - 1) < ChildViewModels.Count && (index - 1) >= 0)
                    {
                        this.FlowTreeViewModel.SelectedDisplayItem = ChildViewModels.ElementAt(index-1);
                    }
                    else
                    {
                        this.FlowTreeViewModel.SelectedDisplayItem = this;
                    }
                }
            }
        }

        public void Add(ToolViewModel tool, AlgoFlowTree flow, out IAtom atom)
        {
            // The child is appended at the end, using the current child count as its position.
            var pos = ChildViewModels.Count;
            AtomContainerObjectViewModelExtern.Insert(this, pos, tool, flow, out atom);
        }

        public override void MoveWith(int indexTarget, IAtomContainerObject thisParentAtom, IAtom sourceAtom)
        {
            var cntr = this.AlgoAtom as ContainerAtomBase;
            // In AddInner mode the atom is placed inside this container. Otherwise it goes into
            // the given parent at indexTarget.
            if (this.CurrentAddMode == AddDisplayItemMode.AddInner)
            {
                cntr.TempInsert(indexTarget, sourceAtom);
            }
            else
            {
                thisParentAtom.TempInsert(indexTarget, sourceAtom);
            }

        }

        public void Remove(AlgoDisplaylItemViewModel vm)
        {
            var cntr = AlgoAtom as IContainerAtom;
            if (cntr != null)
            {
                // Only the atom is changed here. The matching item is removed and cleaned by
                // Cntr_ChildChanged.
                cntr.RemoveAtoms(new List<IAtom> { vm.AlgoAtom });
            }
        }

        public void OnDelete()
        {
           
        }

        public int IndexOf(IViewModel vm)
        {
            // Returns -1 when vm is not a direct child.
            if (ChildViewModels.Contains<IViewModel>(vm))
            {
                return ChildViewModels.IndexOf(vm as AlgoDisplaylItemViewModel);
            }
            else
            {
                return -1;
            }
        }

        public void ExpandAll()
        {
            foreach (var i in ChildViewModels)
            {
                // Containers are expanded depth-first before the child itself is expanded.
                var cntr = i as IAtomContainerObjectViewModel;
                if (cntr != null)
                {
                    cntr.ExpandAll();
                }
                i.IsItemExpanded = true;
            }
        }

        public void UnExpandAll()
        {
            foreach (var i in ChildViewModels)
            {
                // Collapses depth-first, in the same order as ExpandAll.
                var cntr = i as IAtomContainerObjectViewModel;
                if (cntr != null)
                {
                    cntr.UnExpandAll();
                }
                i.IsItemExpanded = false;
            }
        }

        public AlgoDisplaylItemViewModel Select(IAtom atom)
        {
            // A depth-first search that returns the first item whose atom matches. It recurses
            // only into container items and returns null when nothing matches.
            foreach (var i in this.ChildViewModels)
            {
                if (i.AlgoAtom == atom)
                {
                    return i;
                }
                else
                {
                    var cntrChildNode = i as AlgoCntrDisplayItemViewModel;
                    if (cntrChildNode != null)
                    {
                        var cntrSvm = cntrChildNode.Select(atom);
                        if (cntrSvm != null)
                        {
                            return cntrSvm;
                        }
                    }
                }
            }
            return null;
        }
    }
}
