using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.UndoMananger
{
    /// <summary>
    /// Keeps the undo and redo history. Records made while a transaction is open are dropped.
    /// </summary>
    public interface IUndoRedoManager
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        int MaxNumOfRecords { get; }

        bool IsInTransation { get; }

        IReadOnlyCollection<IUndoRedoAction> UndoActions { get; }

        IReadOnlyCollection<IUndoRedoAction> RedoActions { get; }

        event EventHandler StateChanged;

        void Record(IUndoRedoAction action);

        void Record(IPropertyData propertyData, object newValue);

        void Record<T>(IPropertyData<T> propertyData, T newValue);

        void Record(IPropertyData propertyData, object oldValue, object newValue);

        void Record<T>(IPropertyData<T> propertyData, T oldValue, T newValue);

        void Undo();

        void Redo();

        void Clear();

        IDisposable CreateTransation();
    }
}
