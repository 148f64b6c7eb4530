/*
 * A named, untyped value that raises ValueChanged only when an assignment differs from the current
 * value by object.Equals. The generic subclass seeds the value with default(T) and exposes it
 * typed through an explicit interface property that casts the stored object.
 */
using System;

namespace DALMELIO.Models.Base
{
    public class PropertyData : IPropertyData
    {
        public event EventHandler ValueChanged;

        public PropertyData()
        {

        }

        public PropertyData(string propertyName)
        {
            PropertyName = propertyName;
        }

        private object _value;
        public object Value
        {
            get { return _value; }
            set
            {
                if (!object.Equals(_value, value))
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        public string PropertyName { get; set; }

        protected virtual void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class PropertyData<T> : PropertyData, IPropertyData<T>
    {
        public PropertyData()
        {
            // For a value type T such as int, the boxed 0 differs from the initial null, so the
            // value is stored and OnValueChanged runs during construction. For a reference type T
            // nothing changes.
            Value = default(T);
        }
        public PropertyData(string propertyName) : base(propertyName)
        {
            Value = default(T);
        }

        /// <summary>
        /// The getter casts the stored object, so a value of another type assigned through the
        /// untyped Value throws InvalidCastException when read here.
        /// </summary>
        T IPropertyData<T>.Value { get => (T)Value; set => Value = value; }
    }
}
