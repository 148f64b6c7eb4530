/*
 * Declares the handler signature for value-change events that carry ValueChangedEventArgs<T>.
 */
namespace DALMELIO.Core.CustomEventArgs
{
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
}
