/*
 * Choice editor over ElementViewModelBase items that adds nothing to the base behaviour.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class ElementChoiceRefItemManualContentViewModel : ChoiceRefItemManualContentViewModel<ElementViewModelBase>
    {
        public ElementChoiceRefItemManualContentViewModel()
        {
        }
    }
}
