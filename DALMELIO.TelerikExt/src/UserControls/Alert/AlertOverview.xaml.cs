/*
 * Code-behind for the alert overview. The control builds its own AlertOverviewViewModel as data
 * context and forwards Loaded and Unloaded to that model's methods of the same names. On a
 * double-click it asks the service registry for the popup service and shows the alarm toolbar
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Utilities;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.TelerikExt.ViewModels.Alert;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.TelerikExt.UserControls.Alert
{
    /// <summary>
    /// Interaction logic for AlertOverview.xaml
    /// </summary>
    public partial class AlertOverview : UserControl
    {
        public AlertOverview()
        {
            InitializeComponent();

            DataContext = new AlertOverviewViewModel();
        }

        private void AlertOverview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

            windowPopupService.ShowDialogWindow(WindowType.AlarmToolbar, null);
        }

        private void AlertOverview_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast and null check make both handlers do nothing if DataContext was replaced
            // by another object.
            var vm = DataContext as AlertOverviewViewModel;
            vm?.Loaded();
        }

        private void AlertOverview_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as AlertOverviewViewModel;
            vm?.Unloaded();
        }
    }
}
