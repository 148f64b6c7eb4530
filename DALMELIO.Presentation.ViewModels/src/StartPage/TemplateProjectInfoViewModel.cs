/*
 * Template-project entry that adds nothing to the ProjectInfoViewModel wrapper.
 */
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
	public class TemplateProjectInfoViewModel : ProjectInfoViewModel
	{
		public TemplateProjectInfoViewModel(ProjectInfo info) 
			:base(info) { }
	}
}
