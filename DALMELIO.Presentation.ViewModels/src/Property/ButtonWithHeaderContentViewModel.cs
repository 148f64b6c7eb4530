/*
 * Header model that pairs a command with a nested header control shown as its content.
 * HeaderCommandViewModel stores the description and command; the optional content is set through
 * the Content property, so it raises a notification and ignores an unchanged reference.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class ButtonWithHeaderContentViewModel : HeaderCommandViewModel
    {
        public HeaderControlViewModel Content
        {
            get => _content;
            set
            {
                if (value != _content)
                {
                    _content = value;
                    RaisePropertyChanged(nameof(Content));
                }
            }
        }
        private HeaderControlViewModel? _content;

        public ButtonWithHeaderContentViewModel(string description, CommandBase command) : base(description, command) { }

        public ButtonWithHeaderContentViewModel(string description, CommandBase command, HeaderControlViewModel content)
            : base(description, command)
        {
            Content = content;
        }
    }
}
