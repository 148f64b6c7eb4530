namespace DALMELIO.Models.Base.UndoMananger
{
    /// <summary>
    /// One step of the history that can be undone and then redone.
    /// </summary>
    public interface IUndoRedoAction
    {
        bool CanExecuteUndo();

        bool CanExecuteRedo();

        void ExecuteUndo();

        void ExecuteRedo();
    }
}
