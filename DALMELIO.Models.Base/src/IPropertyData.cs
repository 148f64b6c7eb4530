/*
 * A named value with a change event; the generic form hides Value with a typed T.
 */
using System;


namespace DALMELIO.Models.Base
{
    public interface IPropertyData
    {
        string PropertyName { get; }
        event EventHandler ValueChanged;
        object Value { set; get; }
    }
    public interface IPropertyData<T> : IPropertyData
    {
        new T Value { set; get; }
    }
}
