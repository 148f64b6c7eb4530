/*
 * Declares the event-argument contracts for input handling, built on IRoutedEventArgs, which every
 * other interface here extends directly or through IInputEventArgs. The drag interfaces report
 * offsets and changes as doubles. IInputEventArgs adds a Delta and a position lookup, which the
 * mouse, touch and manipulation contracts inherit. Only members are declared, with no behaviour or
 * call order.
 */
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Infrastructure.Input
{
    public interface IDragCompletedEventArgs : IRoutedEventArgs
    {
        double HorizontalChange { get; }

        double VerticalChange { get; }

        bool Canceled { get; }
    }

    public interface IDragStartedEventArgs : IRoutedEventArgs
    {
        double HorizontalOffset { get; }

        double VerticalOffset { get; }
    }

    public interface IDragDeltaEventArgs : IRoutedEventArgs
    {
        double HorizontalChange { get; }

        double VerticalChange { get; }

        void SetHandle(bool value);
    }

    public interface IInputEventArgs : IRoutedEventArgs
    {
        double Delta { get; }

        /// <summary>
        /// The position is taken relative to an untyped object, so the caller's argument sets the
        /// coordinate frame of the returned DPoint.
        /// </summary>
        DPoint GetPosition(object relativeTo);
    }

    /// <summary>
    /// Adds an untyped Control reference to the usual input data.
    /// </summary>
    public interface IInputEventArgsContainer : IInputEventArgs, IRoutedEventArgs
    {
        object Control { get; }
    }

    public interface IItemDroppedEventArgs : IRoutedEventArgs
    {
        int PreviousIndex { get; }

        int CurrentIndex { get; }
    }

    public interface IManipulationDeltaEventArgs : IInputEventArgs, IRoutedEventArgs
    {
        DVector CumulativeManipulationScale { get; }

        bool IsInertial { get; }
    }

    public interface IManipulationStartingEventArgs : IInputEventArgs, IRoutedEventArgs
    {
        bool IsSingleTouchEnabled { get; set; }
    }

    /// <summary>
    /// IInputEventArgs and IRoutedEventArgs are listed again although IMouseEventArgs already
    /// brings them in; the repeated bases add no members.
    /// </summary>
    public interface IMouseButtonEventArgs : IMouseEventArgs, IInputEventArgs, IRoutedEventArgs
    {
        int ClickCount { get; }

        BDMouseButton ChangedButton { get; }
    }

    public interface IMouseEventArgs : IInputEventArgs, IRoutedEventArgs
    {
        bool RaisedByTouch { get; }
    }

    public interface IRoutedEventArgs
    {
        object Source { get; }

        object OriginalSource { get; }

        /// <summary>
        /// Both context getters return untyped objects, so callers must cast the results.
        /// </summary>
        object GetSourceDataContext();

        object GetOriginalSourceDataContext();
    }

    public interface ITouchEventArgs : IInputEventArgs, IRoutedEventArgs
    {
        int TouchDeviceId { get; }
    }
}
