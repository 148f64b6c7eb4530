/*
 * Start-page entry wrapping one ProjectInfo: Name, FolderPath, ZalnovioFilePath and LastDateTime
 * are read from the model on every get, while Description and ImagePath are set once in the
 * constructor.
 */
using System;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class ProjectInfoViewModel : ProjectInfoViewModelBase
	{
		private ProjectInfo _projectInfo;
        public string Name => _projectInfo.Name;
        public string FolderPath => _projectInfo.FolderPath;
		public string ZalnovioFilePath => _projectInfo.ZalnovioFilePath;
		public ProjectInfo ProjectInfo => _projectInfo;
		public DateTime LastDateTime => _projectInfo.LastDateTime;

		public ProjectInfoViewModel(ProjectInfo info)
		{
			_projectInfo = info;
			Description = info.Description;
            ImagePath = info.ImagePath;
		}
	}
}
