/*
 * Declares read-only access to a wizard's title, message, buttons, progress value and progress
 * style.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Infrastructure.Services
{
    public interface IWizardState
    {
        string Title { get; }
        string Message { get; }

        WizardButton[] WizardButtons { get; }

        double ProgressValue { get; }
        bool IsRingProgress { get; }
    }
}
