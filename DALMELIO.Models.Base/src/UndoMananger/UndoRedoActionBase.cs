using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.UndoMananger
{
    public abstract class UndoRedoActionBase : IUndoRedoAction, INamedObject<string>, IDescription
    {
        private int _executeUndoCount;

        public string Name { get; protected set; }
        public string Description { get; set; }

        public UndoRedoActionBase()
        {
        }

        public UndoRedoActionBase(string name)
        {
            Name = name;
        }

        public bool CanExecuteRedo()
        {
            return OnCanExecuteRedo();
        }

        public bool CanExecuteUndo()
        {
            return OnCanExecuteUndo();
        }

        public virtual void ExecuteRedo()
        {
#if DEBUG
            if (!OnCanExecuteRedo())
                System.Diagnostics.Debugger.Break();
#endif
            if (!OnCanExecuteRedo())
                return;

            OnExecuteRedoCore();
            _executeUndoCount--;
        }

        public virtual void ExecuteUndo()
        {
#if DEBUG 
            if (!OnCanExecuteUndo())
                System.Diagnostics.Debugger.Break();
#endif
            if (!OnCanExecuteUndo())
                return;

            OnExecuteUndoCore();
            _executeUndoCount++;
        }

        protected abstract void OnExecuteRedoCore();

        protected abstract void OnExecuteUndoCore();

        protected virtual bool OnCanExecuteRedo()
        {
            return _executeUndoCount == 1;
        }

        protected virtual bool OnCanExecuteUndo()
        {
            return _executeUndoCount == 0;
        }
    }
}
