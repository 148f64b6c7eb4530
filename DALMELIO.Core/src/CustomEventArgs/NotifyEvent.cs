/*
 * Declares the handler signature for notifications that carry NotifyEventArgs<T>.
 */
namespace DALMELIO.Core.CustomEventArgs
{
    public delegate void NotifyEventHandler<T>(object sender, NotifyEventArgs<T> e);
}
