/*
 * Moves display elements by offsets or aligns them to a shared edge, recording each change with
 * the undo/redo manager. A drag is a series of Move calls: the first one builds a position-change
 * action from the elements and records it, later calls reuse that action and refresh it after
 * shifting positions, and EndMove clears it so the next Move starts a new undo step. The alignment
 * methods record their own action on each call and do not touch the drag state.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    class DisplayElementMoveController : IDisplayElementPositionController
    {
        private readonly IUndoRedoManager _undoRedoManager;
        /// <summary>
        /// Non-null while a drag is in progress; set by Move, cleared by EndMove and read by
        /// IsMoving.
        /// </summary>
        private UndoManager.DisplayElementsPositionChangeAction _currentMoveAction;
        public bool IsMoving => _currentMoveAction != null;

        public DisplayElementMoveController(IUndoRedoManager undoRedoManager)
        {
            _undoRedoManager = undoRedoManager;
        }
        public void EndMove()
        {
            _currentMoveAction = null;
        }
        public void Move(IDisplayElement displayElement, double detaX, double detaY)
        {
            // Wraps the single element in a list and passes an empty range, which the base
            // OnMoving ignores.
            Move(new List<IDisplayElement>() { displayElement }, detaX, detaY, default(DSize));
        }
        public void Move(IEnumerable<IDisplayElement> displayElements, double detaX, double detaY, DSize range = default)
        {
            if (displayElements == null || !displayElements.Any())
            {
                return;
            }

            if (_currentMoveAction == null) //只有在刚开始触发的时候才会记录
            {
                // Created and recorded before OnMoving runs, so each later OnMoved refreshes this
                // same recorded action.
                _currentMoveAction = GenerateMoveAction(displayElements);
                _undoRedoManager.Record(_currentMoveAction);
            }
            OnMoving(displayElements, detaX, detaY, range);
            OnMoved();
        }

        protected virtual UndoManager.DisplayElementsPositionChangeAction GenerateMoveAction(IEnumerable<IDisplayElement> displayElements)
        {
            return new UndoManager.DisplayElementsPositionChangeAction(displayElements);
        }
        protected virtual void OnMoving(IEnumerable<IDisplayElement> displayElements, double detaX, double detaY, DSize range)
        {
            foreach (var displayElement in displayElements)
            {
                // Offsets are added, so they are per-call increments: two calls with detaX 5 move
                // an element 10 to the right.
                displayElement.DisplayCell.Left.Value += detaX;
                displayElement.DisplayCell.Top.Value += detaY;
            }           
        }

        protected virtual void OnMoved()
        {
            _currentMoveAction?.Update();
        }

        public void SetHorizontalAlignment(IEnumerable<IDisplayElement> displayElements, double left)
        {
            // Each alignment call is a standalone undo step, independent of any drag in progress.
            var action = new UndoManager.DisplayElementsPositionChangeAction(displayElements);
            _undoRedoManager.Record(action);
            foreach (var displayElement in displayElements)
            {
                displayElement.DisplayCell.Left.Value = left;
            }
            action.Update();
        }
        public void SetVerticalAlignment(IEnumerable<IDisplayElement> displayElements, double top)
        {
            var action = new UndoManager.DisplayElementsPositionChangeAction(displayElements);
            _undoRedoManager.Record(action);
            foreach (var displayElement in displayElements)
            {
                displayElement.DisplayCell.Top.Value = top;
            }
            action.Update();
        }
    }
}
