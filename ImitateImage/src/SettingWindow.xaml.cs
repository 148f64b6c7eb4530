/*
 * Code-behind for a settings window whose tree selection drives the view model. When the selected
 * item changes, the matching TreeViewItem is found by a depth-first walk of the visual tree,
 * scrolled into view, and its data context is handed to SettingViewModel.SelectedImage. Closing
 * the window clears the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ImitateImage
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow : Window
    {
        public SettingWindow()
        {
            InitializeComponent();
        }

        private void TreeImage_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // e.NewValue is the bound data item, not its container, so the container is located by
            // matching DataContext. A null result skips both the scroll and the view-model update.
            TreeViewItem tvi = FindTreeViewItem(treeImage, e.NewValue);
            if (tvi != null)
            {
                // with respect to scrollviewer
                tvi.BringIntoView();

                SettingViewModel vm = this.DataContext as SettingViewModel;
                if (vm != null)
                {
                    // Becomes null when the item's data context is not a FilterImageViewModel.
                    vm.SelectedImage = tvi.DataContext as FilterImageViewModel;
                }
            }
        }

        /// <summary>
        /// Each child is tested before its subtree is searched, so the first match in visual order
        /// wins. The comparison is by reference. Returns null when no item matches.
        /// </summary>
        private TreeViewItem FindTreeViewItem(DependencyObject parent, object vm)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                TreeViewItem item = child as TreeViewItem;
                if (item != null && item.DataContext == vm)
                {
                    return item;
                }
                TreeViewItem next = FindTreeViewItem(child, vm);
                if (next != null)
                {
                    return next;
                }
            }

            return null;
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Detaches the view model once the window has closed.
            this.DataContext = null;
        }
    }
}
