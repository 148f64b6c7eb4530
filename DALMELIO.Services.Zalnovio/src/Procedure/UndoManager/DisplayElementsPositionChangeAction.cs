/*
 * Records an undoable move of a group of display elements by keeping one per-element position
 * action for each element, keyed by the element. The constructor captures each element's current
 * left and top as both the old and the new point. After the elements have moved, Update copies
 * their current positions in as the new points, and undo or redo then replay every per-element
 * action.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using System.Collections.Generic;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    public class DisplayElementsPositionChangeAction : ItemsCollectionUndoRedoAction<IDisplayElement>
    {
        private readonly Dictionary<IDisplayElement, DisplayElementPositionChangeAction> _elements;

        public DisplayElementsPositionChangeAction(IEnumerable<IDisplayElement> items)
            : this("DisplayElementMove", items)
        { }

        public DisplayElementsPositionChangeAction(string name, IEnumerable<IDisplayElement> items)
            : base(name, items)
        {
            _elements = new Dictionary<IDisplayElement, DisplayElementPositionChangeAction>();

            Init(items);
        }

        private void Init(IEnumerable<IDisplayElement> items)
        {
            foreach (var element in items)
            {
                var originalPoint = new DPoint(element.DisplayCell.Left.Value, element.DisplayCell.Top.Value);
                var action = new DisplayElementPositionChangeAction(element, originalPoint, originalPoint);
                // The indexer overwrites an earlier entry, so an element repeated in items ends up
                // with a single action.
                _elements[element] = action;
            }
        }

        public override void Update()
        {
            foreach (var element in Items)
            {
                // Elements in Items with no recorded action are skipped. For example, an element
                // captured at (10, 20) and since moved to (40, 20) gets (40, 20) as its new point
                // here, while its old point stays (10, 20).
                if (_elements.TryGetValue(element, out var action))
                {
                    var newPoint = new DPoint(element.DisplayCell.Left.Value, element.DisplayCell.Top.Value);
                    action.UpdateNewValue(newPoint);
                }
            }
        }

        protected override void OnExecuteRedoCore()
        {
            foreach (var action in _elements)
            {
                action.Value.ExecuteRedo();
            }
        }

        protected override void OnExecuteUndoCore()
        {
            foreach (var action in _elements)
            {
                action.Value.ExecuteUndo();
            }
        }
    }
}
