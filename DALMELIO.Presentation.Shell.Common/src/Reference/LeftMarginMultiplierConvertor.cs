/*
 * Indents tree items by their nesting depth. The converter multiplies its Length by the number of
 * TreeViewItem ancestors of the bound item and returns that as a left margin. The depth is found
 * by walking up the visual tree, skipping elements that are not items, until a TreeViewItem or the
 * owning TreeView is reached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            // This is recursive: each parent found adds one, and a top-level item, whose nearest
            // item-or-tree ancestor is the TreeView, ends at 0.
            while ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            while (parent != null && !(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }

    public class LeftMarginMultiplierConvertor : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            // Any value that is not a TreeViewItem, including null, gets a zero margin.
            if (item == null)
                return new Thickness(0);

            // For example, with Length 19, an item with two TreeViewItem ancestors gets a left
            // margin of 38.
            return new Thickness(Length * item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
