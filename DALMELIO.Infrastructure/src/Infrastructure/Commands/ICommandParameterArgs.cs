/*
 * Interface exposing an object, event arguments and a parameter as read-only properties.
 */
using System;

namespace DALMELIO.Infrastructure.Commands
{
    public interface ICommandParameterArgs
    {
        object DependencyObject { get; }

        EventArgs EventArgs { get; }

        object Parameter { get; }
    }
}
