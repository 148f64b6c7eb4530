/*
 * Start-page group wrapping a ProjectGroupInfo: Name and FolderPath read through to the model,
 * Description and ImagePath are set once from it, and ProjectInfos holds one entry view model per
 * project with a selectable SelectedProject. Derived groups change how the list is filled by
 * overriding InitProjectInfos.
 */
using System.Collections.ObjectModel;
using DALMELIO.Models.Base.Specific.SolutionManager;


namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class ProjectGroupInfoViewModel : ProjectGroupInfoViewModelBase
    {
        public string Name => ProjectGroupInfo.Name;
        public string FolderPath => ProjectGroupInfo.FolderPath;

		public ProjectGroupInfo ProjectGroupInfo { get; }
		public ObservableCollection<ProjectInfoViewModelBase> ProjectInfos { get; }

        private ProjectInfoViewModelBase _selectedProject;
		public ProjectInfoViewModelBase SelectedProject 
        {
            get
            {
                return _selectedProject;
            }
            set
            {
                // Notifies only when the selection actually changes.
                if (_selectedProject != value)
                {
                    _selectedProject = value;
                    RaisePropertyChanged(nameof(SelectedProject));
                }
            }
        }

        public ProjectGroupInfoViewModel(ProjectGroupInfo projectGroupInfo)
        {
			ProjectGroupInfo = projectGroupInfo;
            // Created before InitProjectInfos runs, because that method adds into it.
            ProjectInfos = new ObservableCollection<ProjectInfoViewModelBase>();
            Description = projectGroupInfo.Description;
            ImagePath = projectGroupInfo.ImagePath;
            // Virtual call from the constructor: an override runs before the derived constructor
            // body, so fields set there are still unassigned.
            InitProjectInfos();
        }

        protected virtual void InitProjectInfos()
        {
            foreach(var projectInfo in ProjectGroupInfo.Projects)
            {
                ProjectInfos.Add(new ProjectInfoViewModel(projectInfo));
            }
        }
    }
}
