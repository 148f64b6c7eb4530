/*
 * Declares the window abstraction that callers use to read its size, visibility, activity and
 * mouse state, reach its dispatcher, set an owner window, and close it or follow its load and
 * close events.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IRootWindow
    {
        string UniqueName { get; }
        bool IsVisible { get; }
        object DataContext { get; }
        string Title { get; }
        IDispatcher Dispatcher { get; }
        IRootWindow Owner { get; set; }

        double ActualWidth { get; }
        double ActualHeight { get; }
        bool IsMouseOver { get; }

        void Close();
        event EventHandler Closed;
        event EventHandler WindowLoaded;
        /// <summary>
        /// A CancelEventHandler subscriber can set Cancel on its CancelEventArgs to ask that the
        /// close be stopped.
        /// </summary>
        event CancelEventHandler Closing;

        bool IsActive { get; }
    }
}
