/*
 * Attaches to a ListBox and, whenever the selection changes to a non-null item, scrolls that item
 * into view. The handler is subscribed in OnAttached and removed in OnDetaching, so the ListBox
 * stops calling this behavior once it is detached.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// 自动滚动的行为
    /// </summary>
    public class AutoScrollBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox listbox = sender as ListBox;
                if (listbox.SelectedItem != null)
                {
                    // Queued on the dispatcher so the scroll runs after the selection change has
                    // been handled, and UpdateLayout forces a layout pass before ScrollIntoView.
                    listbox.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        listbox.UpdateLayout();
                        listbox.ScrollIntoView(listbox.SelectedItem);
                    }));
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }
    }
}
