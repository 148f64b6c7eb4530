/*
 * Routed event arguments that carry one extra object, Parameter, alongside the event and source.
 * Parameter is set in the constructor and can be replaced later.
 */
using System.Windows;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// A routed event args with parameter.
    /// </summary>
    public class ParameterRoutedEventArgs : RoutedEventArgs
    {
        public ParameterRoutedEventArgs(RoutedEvent routedEvent,
            object source,
            object parameter)
            : base(routedEvent, source)
        {
            Parameter = parameter;
        }

        public object Parameter { get; set; }
    }
}
