using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;

namespace DALMELIO.App.SpecificService
{
    /// <summary>
    /// Acts on the main window's view model, which the UI service holds.
    /// </summary>
    public class MainPageService : IMainPageService
    {
        private static MainWindowViewModel MainWindow => ServiceManager.Instance.GetService<IUiService>()?.MainWindowViewModel as MainWindowViewModel;

        public void ClearZalnovioDatas()
        {
            MainWindow?.ClearMainPage();
        }

        public void SwitchToMianPage()
        {
            MainWindow?.ShowMainPage();
        }
    }
}
