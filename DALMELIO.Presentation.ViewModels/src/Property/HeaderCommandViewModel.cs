/*
 * Header control that exposes a single command. The constructor writes the field directly, so no
 * notification is raised at construction; the setter notifies only when a different command is
 * assigned.
 */
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Property;

public class HeaderCommandViewModel:HeaderControlViewModel
{
    public CommandBase Command 
    {
        get => _command;
        set
        {
            if (value != _command)
            {
                _command = value;
                RaisePropertyChanged(nameof(Command));
            }
        }
    }
    private CommandBase _command;

    public HeaderCommandViewModel(string description, CommandBase command)
    {
        Description = description;
        _command = command;
    }
}
