/*
 * Backs an image manager view whose left panel can be collapsed to a narrow strip and expanded
 * again. _isExpand holds the panel state; navButton_Click flips it, and UpdateLeftPanelUI then
 * applies the matching column width and visibility. TreeView selections are copied into an
 * MPAItemSourceViewModel taken from DataContext. Wheel input over the result grid is redirected to
 * the nearest enclosing ScrollViewer, which FindAncestor finds.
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
    /// Interaction logic for MPAImageManagerView.xaml
    /// </summary>
    public partial class MPAImageManagerView : UserControl
    {
        private const double COLUMNEXPANDEDWIDTH = 300;
        private const double COLUMNCOLLAPSEDWIDTH = 50;

        /// <summary>
        /// Starts true to match an expanded panel, so the first click collapses it.
        /// </summary>
        private bool _isExpand = true;

        public MPAImageManagerView()
        {
            InitializeComponent();
        }

        #region Event
        private void navButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is flipped before UpdateLeftPanelUI so the layout applied is that of the
            // new state.
            _isExpand = !_isExpand;

            UpdateLeftPanelUI(_isExpand);
        }
        #endregion

        #region Private

        /// <summary>
        /// Switches between a 300-wide layout with btnOpenEditor and the splitter shown, and a
        /// 50-wide strip with both collapsed. navButton moves between the right edge and the
        /// centre, and its glyph and translated tooltip change with the state.
        /// </summary>
        private void UpdateLeftPanelUI(bool isExpand)
        {
            if (isExpand == true)
            {
                // Toggle column to origonal width
                leftColumn.Width = new GridLength(COLUMNEXPANDEDWIDTH);

                // Display control
                btnOpenEditor.Visibility = Visibility.Visible;
                leftSplitter.Visibility = Visibility.Visible;

                // Set nevigate button property
                navButton.HorizontalAlignment = HorizontalAlignment.Right;
                navButton.Content = "\ue76b";
                navButton.Margin = new Thickness(0, 0, 2, 0);
                navButton.ToolTip = TranslateHelper.Translate("Collapsed");
            }
            else
            {
                // Toggle column with
                leftColumn.Width = new GridLength(COLUMNCOLLAPSEDWIDTH);

                // Hidden control            
                btnOpenEditor.Visibility = Visibility.Collapsed;
                // Hiding the splitter keeps the collapsed strip from being dragged wider.
                leftSplitter.Visibility = Visibility.Collapsed;


                // Set nevigate button property
                navButton.HorizontalAlignment = HorizontalAlignment.Center;
                navButton.Content = "\ue76c";
                navButton.Margin = new Thickness(0, 0, 0, 0);
                navButton.ToolTip = TranslateHelper.Translate("Expand");
            }
        }

        /// <summary>
        /// Climbs from the sender to the first ScrollViewer above it and scrolls that viewer
        /// instead of the grid. With Delta 120 at offset 500, the offset becomes 380. Setting
        /// Handled stops the grid from scrolling as well.
        /// </summary>
        private void ResultDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = this.FindAncestor<ScrollViewer>(sender as DependencyObject);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the starting element if it is already a T; otherwise it walks visual parents
        /// until a match is found. It returns null at the tree root or when current is null.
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

        /// <summary>
        /// treeview item selected event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Without an MPAItemSourceViewModel as DataContext, the change is ignored.
            MPAItemSourceViewModel itemSourceControlViewModel = this.DataContext as MPAItemSourceViewModel;

            if (itemSourceControlViewModel != null)
            {
                // A node that is not a ViewModel yields null, which clears CurrentSelected.
                var editableItem = e.NewValue as DALMELIO.Infrastructure.ViewModels.ViewModel;

                itemSourceControlViewModel.CurrentSelected = editableItem;
            }
        }

        #endregion
    }
}
