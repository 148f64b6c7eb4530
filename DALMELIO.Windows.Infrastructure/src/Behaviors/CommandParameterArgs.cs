/*
 * Bundles the object that raised an event, the event's arguments and an extra parameter into one
 * read-only value that a command receives through ICommandParameterArgs.
 */
using System;
using System.Windows;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Windows.Infrastructure.Behaviors
{
    public class CommandParameterArgs : ICommandParameterArgs
    {
        /// <summary>
        /// Exposed as object, although the constructor only accepts a DependencyObject.
        /// </summary>
        public object DependencyObject { get; }
        public EventArgs EventArgs { get; }
        public object Parameter { get; }

        public CommandParameterArgs(DependencyObject dependencyObject, EventArgs eventArgs, object parameter)
        {
            DependencyObject = dependencyObject;
            EventArgs = eventArgs;
            Parameter = parameter;
        }
    }
}
