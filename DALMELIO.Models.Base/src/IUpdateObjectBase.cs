/*
 * Adds an Updated event, TryUpdate and an IDisposable lock to the update transaction.
 */
using System;

namespace DALMELIO.Models.Base
{
    public interface IUpdateObjectBase : IUpdateTransaction
    {
        event EventHandler Updated;
        void TryUpdate();
        IDisposable LockOnUpdating();
    }
}
