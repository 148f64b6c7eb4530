/*
 * Declares a wizard's page count, its settable current index, and its previous and next button
 * commands.
 */
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IWizardViewModel
    {
        int Count { get; }
        int CurrentIndex { get; set; }
        ButtonCommand PreviousCommand { get; }
        ButtonCommand NextCommand { get; }
    }
}
