using System.Collections.ObjectModel;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    /// <summary>
    /// The view model of an atom container of the flow tree view (the flow tree itself or a
    /// container atom's item): its child items, kept in the order of the container's children.
    /// </summary>
    public interface IAtomContainerObjectViewModel
    {
        ObservableCollection<AlgoDisplaylItemViewModel> ChildViewModels { get; set; }

        IAtomContainerObject ContainerObject { get; set; }

        /// <summary>What an atom inserted here is given (a child-flow runner's flow id).</summary>
        object InsertAtomDataContext { get; set; }

        /// <summary>Set while a move changes the children by hand, so their change is not mirrored twice.</summary>
        bool PauseHandleChildChanged { get; set; }

        /// <summary>The expanded state that the next item added here takes over, when RecordExpandStatus is set.</summary>
        bool LastRemoveExpandStatus { get; set; }

        bool RecordExpandStatus { get; set; }

        void Add(ToolViewModel tool, AlgoFlowTree flow, out IAtom atom);

        int IndexOf(IViewModel vm);

        void ExpandAll();

        void UnExpandAll();
    }

    /// <summary>Where an item is put relative to the item it is dropped or pasted on.</summary>
    public enum AddDisplayItemMode
    {
        None,
        AddBefor,
        AddAfter,
        AddInner,
    }

    /// <summary>The kind of an item of the flow tree view, which gives its colour.</summary>
    public enum DisplayItemClass
    {
        NORMAL,
        ATOM,
        IF,
        ELSEIF,
        ELSE,
        LOOP,
        BREAK,
        GROUP,
        CF,
        ROOT,
        SWITCH,
        CASE,
    }

    /// <summary>
    /// A child flow that the container view edits: through the runner atom that runs it, or the
    /// flow tree view model itself.
    /// </summary>
    public interface IAlgoCFEditingItem
    {
        AlgoFlowTree FlowInstance { get; }

        AlgoFlowTreeViewModel FlowInstanceViewModel { get; }

        string FlowTreeDisplayName { get; }

        string DisplayName { get; }

        void CleanItem();
    }
}
