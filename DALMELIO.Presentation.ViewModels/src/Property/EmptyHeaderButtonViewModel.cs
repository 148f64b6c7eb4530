/*
 * Header button model that holds only a text content and a command; no description is set. The
 * constructor assigns through the properties, so each raises a change notification, and later
 * assignments notify only when the value differs.
 */
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Property;
public class EmptyHeaderButtonViewModel : HeaderControlViewModel
{
    public EmptyHeaderButtonViewModel(string content, CommandBase command)
    {
        Command = command;
        Content = content;
    }

    public string Content
    {
        get => _content;
        set
        {
            if (_content != value)
            {
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }
    }
    private string _content;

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
}
