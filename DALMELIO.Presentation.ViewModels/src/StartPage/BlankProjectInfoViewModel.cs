/*
 * Start-page group entry whose only behavior is setting Description to a fixed template key.
 */
namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class BlankProjectInfoViewModel : ProjectGroupInfoViewModelBase
    {
        public BlankProjectInfoViewModel() {
            Description = "Template.Blank";
        }
    }
}
