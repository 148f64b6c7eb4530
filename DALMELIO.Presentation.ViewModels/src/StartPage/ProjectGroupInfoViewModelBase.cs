/*
 * Empty abstract base marking start-page group entries; all behavior comes from
 * ProjectInfoViewModelBase.
 */
namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public abstract class ProjectGroupInfoViewModelBase : ProjectInfoViewModelBase {}
}
