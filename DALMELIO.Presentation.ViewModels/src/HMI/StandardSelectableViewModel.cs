using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// Declares no members of its own, so all its behavior comes from SelectableViewModel.
    /// </summary>
    public class StandardSelectableViewModel : SelectableViewModel
    {
    }
}
