/*
 * Undo/redo entry for one object that keeps the instance and passes it to the undo or redo
 * delegate, while the base class decides when each may run.
 */
using System;

namespace DALMELIO.Models.Base.UndoMananger
{
    public class ItemUndoRedoAction<T> : UndoRedoActionBase
    {
        private readonly Action<T> _undoAction;
        private readonly Action<T> _redoAction;

        public T Instance { get; }

        public ItemUndoRedoAction(string name, T instance, Action<T> undoAction, Action<T> redoAction): base(name)
        {
            Instance = instance;
            // Both delegates are checked at construction, so executing never calls a null
            // delegate.
            _undoAction = undoAction ?? throw new ArgumentNullException(nameof(undoAction));
            _redoAction = redoAction ?? throw new ArgumentNullException(nameof(redoAction));
        }

        protected override void OnExecuteRedoCore()
        {
            _redoAction(Instance);
        }

        protected override void OnExecuteUndoCore()
        {
            _undoAction(Instance);
        }
    }
}
