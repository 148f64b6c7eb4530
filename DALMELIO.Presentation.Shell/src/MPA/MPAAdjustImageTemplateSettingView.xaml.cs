/*
 * Backs a settings view whose left panel can be collapsed to a narrow strip and expanded again.
 * The panel state is held in _isExpand, which navButton_Click flips before handing it to
 * UpdateLeftPanelUI to resize the column and show or hide the panel's controls. TreeView
 * selections are copied into an MPAItemSourceViewModel taken from DataContext. Mouse-wheel input
 * over the result grid is passed to the nearest enclosing ScrollViewer, which FindAncestor
 * locates. The constructor shows btOpenImage only when a configuration value enables it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.MPA;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// Interaction logic for MPAAdjustImageTemplateSettingView.xaml
    /// </summary>
    public partial class MPAAdjustImageTemplateSettingView : UserControl
    {
        /// <summary>
        /// Width of the left column in device-independent pixels while the panel is expanded; the
        /// collapsed width below only leaves room for the toggle button.
        /// </summary>
        private const double COLUMNEXPANDEDWIDTH = 300;
        private const double COLUMNCOLLAPSEDWIDTH = 50;

        /// <summary>
        /// Starts true to match an expanded panel, so the first click on navButton collapses it.
        /// </summary>
        private bool _isExpand = true;

        public MPAAdjustImageTemplateSettingView()
        {
            InitializeComponent();

            // The button is visible only when the setting reads exactly 1; any other value
            // collapses it.
            if (DALMELIO.Core.ResourceManager.GetValue<int>("FactoryDebug", "AdjustImageManualButton", 0) == 1)
            {
                btOpenImage.Visibility = Visibility.Visible;
            }
            else
            {
                btOpenImage.Visibility = Visibility.Collapsed;
            }
        }

        #region Event

        /// <summary>
        /// treeview item selected event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // If DataContext is not an MPAItemSourceViewModel, the selection change is ignored and
            // nothing is stored.
            MPAItemSourceViewModel itemSourceControlViewModel = this.DataContext as MPAItemSourceViewModel;

            if (itemSourceControlViewModel != null)
            {
                // A selected node that is not a ViewModel becomes null here, so CurrentSelected is
                // cleared rather than left on the previous item.
                var editableItem = e.NewValue as DALMELIO.Infrastructure.ViewModels.ViewModel;

                itemSourceControlViewModel.CurrentSelected = editableItem;
            }
        }

        private void navButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be toggled before the call so the layout matches the new state and not
            // the old one.
            _isExpand = !_isExpand;

            UpdateLeftPanelUI(_isExpand);
        }

        #endregion

        #region Private

        /// <summary>
        /// Applies one full layout per state: 300 wide with header, splitter and tree visible, or
        /// 50 wide with all three collapsed. navButton's alignment, margin, glyph and tooltip
        /// change with the state, so it sits at the right edge when expanded and centred in the
        /// strip when collapsed.
        /// </summary>
        private void UpdateLeftPanelUI(bool isExpand)
        {
            if (isExpand == true)
            {
                // Toggle column to origonal width
                leftColumn.Width = new GridLength(COLUMNEXPANDEDWIDTH);

                // Display control
                HeaderBorder.Visibility = Visibility.Visible;
                // The splitter is hidden together with the content so the narrow strip cannot be
                // dragged wider while collapsed.
                leftSplitter.Visibility = Visibility.Visible;
                tvItems.Visibility = Visibility.Visible;

                // Set nevigate button property
                navButton.HorizontalAlignment = HorizontalAlignment.Right;
                navButton.Content = "\ue76b";
                navButton.Margin = new Thickness(0, 0, 2, 0);
                // Tooltip text is looked up through TranslateHelper on each toggle, so it follows
                // the current translation.
                navButton.ToolTip = TranslateHelper.Translate("Collapsed");
            }
            else
            {
                // Toggle column with
                leftColumn.Width = new GridLength(COLUMNCOLLAPSEDWIDTH);

                // Hidden control
                HeaderBorder.Visibility = Visibility.Collapsed;
                leftSplitter.Visibility = Visibility.Collapsed;
                tvItems.Visibility = Visibility.Collapsed;

                // Set nevigate button property
                navButton.HorizontalAlignment = HorizontalAlignment.Center;
                navButton.Content = "\ue76c";
                navButton.Margin = new Thickness(0, 0, 0, 0);
                navButton.ToolTip = TranslateHelper.Translate("Expand");
            }
        }

        /// <summary>
        /// The search for a ScrollViewer starts at the sender and walks up the visual tree, so the
        /// outer viewer that contains the grid handles the wheel, not the grid's own scrolling.
        /// </summary>
        private void ResultDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = this.FindAncestor<ScrollViewer>(sender as DependencyObject);
            if (scrollViewer != null)
            {
                // Delta is positive when the wheel moves up, so subtracting it scrolls up. For
                // example, with Delta 120 at offset 500, the new offset is 380.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                // Marking the event handled stops the grid from also acting on the same wheel
                // turn.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Checks the starting element itself before moving to its visual parents, and returns the
        /// first match of type T. It returns null when no ancestor matches or when current is null,
        /// for example when the sender is not a DependencyObject.
        /// </summary>
        private T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }

        #endregion
    }
}
