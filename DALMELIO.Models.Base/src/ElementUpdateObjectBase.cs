/*
 * Named value holders that raise an update through UpdateObjectBase only when their stored value
 * really changes. GetValue and SetValue let callers work with any ElementUpdateObject<T> without
 * knowing T. The typed Value property does the equality check and calls TryUpdate, which defers
 * the notification while the object is locked.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base
{
    public abstract class ElementUpdateObjectBase : UpdateObjectBase, INamedObject<string>
    {
        public abstract object GetValue();
        public abstract void SetValue(object value);

        public string Name { get; protected set; }

        public ElementUpdateObjectBase()
        {

        }
        public ElementUpdateObjectBase(string name)
        {
            Name = name;
        }
    }

    public class ElementUpdateObject<T> : ElementUpdateObjectBase
    {
        private T _value = default(T);

        public ElementUpdateObject()
        {

        }

        public ElementUpdateObject(string name) : base(name)
        {

        }

        #region 
        public T Value
        {
            get => _value;
            set
            {
                // Equal values are ignored, so assigning the same value twice raises only one
                // update.
                if (!EqualityComparer<T>.Default.Equals(value, _value))
                {
                    _value = value;
                    this.TryUpdate();
                }
            }
        }

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object value)
        {
            // A value that is not a T throws InvalidCastException. Null becomes null for reference
            // or nullable T, but throws NullReferenceException when T is a non-nullable value
            // type.
            Value = (T)value;
        }
        #endregion
    }
}
