using System;

namespace DALMELIO.Core.CustomEventArgs
{
    /// <summary>
    /// A value changed from OldValue to NewValue.
    /// </summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }

    /// <summary>
    /// A value of Source changed from OldValue to NewValue.
    /// </summary>
    public class ExtendedValueChangedEventArgs<T> : ValueChangedEventArgs<T>
    {
        public ExtendedValueChangedEventArgs(object source, T oldValue, T newValue)
            : base(oldValue, newValue)
        {
            Source = source;
        }

        public object Source { get; }
    }
}
