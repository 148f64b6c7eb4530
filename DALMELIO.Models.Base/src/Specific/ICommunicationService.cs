using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Returns the handle of the operator main window, or IntPtr.Zero when there is none.
    /// </summary>
    public delegate IntPtr HMIMainWindowEventHandler();

    /// <summary>
    /// Returns the handle of the operator window with that title, or IntPtr.Zero.
    /// </summary>
    public delegate IntPtr HMIWindowEventHandler(string windowTitle);

    /// <summary>
    /// Returns the handle of the designer window, or IntPtr.Zero.
    /// </summary>
    public delegate IntPtr DesignerWindowEventHandler();

    /// <summary>
    /// Serves commands from another process: start and stop, variables, login, and the handles of
    /// the windows that process embeds, which it gets through these events.
    /// </summary>
    public interface ICommunicationService
    {
        event HMIMainWindowEventHandler GetHMIMainWindowEvent;

        event HMIWindowEventHandler GetHMIWindowEvent;

        event DesignerWindowEventHandler GetDesignerWindowEvent;
    }
}
