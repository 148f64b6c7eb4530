/*
 * Holds the state shared by every start-page tab: the owning StartPageViewModel, the observable
 * list of groups shown in the tab, and the selected group.
 */
using System.Collections.ObjectModel;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class TemplateInfoViewModelBase : ViewModel
    {
        private ProjectGroupInfoViewModelBase _selectedItem;

        /// <summary>
        /// 模版页Vm
        /// </summary>
        public StartPageViewModel StartPage { get; }

        /// <summary>
        /// 项目分组
        /// </summary>
        public ObservableCollection<ProjectGroupInfoViewModelBase> Projects { get; }

        /// <summary>
        /// 选中项
        /// </summary>
        public ProjectGroupInfoViewModelBase SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                // Change notification is raised only when a different instance is assigned.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        public TemplateInfoViewModelBase(StartPageViewModel startPage)
        {
            StartPage = startPage;
            // Projects is created once and is get-only, so subclasses fill or clear it in place
            // and bindings stay attached to the same collection.
            Projects = new ObservableCollection<ProjectGroupInfoViewModelBase>();
        }
    }
}
