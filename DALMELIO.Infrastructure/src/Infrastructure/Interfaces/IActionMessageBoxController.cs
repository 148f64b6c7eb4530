/*
 * Describes a message box controller that exposes info text, a title, optional editable input and
 * a list of button commands, with a change event for each. CommandsChanged carries
 * collection-change arguments for ButtonCommand items, and Closed is a separate event. Dispatcher
 * has a setter so callers can assign it.
 */
using System;
using System.Windows.Threading;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IActionMessageBoxController
    {
        event EventHandler InfoChanged;

        event EventHandler TitleChanged;

        event EventHandler InputChanged;

        event EventHandler ShowInputChanged;

        event EventHandler<CollectionChangedArgs<DALMELIO.Infrastructure.Commands.ButtonCommand>> CommandsChanged;

        event EventHandler Closed;

        string Info { get; }

        string Title { get; }

        string Input { get; set; }

        bool ShowInput { get; }

        IDispatcher Dispatcher { get; set; }

        Action Action { get; }

        IReadableList<DALMELIO.Infrastructure.Commands.ButtonCommand> Commands { get; }
    }
}
