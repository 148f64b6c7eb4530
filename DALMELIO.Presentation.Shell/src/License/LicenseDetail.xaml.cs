/*
 * Opens the license settings context menu on a left click, after asking the view model to refresh
 * the license type, and hands the view's data context to the menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.License;

namespace DALMELIO.Presentation.Shell.UserControls.License
{
    /// <summary>
    /// LicenseDetail.xaml 的互動邏輯
    /// </summary>
    public partial class LicenseDetail : UserControl
    {
        public LicenseDetail()
        {
            InitializeComponent();
        }

        private void btnDashBoard_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as LicenseDetailViewModel)?.UpdateLicenseType();
            // The menu is opened from code on the left button, so no right click is needed.
            menuSetting.IsOpen = true;
        }

        private void btnDashBoard_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-button release as handled so it goes no further.
            e.Handled = true;
        }

        /// <summary>
        /// A context menu lives in its own popup tree and does not inherit the view's DataContext,
        /// so it is copied in each time the menu opens.
        /// </summary>
        private void menuSetting_Opened(object sender, RoutedEventArgs e)
        {
            (sender as ContextMenu).DataContext = this.DataContext;
        }
    }
}
