/*
 * Sample-project entry that adds nothing to the ProjectInfoViewModel wrapper.
 */
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
	public class SampleProjectInfoViewModel : ProjectInfoViewModel
    {
		public SampleProjectInfoViewModel(ProjectInfo info)
			: base(info) { }
	}
}
