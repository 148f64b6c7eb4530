/*
 * History start-page group tagged with a HistoryGroupEnum; its list is filled only by
 * InitProjectInfos(projects), never from ProjectGroupInfo.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class HistoryProjectGroupInfoViewModel : ProjectGroupInfoViewModel
    {
		public HistoryGroupEnum HistoryGroup { get; }
        public HistoryProjectGroupInfoViewModel(HistoryGroupEnum historyGroup, ProjectGroupInfo projectGroupInfo) 
            : base(projectGroupInfo)
        {
            HistoryGroup = historyGroup;
        }

		/// <summary>
		/// projectInfos从History的LastModificationDateTime拿
		/// </summary>
		protected override void InitProjectInfos() {}

		/// <summary>
		/// Clear makes each call replace earlier entries; sorting by LastDateTime descending lists
		/// a 10:00 entry above a 09:00 one.
		/// </summary>
		public void InitProjectInfos(IList<ProjectInfo> projectInfos)
        {
            ProjectInfos.Clear();
			foreach (var projectInfo in projectInfos.OrderByDescending(x => x.LastDateTime))
			{
				ProjectInfos.Add(new HistoryProjectInfoViewModel(projectInfo));
			}
		}
	}
}
