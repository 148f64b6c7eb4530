/*
 * Declares the previous and next step calls that a wizard item answers.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IWizardItemViewModel
    {
        void OnPrevious();
        void OnNext();
    }
}
