/*
 * Keeps undo and redo stacks of actions under one lock. Recording pushes onto the undo stack,
 * clears the redo stack and drops the oldest entries beyond MaxNumOfRecords. Undo and Redo move
 * the newest action between the stacks inside a ProcessingBreaker transaction, so changes the
 * action causes that reach Record are ignored rather than recorded again. Each change then raises
 * StateChanged on the main dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Utilities;

namespace DALMELIO.Models.Base.UndoMananger
{
    public class UndoRedoManager : IUndoRedoManager
    {
        /// <summary>
        /// Defaults to int.MaxValue, so the history is unbounded unless the capacity constructor is
        /// used.
        /// </summary>
        private int _maxNumOfActions = int.MaxValue;
        private readonly object _lock = new object();
        private readonly IList<IUndoRedoAction> _undoActions;
        private readonly IList<IUndoRedoAction> _redoActions;
        private readonly ProcessingBreaker _suspendBreaker;

        public bool CanRedo
        {
            get
            {
                lock (_lock)
                {
                    return _redoActions.Count > 0;
                }
            }
        }

        public bool CanUndo
        {
            get
            {
                lock (_lock)
                {
                    return _undoActions.Count > 0;
                }
            }
        }

        public int MaxNumOfRecords
        {
            get => _maxNumOfActions;
            // Private: the limit is fixed at construction and must be positive.
            private set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(nameof(value), value.ToString());

                _maxNumOfActions = value;
            }
        }

        /// <summary>
        /// True while any transaction from CreateTransation is undisposed; transactions nest by
        /// count.
        /// </summary>
        public bool IsInTransation => _suspendBreaker.Paused;

        /// <summary>
        /// Returns a copy made under the lock, so callers can enumerate it without holding the
        /// lock.
        /// </summary>
        public IReadOnlyCollection<IUndoRedoAction> UndoActions
        {
            get
            {
                lock (_lock)
                    return _undoActions.ToList();
            }
        }

        public IReadOnlyCollection<IUndoRedoAction> RedoActions
        {
            get
            {
                lock (_lock)
                    return _redoActions.ToList();
            }
        }

        public event EventHandler StateChanged;

        public UndoRedoManager()
        {
            _undoActions = new List<IUndoRedoAction>();
            _redoActions = new List<IUndoRedoAction>();
            _suspendBreaker = new ProcessingBreaker();
        }

        public UndoRedoManager(int maxNumOfRecords):this()
        {
            MaxNumOfRecords = maxNumOfRecords;
        }

        public void Record(IUndoRedoAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            if (IsInTransation)
                return;

            InnerRecordImpl(action);
        }

        public void Clear()
        {
            lock (_lock)
            {
                _redoActions.Clear();
                _undoActions.Clear();
            }

            OnStateChanged();
        }

        public void Redo()
        {
            lock (_lock)
            {
                // CanRedo takes _lock again; C# locks are reentrant on the same thread, so this
                // does not block.
                if (CanRedo)
                {
                    using (CreateTransation())
                    {
                        // The action moves to the undo stack even if it refuses to run.
                        var action = _redoActions.Last();
                        if (action.CanExecuteRedo())
                            action.ExecuteRedo();

                        _redoActions.Remove(action);
                        _undoActions.Add(action);
                    }
                }
            }

            OnStateChanged();
        }

        public void Undo()
        {
            lock (_lock)
            {
                // Reentrant lock as in Redo; the action moves to the redo stack even if its undo
                // refuses to run.
                if (CanUndo)
                {
                    using (CreateTransation())
                    {
                        var action = _undoActions.Last();
                        if (action.CanExecuteUndo())
                            action.ExecuteUndo();

                        _undoActions.Remove(action);
                        _redoActions.Add(action);
                    }
                }
            }

            OnStateChanged();
        }

        /// <summary>
        /// Called only after _lock is released, so a handler on the main thread that reads CanUndo
        /// or UndoActions is not left waiting on a lock held by the thread blocked in Invoke.
        /// </summary>
        protected virtual void OnStateChanged()
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                StateChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Dispose the result to end the transaction; until then every Record overload returns
        /// without recording.
        /// </summary>
        public IDisposable CreateTransation()
        {
            return _suspendBreaker.PauseProcessing();
        }

        public void Record(IPropertyData propertyData, object newValue)
        {
            Record(propertyData, propertyData.Value, newValue);
        }

        public void Record<T>(IPropertyData<T> propertyData, T newValue)
        {
            Record(propertyData, propertyData.Value, newValue);
        }

        public void Record(IPropertyData propertyData, object oldValue, object newValue)
        {
            // Checked before building the action, so changes made during a transaction, such as
            // those Undo and Redo cause, create nothing.
            if (IsInTransation)
                return ;

            var action = new PropertyDataUndoRedoAction<IPropertyData, object>(propertyData.PropertyName + " Change",
                propertyData, oldValue, newValue);

            InnerRecordImpl(action);
        }

        public void Record<T>(IPropertyData<T> propertyData, T oldValue, T newValue)
        {
            if (IsInTransation)
                return;

            var action = new PropertyDataUndoRedoAction<T>(propertyData.PropertyName + " Change",
                propertyData, oldValue, newValue);

            InnerRecordImpl(action);
        }

        private void InnerRecordImpl(IUndoRedoAction action)
        {
            lock (_lock)
            {
                // Checked again inside the lock, because the caller's test ran outside it.
                if (IsInTransation)
                    return;

                _undoActions.Add(action);
                // A new action invalidates the redo history.
                _redoActions.Clear();

                // With a limit of 3, recording a fourth action removes the oldest at index 0.
                while (_undoActions.Count > _maxNumOfActions)
                    _undoActions.RemoveAt(0);
            }

            OnStateChanged();
        }
    }
}
