/*
 * Code-behind for the main window: it sets a MainViewModel as the data context, passes the tree's
 * selected image to that view model after finding and scrolling to the matching tree item, and
 * asks the view model to close its TCP client when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ImitateImage
{
    public enum ImitateType
    {
        None,
        File,
        Folder
    }

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            this.DataContext = new MainViewModel();
        }

        private void TreeImage_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is the bound data object, not its container, so the visual tree is searched
            // for the TreeViewItem whose DataContext is that object. If no such item is found,
            // nothing changes.
            var item = this.FindTreeViewItem(this.treeImage, e.NewValue);
            if (item != null)
            {
                item.BringIntoView();
                var vm = this.DataContext as MainViewModel;
                vm.SelectedImage = item.DataContext as FilterImageViewModel;
            }
        }

        private TreeViewItem FindTreeViewItem(DependencyObject parent, object vm)
        {
            // Depth-first search that returns the first match in visual-tree order, or null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is TreeViewItem item && item.DataContext == vm)
                {
                    return item;
                }
                var childItem = FindTreeViewItem(child, vm);
                if (childItem != null)
                {
                    return childItem;
                }
            }
            return null;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var vm = this.DataContext as MainViewModel;
            // If the data context is not a MainViewModel, the call is skipped.
            vm?.CloseTcpClient();
        }
    }
}
