/*
 * Template tab that rebuilds its group list from a TemplateInfo. Initialize stores the info, then
 * Init clears Projects and adds one group view model per ProjectGroup, in the template's order.
 */
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class TemplateInfoViewModel : TemplateInfoViewModelBase
    {
        public TemplateInfo TemplateInfo { get; private set; }

        public TemplateInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
        }

        public void Initialize(TemplateInfo templateInfo)
        {
            TemplateInfo = templateInfo;
            Init();
        }
        protected void Init()
        {
            // Clearing first makes repeated Initialize calls replace the groups instead of
            // appending to them.
            Projects.Clear();

            // A null TemplateInfo leaves the tab empty.
            if (TemplateInfo != null)
            {
                foreach (ProjectGroupInfo projectGroup in TemplateInfo.ProjectGroups)
                {
                    Projects.Add(new TemplateProjectGroupInfoViewModel(projectGroup, this));
                }
            }
        }
    }
}
