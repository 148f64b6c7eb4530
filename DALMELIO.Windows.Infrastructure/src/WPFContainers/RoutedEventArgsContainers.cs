using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Windows.Infrastructure.WPFContainers
{
    /// <summary>
    /// Wraps a WPF routed event's arguments for view models, which don't reference WPF's input
    /// types.
    /// </summary>
    public class RoutedEventArgsContainer : IRoutedEventArgs
    {
        public RoutedEventArgsContainer(RoutedEventArgs eventArgs)
        {
            EventArgs = eventArgs;
        }

        protected RoutedEventArgs EventArgs { get; }

        public object Source => EventArgs.Source;

        public object OriginalSource => EventArgs.OriginalSource;

        public object GetSourceDataContext()
        {
            return (Source as FrameworkElement)?.DataContext;
        }

        public object GetOriginalSourceDataContext()
        {
            return (OriginalSource as FrameworkElement)?.DataContext;
        }
    }

    /// <summary>
    /// A mouse, wheel or touch event: the wheel's delta (0 for other events) and the position
    /// relative to an element.
    /// </summary>
    public class InputEventArgsContainer : RoutedEventArgsContainer, IInputEventArgsContainer
    {
        public InputEventArgsContainer(RoutedEventArgs eventArgs) : base(eventArgs)
        {
        }

        public object Control => EventArgs;

        public double Delta => (EventArgs as MouseWheelEventArgs)?.Delta ?? 0;

        public DPoint GetPosition(object relativeTo)
        {
            switch (EventArgs)
            {
                case MouseEventArgs mouse:
                    return mouse.GetPosition(relativeTo as IInputElement).ToDPoint();
                case TouchEventArgs touch:
                    return touch.GetTouchPoint(relativeTo as IInputElement).Position.ToDPoint();
                default:
                    return DPoint.Zero;
            }
        }
    }

    public class DragStartedEventArgsContainer : RoutedEventArgsContainer, IDragStartedEventArgs
    {
        private readonly DragStartedEventArgs _eventArgs;

        public DragStartedEventArgsContainer(DragStartedEventArgs eventArgs) : base(eventArgs)
        {
            _eventArgs = eventArgs;
        }

        public double HorizontalOffset => _eventArgs.HorizontalOffset;

        public double VerticalOffset => _eventArgs.VerticalOffset;
    }

    public class DragDeltaEventArgsContainer : RoutedEventArgsContainer, IDragDeltaEventArgs
    {
        private readonly DragDeltaEventArgs _eventArgs;

        public DragDeltaEventArgsContainer(DragDeltaEventArgs eventArgs) : base(eventArgs)
        {
            _eventArgs = eventArgs;
        }

        public double HorizontalChange => _eventArgs.HorizontalChange;

        public double VerticalChange => _eventArgs.VerticalChange;

        public void SetHandle(bool value)
        {
            _eventArgs.Handled = value;
        }
    }

    public class DragCompletedEventArgsContainer : RoutedEventArgsContainer, IDragCompletedEventArgs
    {
        private readonly DragCompletedEventArgs _eventArgs;

        public DragCompletedEventArgsContainer(DragCompletedEventArgs eventArgs) : base(eventArgs)
        {
            _eventArgs = eventArgs;
        }

        public double HorizontalChange => _eventArgs.HorizontalChange;

        public double VerticalChange => _eventArgs.VerticalChange;

        public bool Canceled => _eventArgs.Canceled;
    }
}
