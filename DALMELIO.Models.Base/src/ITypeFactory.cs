/*
 * A factory whose creators are registered per Type, with queries for which types are registered.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base
{
    public interface ITypeFactory<T, TV> : IFactory<T, TV>
    {
        void RegisterCreator(Type typeOfT, Func<T, TV> creator);
        bool IsRegistered(Type typeOfT);
        IList<Type> GetAllRegisteredTypes();
    }
}
