/*
 * Chooses a creator by the input value itself. RegisterCreator stores one delegate per key in a
 * concurrent dictionary, and Create looks up t by equality and invokes the delegate. Unregistered
 * values give default(TV).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.Models.Base
{
    public class ValueFactoryBase<T, TV> : FactoryBase<T, TV>, IValueFactory<T, TV>
    {
        public ValueFactoryBase()
        {
            _creators = new ConcurrentDictionary<T, Func<T, TV>>();
        }

        public override TV Create(T t)
        {
            // A null t makes the dictionary lookup throw ArgumentNullException.
            if (_creators.TryGetValue(t, out var creator))
            {
                return creator(t);
            }

            return default;
        }

        public virtual IList<T> GetAllRegisteredItems()
        {
            return _creators.Keys.ToList();
        }

        public virtual bool IsRegistered(T t)
        {
            return _creators.ContainsKey(t);
        }

        public virtual void RegisterCreator(T t, Func<T, TV> creator)
        {
            // The first registration for a key wins. Later registrations are logged and dropped.
            if (!_creators.TryAdd(t, creator))
            {
                Logger.ForceWriteLine($"{GetType().FullName}--{t} already registed");
            }
        }

        private readonly ConcurrentDictionary<T, Func<T, TV>> _creators;
    }
}
