/*
 * View models for the control-flow nodes of an algorithm flow tree: group, if, else-if, else,
 * loop, break, root, switch and case. Each class fixes its ItemClass and takes everything else
 * from AlgoCntrDisplayItemViewModel, except the break node, which derives from the plain
 * AlgoDisplaylItemViewModel. The root and case nodes remove or rebuild the inherited context-menu
 * commands, turn copy and cut into no-ops, and send pasted atoms inside themselves. The switch
 * node sends cut-pasted atoms after itself. A case node edits its settings through the dialog of
 * its parent switch atom, and the root node reports the flow's runtime figures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Log;
using System.Windows.Controls.Primitives;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    /// <summary>
    /// Container node for a group of atoms; it only sets ItemClass, so children, commands and paste
    /// handling all come from AlgoCntrDisplayItemViewModel.
    /// </summary>
    internal class AlgoGroupItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.GROUP;
        public AlgoGroupItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    /// <summary>
    /// Container node for an IF branch; apart from ItemClass it behaves exactly like the base
    /// container view model.
    /// </summary>
    internal class AlgoIFItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.IF;
        public AlgoIFItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    internal class AlgoElseIFItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.ELSEIF;

        /// <summary>
        /// Backing field for ConditionPass; nothing in these classes reads or writes it except the
        /// property.
        /// </summary>
        private bool conditionPass;

        public bool ConditionPass
        {
            get { return conditionPass; }
            // Only stores the flag; no property-change notification is raised, so a binding is not
            // refreshed when this is set.
            set 
            { 
                conditionPass = value;
            }
        }

        public AlgoElseIFItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    /// <summary>
    /// Container node for the ELSE branch; it keeps its own ConditionPass flag in the same way as
    /// the else-if node.
    /// </summary>
    internal class AlgoElseItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.ELSE;

        private bool conditionPass;

        public bool ConditionPass
        {
            get { return conditionPass; }
            set
            {
                conditionPass = value;
            }
        }

        public AlgoElseItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    /// <summary>
    /// Container node for a loop; its body atoms are its child view models, handled by the base
    /// class.
    /// </summary>
    internal class AlgoLoopItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.LOOP;

        public AlgoLoopItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    /// <summary>
    /// Derives from AlgoDisplaylItemViewModel rather than the container base. The tree walks in
    /// AtomContainerObjectViewModelExtern only descend into AlgoCntrDisplayItemViewModel, so they
    /// treat a break as a leaf.
    /// </summary>
    internal class AlgoBreakItemViewModel : AlgoDisplaylItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.BREAK;
        public AlgoBreakItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }
    }

    /// <summary>
    /// Top node of a flow tree; it shows the flow's timing and cannot be deleted, copied, cut or
    /// renamed.
    /// </summary>
    internal class AlgoFlowRootItemViewModel : AlgoCntrDisplayItemViewModel
    {
        /// <summary>
        /// Getter-only override with no initializer, so the tooltip stays at its default value.
        /// </summary>
        public override string TimeUsedToolTip { get; }

        /// <summary>
        /// Read live from the container on every get, formatted with three decimals (1.23456
        /// becomes "1.235"); the empty setter makes assignments have no effect.
        /// </summary>
        public override string TimeUsed
        {
            get 
            {
                return ContainerObject.ExternGetClearRuntime().ToString("0.000"); 
            }
            set
            {
            }
        }

        /// <summary>
        /// Builds the translated label, a space, the "TimeUsed" result item of the atom and " ms";
        /// a stored 12.5 gives the label followed by "12.500 ms".
        /// </summary>
        public override string TotalTimeUsed
        {
            get
            {
                return TranslateHelper.Translate("Auto.FlowRoot.TotalTime") + " " + ((double)((IDataItem)AlgoAtom.CommonResultItems.GetItemByName("TimeUsed"))?.Value).ToString("0.000") + " ms";
            }
            set
            {
            }
        }

        /// <summary>
        /// Drops the brush reference before the base class runs its own cleanup.
        /// </summary>
        protected override void OnClean()
        {
            TimeUsedBrush = null;
            base.OnClean();
        }

        public override FontWeight TimeUsedFontWight { get; set; } = FontWeights.Medium;

        public override SolidColorBrush TimeUsedBrush { get; set; } = Brushes.DimGray;

        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.ROOT;

        /// <summary>
        /// The base constructor fills Commands first; the steps below then remove the ones that do
        /// not apply to the root.
        /// </summary>
        public AlgoFlowRootItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel,parent)
        {
            // Each removal is guarded by Contains, so a command the base did not add is skipped.
            if(Commands.Contains(currentFlowTreeVM.PastAfterCommand))
            {
                Commands.Remove(currentFlowTreeVM.PastAfterCommand);
            }
            if(Commands.Contains(DeleteCommand))
            {
                Commands.Remove(DeleteCommand);
            }
            if(Commands.Contains(CopyCommand))
            {
                Commands.Remove(CopyCommand);
            }
            if(Commands.Contains(CutAtomCommand))
            {
                Commands.Remove(CutAtomCommand);
            }
            if(Commands.Contains(ChangeNameCommand))
            {
                Commands.Remove(ChangeNameCommand);
            }
            if(Commands.Contains(EditCommentCommand))
            {
                Commands.Remove(EditCommentCommand);
            }
            if(Commands.Contains(DeleteCommand))
            {
                Commands.Remove(DeleteCommand);
            }

            // Separators are found by their Description text and collected into a list first, so
            // Commands is not changed while it is still being enumerated.
            var seps = Commands.Where(x=>x.Description == "Seperator").ToList();
            for(int i=0;i<seps.Count;i++)
            {
                Commands.Remove(seps.ElementAt(i));
            }
        }

        /// <summary>
        /// Empty override, so copying the root does nothing.
        /// </summary>
        protected override void Copy(object obj)
        {

        }

        /// <summary>
        /// Empty override, so cutting the root does nothing.
        /// </summary>
        protected override void Cut(object obj)
        {

        }

        /// <summary>
        /// The requested mode is ignored; anything pasted on the root is always added inside it.
        /// </summary>
        protected override void DoCopyPast(AddDisplayItemMode mode)
        {
            base.DoCopyPast(AddDisplayItemMode.AddInner);
        }

        /// <summary>
        /// Same as copy-paste: the cut atoms are always added inside the root, whatever mode was
        /// asked for.
        /// </summary>
        protected override void DoCutPast(AddDisplayItemMode addMode)
        {
            base.DoCutPast(AddDisplayItemMode.AddInner);
        }
    }

    /// <summary>
    /// Container node for a switch atom; its cases appear as its child view models.
    /// </summary>
    public class AlgoSwitchItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.SWITCH;
        public AlgoSwitchItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
        }

        /// <summary>
        /// Forces AddAfter, so atoms cut-pasted onto a switch land after the switch and not among
        /// its cases.
        /// </summary>
        protected override void DoCutPast(AddDisplayItemMode addMode)
        {
            base.DoCutPast(AddDisplayItemMode.AddAfter);
        }
    }

    /// <summary>
    /// Node for one case of a switch, with its own reduced command set and name refresh.
    /// </summary>
    public class AlgoCaseItemViewModel : AlgoCntrDisplayItemViewModel
    {
        public override DisplayItemClass ItemClass { get; set; } = DisplayItemClass.CASE;

        public AlgoCaseItemViewModel(IAtom atom, AlgoFlowTreeViewModel currentFlowTreeVM, AtomAlgoCntrViewModel algoCntrViewModel, IAtomContainerObjectViewModel parent) :
            base(atom, currentFlowTreeVM, algoCntrViewModel, parent)
        {
            // Paired with the unsubscribe in OnClean, so the atom holds no handler after this view
            // model is cleaned.
            AlgoAtom.DisplayNameChanged += Atom_DisplayNameChanged;
            // Drops everything the base constructor added and rebuilds the menu; delete, copy, cut
            // and rename are not in the new list.
            Commands.Clear();
            // In HMI runtime mode the list is left empty, so a case offers no commands there.
            if (!AlgoCntrViewModel.IsHMIRuntimeMode)
            {
                Commands.AddRange(new List<ButtonCommand>()
                {
                    RunAtomCommand,
                    ResetRunningTimesCommand,
                    SeperatorCommand,
                    ResetCommand,
                    EditCommentCommand,
                    SeperatorCommand,
                    currentFlowTreeVM.PastAfterCommand,
                    SeperatorCommand,
                    ChangeEnableCommand,
                });
            }
        }

        protected override void OnClean()
        {
            AlgoAtom.DisplayNameChanged -= Atom_DisplayNameChanged;
            base.OnClean();
        }

        /// <summary>
        /// Raises notifications for both name properties, so the displayed text follows a rename
        /// made on the atom.
        /// </summary>
        private void Atom_DisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            RaisePropertyChanged(nameof(CustomizedName));
            RaisePropertyChanged("DisplayName");
        }

        /// <summary>
        /// Empty override, so copying a case does nothing.
        /// </summary>
        protected override void Copy(object obj)
        {

        }

        /// <summary>
        /// Empty override, so cutting a case does nothing.
        /// </summary>
        protected override void Cut(object obj)
        {

        }

        /// <summary>
        /// The requested mode is ignored; a paste onto a case always goes inside it.
        /// </summary>
        protected override void DoCopyPast(AddDisplayItemMode mode)
        {
            base.DoCopyPast(AddDisplayItemMode.AddInner);
        }

        /// <summary>
        /// A cut-paste onto a case also always goes inside it, unlike the switch, which forces
        /// AddAfter.
        /// </summary>
        protected override void DoCutPast(AddDisplayItemMode addMode)
        {
            base.DoCutPast(AddDisplayItemMode.AddInner);
        }

        /// <summary>
        /// Opens the basic setting window of the parent switch with this case selected, instead of
        /// a window for the case itself.
        /// </summary>
        public override void EditSelectedAtom()
        {
            try
            {
                // If the parent view model's container is not an AtomAlgoLogicSwitch, nothing
                // happens.
                var parent = Parent?.ContainerObject as AtomAlgoLogicSwitch;
                if (parent != null)
                {
                    // Tells the switch which case the window should show; if the atom is not an
                    // AtomAlgoLogicCase, this becomes null.
                    parent.SelectedCaseAtom = AlgoAtom as AtomAlgoLogicCase;
                    var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                    // The interop service's current atom is saved, pointed at the switch while the
                    // window is shown, and restored once ShowDialogWindow returns.
                    var atom = service.Atom;
                    service.Atom = parent;
                    ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AlgoFlowBasicSetting, parent);
                    service.Atom = atom;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the class name and the full exception text instead
                // of being passed to the caller.
                RunningLog.ShowError("0x00D00016", GetType().Name, ex.ToString());
            }
        }
    }
}
