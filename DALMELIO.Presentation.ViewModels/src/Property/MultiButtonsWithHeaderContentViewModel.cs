/*
 * Header model with a list of commands and an optional nested header control as its content. The
 * commands are appended once in the constructor, and the collection itself cannot be replaced. The
 * three-argument constructor chains to the two-argument one, then assigns Content through the
 * property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class MultiButtonsWithHeaderContentViewModel : HeaderControlViewModel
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
        public ObservableCollection<CommandBase> Commands { get; } = new ObservableCollection<CommandBase>();
        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        private HeaderControlViewModel _content;

        public MultiButtonsWithHeaderContentViewModel(string description, IEnumerable<CommandBase> commands)
        {
            Description = description;
            Commands.AddRange(commands);
        }

        public MultiButtonsWithHeaderContentViewModel(string description, IEnumerable<CommandBase> commands, HeaderControlViewModel content)
            : this(description, commands)
        {
            Content = content;
        }
    }
}
