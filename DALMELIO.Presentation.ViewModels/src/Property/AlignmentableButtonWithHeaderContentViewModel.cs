/*
 * Adds a horizontal alignment setting for the button, starting at Right. The setter raises a
 * change notification on every assignment, even when the new value equals the current one.
 */
using DALMELIO.Infrastructure.Commands;

using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.Property
{
    public class AlignmentableButtonWithHeaderContentViewModel : ButtonWithHeaderContentViewModel
    {
        public VPHorizontalAlignment ButtonHorizontalAlignment
        {
            get => buttonHorizontalAlignment;
            set
            {
                buttonHorizontalAlignment = value;
                RaisePropertyChanged(nameof(ButtonHorizontalAlignment));
            }
        }
        private VPHorizontalAlignment buttonHorizontalAlignment = VPHorizontalAlignment.Right;

        public AlignmentableButtonWithHeaderContentViewModel(string description, CommandBase command) : base(description, command) { }
    }
}
