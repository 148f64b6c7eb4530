/*
 * Chooses a creator by the runtime type of the input. RegisterCreator stores one delegate per Type
 * in a concurrent dictionary, and Create looks up t.GetType() and invokes the matching delegate.
 * Unregistered types give default(TV).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.Models.Base
{
    public class TypeFactoryBase<T, TV> : FactoryBase<T, TV>, ITypeFactory<T, TV>
    {
        public TypeFactoryBase()
        {
            _creators = new ConcurrentDictionary<Type, Func<T, TV>>();
        }

        public override TV Create(T t)
        {
            // Matching is exact: a creator registered for a base type or an interface is not used
            // for a derived instance. A null t throws when GetType is called.
            if (_creators.TryGetValue(t.GetType(), out var creator))
            {
                return creator(t);
            }

            return default;
        }

        public virtual IList<Type> GetAllRegisteredTypes()
        {
            return _creators.Keys.ToList();
        }

        public virtual bool IsRegistered(Type typeOfT)
        {
            return _creators.ContainsKey(typeOfT);
        }

        public virtual void RegisterCreator(Type typeOfT, Func<T, TV> creator)
        {
            // The first registration for a type wins. A duplicate is only logged, and its creator
            // is discarded.
            if (!_creators.TryAdd(typeOfT, creator))
            {
                Logger.ForceWriteLine(GetType().FullName + "--" + typeOfT.FullName + " already registed");
            }
        }

        private readonly ConcurrentDictionary<Type, Func<T, TV>> _creators;
    }
}
