/*
 * Code-behind for the calibration run-mode view. When an icon button inside a list item is
 * pressed, the code finds that item's ListBoxItem and sets its CalibrationItem_ViewModel as the
 * view model's SelectedCalibItem. It uses the preview event, so the selection is already set when
 * the button's own click runs. On each Loaded it asks the view model to refresh its display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtom_CalibForRunMode_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtom_CalibForRunMode_View : UserControl
    {
        public InnerAtom_CalibForRunMode_View()
        {
            InitializeComponent();
        }

        private void IconButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown fires before the button's Click, so any command bound to the button
            // sees the item it belongs to as selected.
            var listBoxItem = FindAncestorOfType<ListBoxItem>((Button)sender);
            if (listBoxItem != null)
            {
                // The view model is assumed here; if DataContext is not an
                // InnerAtom_CalibForRunMode_ViewModel, the assignment below throws.
                var viewModel = this.DataContext as InnerAtom_CalibForRunMode_ViewModel;
                var calibItem = listBoxItem.DataContext as CalibrationItem_ViewModel;
                viewModel.SelectedCalibItem = calibItem;
            }
        }
        /// <summary>
        /// Returns the nearest visual ancestor of type T, or null if there is none. The search
        /// starts at the parent, so the given element is skipped even if it is itself a T.
        /// </summary>
        public static T FindAncestorOfType<T>(DependencyObject dependencyObject)
         where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(dependencyObject);

            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as InnerAtom_CalibForRunMode_ViewModel;
            if (viewModel != null)
            {
                // Loaded can fire again each time the control re-enters the visual tree, so the
                // display is refreshed on every load.
                viewModel.UpdateDisplay();
            }
        }
    }
}
