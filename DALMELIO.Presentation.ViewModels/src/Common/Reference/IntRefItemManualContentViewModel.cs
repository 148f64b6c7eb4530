/*
 * Subclass of the numeric editor that adds no members or behaviour.
 */
namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class IntRefItemManualContentViewModel : NumbericRefItemManualContentViewModel
    {
        public IntRefItemManualContentViewModel()
        {
        }
    }
}
