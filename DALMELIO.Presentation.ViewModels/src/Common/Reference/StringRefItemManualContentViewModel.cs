/*
 * String variant of the manual-content view model, adding nothing to its base.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class StringRefItemManualContentViewModel : RefItemManualContentViewModelBase
    {

    }
}
