/*
 * Undo/redo entry for a group of items that applies the undo or redo delegate to each item in list
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.UndoMananger
{
    public class ItemsCollectionUndoRedoAction<T> : UndoRedoActionBase
    {
        private readonly Action<T> _undoAction;
        private readonly Action<T> _redoAction;

        public ItemsCollectionUndoRedoAction(string name, IEnumerable<T> items, Action<T> undoAction, Action<T> redoAction):base(name)
        {
            // Items are copied into a new list, so later changes to the source sequence do not
            // alter what gets undone; a null sequence throws ArgumentNullException.
            Items = items?.ToList() ?? throw new ArgumentNullException(nameof(items));
            _undoAction = undoAction ?? throw new ArgumentNullException(nameof(undoAction));
            _redoAction = redoAction ?? throw new ArgumentNullException(nameof(redoAction));
        }

        public ItemsCollectionUndoRedoAction(string name, IEnumerable<T> items):base(name)
        {
            Items = items?.ToList() ?? throw new ArgumentNullException(nameof(items));

            // This constructor uses empty delegates, so undo and redo do nothing unless a subclass
            // overrides the core methods.
            _undoAction = c => {};
            _redoAction = c => { };
        }

        public IList<T> Items { get; protected set; }

        protected override void OnExecuteRedoCore()
        {
            Items.Foreach(_redoAction);
        }

        protected override void OnExecuteUndoCore()
        {
            Items.Foreach(_undoAction);
        }

        /// <summary>
        /// Empty by default, so a subclass may override it.
        /// </summary>
        public virtual void Update()
        { }
    }
}
