/*
 * Keeps the two list boxes leftCode and rightCode in step, so that compared lines stay aligned.
 * When a list box loads, a depth-first search of the visual tree finds its inner ScrollViewer and
 * hooks it to a shared scroll handler. That handler copies the vertical offset to the other list,
 * and unloading removes the hook. Selecting an item in either list sets the same index in the
 * other.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using DALMELIO.Presentation.Controls.Primitives;
using System.Windows.Media;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Compare
{
    /// <summary>
    /// EvrinexCompareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EvrinexCompareWindow : UiServiceAwareWindow
    {
        public EvrinexCompareWindow()
        {
            InitializeComponent();
        }
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer? scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null) return;

            // Any viewer other than leftCode's is treated as the right one, so its offset goes to
            // leftCode. The partner's viewer is searched again on every scroll event rather than
            // cached.
            ListBox? listbox = ReferenceEquals(scrollViewer, GetScrollViewer(leftCode)) ? rightCode : leftCode;
            ScrollViewer? anotherScrollViewer = GetScrollViewer(listbox);

            anotherScrollViewer?.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
        }

        private ScrollViewer GetScrollViewer(DependencyObject? obj)
        {
            // The search is depth-first: it returns the first ScrollViewer met, descending into
            // each child before moving to its next sibling, and returns null when none exists.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is ScrollViewer)
                {
                    return (child as ScrollViewer)!;
                }

                ScrollViewer inner_viewer = GetScrollViewer(child);
                if (inner_viewer != null)
                {
                    return inner_viewer;
                }
            }

            return null;
        }
        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                var scrollViewer = GetScrollViewer(listBox);
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                }
            }
        }

        private void rightCode_Unloaded(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null)
            {
                var scrollViewer = GetScrollViewer(listBox);
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                }
            }
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox? listBox = sender as ListBox;
            if (listBox == null) return;
            // A cleared selection is not mirrored, so clearing one list leaves the other list's
            // selection in place.
            if (listBox.SelectedItem == null) return;

            if (ReferenceEquals(listBox, leftCode))
            {
                // Setting the partner's index raises its SelectionChanged, which writes this same
                // index back; because the index is unchanged, the exchange ends there.
                rightCode.SelectedIndex = leftCode.SelectedIndex;
            }
            else if (ReferenceEquals(listBox, rightCode))
            {
                leftCode.SelectedIndex = rightCode.SelectedIndex;
            }

        }
    }
}
