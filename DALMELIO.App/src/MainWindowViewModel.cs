using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.MainPageToolbar;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.App
{
    /// <summary>
    /// The main window: the start page while it is visible, else the main page (the tool bar and
    /// its menu) of the open solution, built when it is first shown.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        private MainPageToolBarViewModel _mainPage;

        public MainWindowViewModel()
        {
            StartPage = new StartPageViewModel();
            StartPage.LoadProject += (sender, e) => ShowMainPage();
        }

        public StartPageViewModel StartPage { get; }

        public MainPageToolBarViewModel MainPage
        {
            get { return _mainPage; }
            private set
            {
                _mainPage = value;
                RaisePropertyChanged(nameof(MainPage));
            }
        }

        public void ShowMainPage()
        {
            if (MainPage == null)
            {
                MainPage = new MainPageToolBarViewModel(ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage);
                MainPage.SolutionClosed += (sender, e) => ClearMainPage();
            }
            StartPage.IsVisible = false;
        }

        /// <summary>
        /// Drops the main page of the solution that is closed and shows the start page.
        /// </summary>
        public void ClearMainPage()
        {
            MainPage?.Clean();
            MainPage = null;
            StartPage.IsVisible = true;
        }
    }
}
