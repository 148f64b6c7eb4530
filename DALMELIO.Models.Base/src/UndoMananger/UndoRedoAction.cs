/*
 * Undo/redo entry made of two parameterless delegates, both checked at construction, with the base
 * class deciding when each may run.
 */
using System;

namespace DALMELIO.Models.Base.UndoMananger
{
    public class UndoRedoAction : UndoRedoActionBase
    {
        private readonly Action _undoAction;
        private readonly Action _redoAction;

        public UndoRedoAction(string name, Action undoAction, Action redoAction): base(name)
        {
            _undoAction = undoAction ?? throw new ArgumentNullException(nameof(undoAction));
            _redoAction = redoAction ?? throw new ArgumentNullException(nameof(redoAction));
        }

        protected override void OnExecuteRedoCore()
        {
            _redoAction();
        }

        protected override void OnExecuteUndoCore()
        {
            _undoAction();
        }
    }
}
