/*
 * Undo/redo entry that sets a named property on an instance through reflection, writing OldValue
 * on undo and NewValue on redo.
 */
using System;
using System.Reflection;
using DALMELIO.Models.Base.Reflection;

namespace DALMELIO.Models.Base.UndoMananger
{
    public class SetPropertyReflectionAction<T, TP> : ValueChangeUndoRedoAction<T,TP>
    {
        private readonly PropertyInfo _propertyInfo;

        public SetPropertyReflectionAction(string name,  string propertyName, T instance, TP oldValue, TP newValue):base(
            name, instance, oldValue, newValue)
        {
            // The property is looked up and checked once at construction, so a missing, read-only
            // or write-only property fails here rather than at undo time.
            _propertyInfo = PropertyReflection.GetProperty(instance, propertyName);
            if (_propertyInfo == null)
                throw new ArgumentException("property " + propertyName + " not found");

            if (!_propertyInfo.CanWrite || !_propertyInfo.CanRead)
                throw new ArgumentException("property " + propertyName + " can not write and read");
        }

        public SetPropertyReflectionAction(string propertyName, T instance, TP oldValue, TP newValue): this("SetPropertyReflectionAction", 
            propertyName, instance, oldValue, newValue)
        { }

        protected override void OnExecuteRedoCore()
        {
            _propertyInfo.SetValue(Instance, NewValue);
        }

        protected override void OnExecuteUndoCore()
        {
            _propertyInfo.SetValue(Instance, OldValue);
        }

        /// <summary>
        /// Reads the property's current value as the redo target, for use after the change has been
        /// applied; the cast throws if the value is not a TP.
        /// </summary>
        public void UpdateNewValue()
        {
            var value = (TP)_propertyInfo.GetValue(Instance);
            UpdateNewValue(value);
        }
    }
}
