/*
 * Start-page group for templates that also holds a TemplateInfoViewModelBase and fills its list
 * with template entries.
 */
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
	public class TemplateProjectGroupInfoViewModel : ProjectGroupInfoViewModel
	{
		public TemplateInfoViewModelBase TemplateInfoViewModel { get; }

		public TemplateProjectGroupInfoViewModel(ProjectGroupInfo projectGroupInfo, TemplateInfoViewModelBase templateInfoViewModel)
			: base(projectGroupInfo) 
		{
			TemplateInfoViewModel = templateInfoViewModel;
			Description = projectGroupInfo.Description;
		}

		/// <summary>
		/// Runs from the base constructor, before TemplateInfoViewModel is assigned; Clear makes a
		/// repeated call replace the list.
		/// </summary>
		protected override void InitProjectInfos()
		{
			ProjectInfos.Clear();
			foreach (var projectInfo in ProjectGroupInfo.Projects)
			{
				ProjectInfos.Add(new TemplateProjectInfoViewModel(projectInfo) { Description = projectInfo.Description });
			}
		}
	}
}
