/*
 * A factory whose creators are registered per input value rather than per type, with queries over
 * the registered values.
 */
using System;
using System.Collections.Generic;


namespace DALMELIO.Models.Base
{
    public interface IValueFactory<T, TV> : IFactory<T, TV>
    {
        void RegisterCreator(T t, Func<T, TV> creator);
        bool IsRegistered(T t);
        IList<T> GetAllRegisteredItems();
    }
}
