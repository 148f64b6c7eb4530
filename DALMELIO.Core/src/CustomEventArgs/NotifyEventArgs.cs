using System;

namespace DALMELIO.Core.CustomEventArgs
{
    /// <summary>
    /// Carries the object a notification is about.
    /// </summary>
    public class NotifyEventArgs<T> : EventArgs
    {
        public NotifyEventArgs(T instance)
        {
            Instance = instance;
        }

        public T Instance { get; }
    }
}
