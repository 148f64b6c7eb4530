/*
 * Extends TreeView so that a double-click on a node runs a bindable command, passing that node's
 * data item as the parameter. The constructor hooks MouseDoubleClick, and the handler walks up
 * from the clicked element with Utils.FindVisualParent to the nearest TreeViewItem. It then
 * executes DoubleClickTreeViewItemCommand if one is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ImitateImage
{
    public class TreeViewEx : TreeView
    {
        public TreeViewEx()
        {
            MouseDoubleClick += TreeViewEx_MouseDoubleClick;
        }

        /// <summary>
        /// 双击树节点的命令
        /// </summary>
        public ICommand DoubleClickTreeViewItemCommand
        {
            get { return (ICommand)GetValue(DoubleClickTreeViewItemCommandProperty); }
            set { SetValue(DoubleClickTreeViewItemCommandProperty, value); }
        }

        /// <summary>
        /// The default is null, so double-clicks do nothing until a command is bound.
        /// </summary>
        public static readonly DependencyProperty DoubleClickTreeViewItemCommandProperty =
            DependencyProperty.Register(nameof(DoubleClickTreeViewItemCommand), typeof(ICommand), typeof(TreeViewEx), new PropertyMetadata(null));

        private void TreeViewEx_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Starting from the original source finds the innermost enclosing item. Clicks outside
            // any item find none and are ignored.
            TreeViewItem item = Utils.FindVisualParent<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                // Execute is called directly, without consulting CanExecute.
                DoubleClickTreeViewItemCommand?.Execute(item.DataContext);
            }
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Recursively climbs the visual parents and returns the nearest ancestor of type T, not
        /// counting child itself. Returns null once the root is passed without a match.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null)

                return null;
            T parentObject = parent as T;
            if (parentObject != null)
            {
                return parentObject;
            }
            else
            {
                return FindVisualParent<T>(parent);
            }
        }
    }

}
