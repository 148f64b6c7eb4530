/*
 * Undo/redo entries that set an IPropertyData's Value back to the old value on undo and forward to
 * the new value on redo. One form takes any T constrained to IPropertyData, and the other is fixed
 * to IPropertyData<TP>.
 */
namespace DALMELIO.Models.Base.UndoMananger
{
    public class PropertyDataUndoRedoAction<T, TP> : ValueChangeUndoRedoAction<T, TP> where T: IPropertyData
    {
        public PropertyDataUndoRedoAction(string name, T instance, TP oldValue, TP newValue):base(name, instance, oldValue, newValue)
        {
        }

        protected override void OnExecuteRedoCore()
        {
            var instance = Instance;
            instance.Value = NewValue;
        }

        protected override void OnExecuteUndoCore()
        {
            var instance = Instance;
            instance.Value = OldValue;
        }
    }

    public class PropertyDataUndoRedoAction<TP> : PropertyDataUndoRedoAction<IPropertyData<TP>, TP>
    {
        public PropertyDataUndoRedoAction(string name, IPropertyData<TP> instance, TP oldValue, TP newValue) : base(name, instance, oldValue, newValue)
        {
        }

        /// <summary>
        /// Instance has the interface type here, so Value is set on it directly.
        /// </summary>
        protected override void OnExecuteRedoCore()
        {
            Instance.Value = NewValue;
        }

        protected override void OnExecuteUndoCore()
        {
            Instance.Value = OldValue;
        }
    }
}
