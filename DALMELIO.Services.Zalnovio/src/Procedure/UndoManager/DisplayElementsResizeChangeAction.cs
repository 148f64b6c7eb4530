/*
 * Records an undoable resize of a group of display elements by keeping one per-element resize
 * action for each element, keyed by the element. The constructor snapshots each element's left,
 * top, width and height as both the old and the new rectangle. Update then has each per-element
 * action refresh itself, and undo or redo replay every per-element action.
 */
using DALMELIO.Core.DataTypes;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure.UndoManager
{
    public class DisplayElementsResizeChangeAction : ItemsCollectionUndoRedoAction<IDisplayElement>
    {
        private readonly Dictionary<IDisplayElement, DisplayElementResizeAction> _elements;

        public DisplayElementsResizeChangeAction(IEnumerable<IDisplayElement> items)
            : this("DisplayElementResize", items)
        { }

        public DisplayElementsResizeChangeAction(string name, IEnumerable<IDisplayElement> items)
            : base(name, items)
        {
            _elements = new Dictionary<IDisplayElement, DisplayElementResizeAction>();

            Init(items);
        }

        private void Init(IEnumerable<IDisplayElement> items)
        {
            foreach (var element in items)
            {
                var originalDRect = new DRect(element.DisplayCell.Left.Value, element.DisplayCell.Top.Value,
                    element.DisplayCell.Width.Value, element.DisplayCell.Height.Value);
                var action = new DisplayElementResizeAction(element, originalDRect, originalDRect);
                // A repeated element overwrites its earlier entry, so it ends up with one action.
                _elements[element] = action;
            }
        }

        public override void Update()
        {
            foreach (var element in Items)
            {
                // Unlike the position action, no new rectangle is read here; refreshing is left to
                // the per-element action's own Update.
                if (_elements.TryGetValue(element, out var action))
                {
                    action.Update();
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
