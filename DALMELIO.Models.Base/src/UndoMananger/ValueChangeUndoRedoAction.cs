/*
 * Base for undo/redo entries that change one value on an instance. It stores the instance, the old
 * value and a new value that UpdateNewValue can replace after construction.
 */
namespace DALMELIO.Models.Base.UndoMananger
{
    public abstract class ValueChangeUndoRedoAction<T, TP> : UndoRedoActionBase
    {
        public ValueChangeUndoRedoAction(string name, T instance, TP oldValue, TP newValue):base(name)
        {
            Instance = instance;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public ValueChangeUndoRedoAction(T instance, TP oldValue, TP newValue):this(
            "ValueChange", instance, oldValue, newValue)
        { }

        public T Instance { get; }
        public TP OldValue { get; }
        public TP NewValue { get; private set; }

        public void UpdateNewValue(TP newValue)
        {
            NewValue = newValue;
        }

        /// <summary>
        /// Empty by default, so a subclass may override it.
        /// </summary>
        public virtual void Update()
        { }
    }
}
