/*
 * Reports whether updates are locked and raises LockedOnUpdating with a list of IDisposable items.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Models.Base
{
    public interface IUpdateTransaction
    {
        bool UpdateLocked { get; }
        event EventHandler<NotifyEventArgs<List<IDisposable>>> LockedOnUpdating;
    }
}
