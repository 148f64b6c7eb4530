/*
 * Undo and redo actions for the flow diagram editor. Most classes only fix a display name and an
 * item type, and pass the instance or items plus undo and redo callbacks to generic base classes.
 * The value-change classes write the stored old or new position, bounds or name straight back onto
 * the element when undone or redone. The base classes themselves are not shown, so beyond the
 * constructor arguments their behaviour is not described here.
 */
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    /// <summary>
    /// Passes a single atom and its callbacks, under the name "Atom Add Remove", to the generic
    /// add/remove action.
    /// </summary>
    public class AtomAddRemoveAction : DiagramDesignItemAddRemoveAction<IAtom>
    {
        public AtomAddRemoveAction(IAtom instance, System.Action<IAtom> undoAction, System.Action<IAtom> redoAction) : base("Atom Add Remove", instance, undoAction, redoAction)
        {
        }
    }

    public class ConnectorAddRemoveAction : DiagramDesignItemAddRemoveAction<IConnector>
    {
        public ConnectorAddRemoveAction(IConnector instance, System.Action<IConnector> undoAction, System.Action<IConnector> redoAction) : base("Connector Add Remove", instance, undoAction, redoAction)
        {
        }
    }

    public class NoteAddRemoveAction : DiagramDesignItemAddRemoveAction<INote>
    {
        public NoteAddRemoveAction(INote instance, System.Action<INote> undoAction, System.Action<INote> redoAction) : base("Note Add Remove", instance, undoAction, redoAction)
        {
        }
    }

    /// <summary>
    /// Collection form for atoms: every item in the sequence is given to the collection base
    /// together with the same per-item undo and redo callbacks.
    /// </summary>
    public class AtomsAddRemoveAction : DiagramDesignItemsAddRemoveAction<IAtom>
    {
        public AtomsAddRemoveAction(IEnumerable<IAtom> items, System.Action<IAtom> undoAction, System.Action<IAtom> redoAction) : base("Atoms Add Remove", items, undoAction, redoAction)
        {
        }
    }

    /// <summary>
    /// Bundles the connectors added and removed by a single edit, so one action undoes or redoes
    /// both lists as one step; it implements IDiagramDesignItem to meet the constraint of
    /// DiagramDesignItemAddRemoveAction.
    /// </summary>
    public class AddRemoveConnectors: IDiagramDesignItem
    {
        public List<IConnector> AddedConnectors { get; set; } = new List<IConnector>();
        public List<IConnector> RemovedConnectors { get; set; } = new List<IConnector>();
    }

    /// <summary>
    /// Wraps a single AddRemoveConnectors bundle, so the callbacks receive both lists together
    /// rather than one connector at a time.
    /// </summary>
    public class ConnectorsAddRemoveAction : DiagramDesignItemAddRemoveAction<AddRemoveConnectors>
    {
        public ConnectorsAddRemoveAction(AddRemoveConnectors item, System.Action<AddRemoveConnectors> undoAction, System.Action<AddRemoveConnectors> redoAction) : base("Connectors Add Remove", item, undoAction, redoAction)
        {
        }
    }

    public class NotesAddRemoveAction : DiagramDesignItemsAddRemoveAction<INote>
    {
        public NotesAddRemoveAction(IEnumerable<INote> items, System.Action<INote> undoAction, System.Action<INote> redoAction) : base("Notes Add Remove", items, undoAction, redoAction)
        {
        }
    }

    /// <summary>
    /// Maps DPoint X and Y onto DisplayCell Left and Top; redo writes the new point and undo writes
    /// the old one.
    /// </summary>
    public class DisplayElementPositionChangeAction : ValueChangeUndoRedoAction<IDisplayElement, DPoint>
    {
        public DisplayElementPositionChangeAction(IDisplayElement instance, DPoint oldValue, DPoint newValue) : base("DisplayElementPositionChange", instance, oldValue, newValue)
        {
        }
        protected override void OnExecuteRedoCore()
        {
            Instance.DisplayCell.Left.Value = NewValue.X;
            Instance.DisplayCell.Top.Value = NewValue.Y;
        }

        protected override void OnExecuteUndoCore()
        {
            Instance.DisplayCell.Left.Value = OldValue.X;
            Instance.DisplayCell.Top.Value = OldValue.Y;
        }
    }

    /// <summary>
    /// Maps DRect X, Y, Width and Height onto DisplayCell Left, Top, Width and Height, so undo
    /// restores position and size together.
    /// </summary>
    public class DisplayElementResizeAction : ValueChangeUndoRedoAction<IDisplayElement, DRect>
    {
        public DisplayElementResizeAction(IDisplayElement instance, DRect oldValue, DRect newValue) : base("DisplayElementResize", instance, oldValue, newValue)
        {
        }

        protected override void OnExecuteRedoCore()
        {
            Instance.DisplayCell.Left.Value = NewValue.X;
            Instance.DisplayCell.Top.Value = NewValue.Y;
            Instance.DisplayCell.Width.Value = NewValue.Width;
            Instance.DisplayCell.Height.Value = NewValue.Height;
        }

        protected override void OnExecuteUndoCore()
        {
            Instance.DisplayCell.Left.Value = OldValue.X;
            Instance.DisplayCell.Top.Value = OldValue.Y;
            Instance.DisplayCell.Width.Value = OldValue.Width;
            Instance.DisplayCell.Height.Value = OldValue.Height;
        }
        /// <summary>
        /// Reads the cell's current bounds into a DRect and stores it as the new value, so a later
        /// redo reapplies the element's present geometry.
        /// </summary>
        public override void Update()
        {
            var rect = new DRect(Instance.DisplayCell.Left.Value, Instance.DisplayCell.Top.Value, Instance.DisplayCell.Width.Value, Instance.DisplayCell.Height.Value);
            UpdateNewValue(rect);
        }
    }



    /// <summary>
    /// Undo and redo set CustomizedName directly to the old or new string.
    /// </summary>
    public class AtomRenameAction : ValueChangeUndoRedoAction<IAtom, string>
    {
        public AtomRenameAction(IAtom instance, string oldValue, string newValue) : base("Atom Rename", instance, oldValue, newValue)
        {
        }
        protected override void OnExecuteRedoCore()
        {
            Instance.CustomizedName = NewValue;
        }

        protected override void OnExecuteUndoCore()
        {
            Instance.CustomizedName = OldValue;
        }
    }


    /// <summary>
    /// Restricts the single-item base action to diagram design items and forwards all arguments
    /// unchanged.
    /// </summary>
    public class DiagramDesignItemAddRemoveAction<T> : ItemUndoRedoAction<T> where T : IDiagramDesignItem
    {
        public DiagramDesignItemAddRemoveAction(string name, T instance, System.Action<T> undoAction, System.Action<T> redoAction) : base(name, instance, undoAction, redoAction)
        {
        }
    }

    /// <summary>
    /// The collection counterpart: forwards the items and the per-item callbacks to
    /// ItemsCollectionUndoRedoAction.
    /// </summary>
    public class DiagramDesignItemsAddRemoveAction<T> : ItemsCollectionUndoRedoAction<T> where T : IDiagramDesignItem
    {
        public DiagramDesignItemsAddRemoveAction(string name, IEnumerable<T> items, System.Action<T> undoAction, System.Action<T> redoAction) : base(name, items, undoAction, redoAction)
        {
        }
    }
}
