// Stand-in for the WPF drag-and-drop library (gong-wpf-dragdrop): an items control marked as drag
// source lets an item be dragged with the left mouse button; one marked as drop target moves the
// dropped item to the place it is dropped on, when its items source is a list that holds it.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";
        private static Point? sDragStart;
        private static object sDragItem;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>The template of what is shown under the mouse while dragging.</summary>
        public static readonly DependencyProperty DragAdornerTemplateProperty = DependencyProperty.RegisterAttached(
            "DragAdornerTemplate", typeof(DataTemplate), typeof(DragDrop), new PropertyMetadata(null));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static DataTemplate GetDragAdornerTemplate(UIElement target) => (DataTemplate)target.GetValue(DragAdornerTemplateProperty);

        public static void SetDragAdornerTemplate(UIElement target, DataTemplate value) => target.SetValue(DragAdornerTemplateProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.PreviewMouseLeftButtonDown -= OnDragSourceMouseDown;
                element.PreviewMouseMove -= OnDragSourceMouseMove;
                if ((bool)e.NewValue)
                {
                    element.PreviewMouseLeftButtonDown += OnDragSourceMouseDown;
                    element.PreviewMouseMove += OnDragSourceMouseMove;
                }
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.AllowDrop = (bool)e.NewValue;
                element.PreviewDrop -= OnDrop;
                if ((bool)e.NewValue)
                {
                    element.PreviewDrop += OnDrop;
                }
            }
        }

        private static void OnDragSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            sDragItem = ItemAt(itemsControl, e.OriginalSource as DependencyObject);
            sDragStart = sDragItem == null ? (Point?)null : e.GetPosition(itemsControl);
        }

        private static void OnDragSourceMouseMove(object sender, MouseEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            if (sDragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var offset = e.GetPosition(itemsControl) - sDragStart.Value;
            if (System.Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance
                && System.Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            var item = sDragItem;
            sDragStart = null;
            sDragItem = null;
            System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(DataFormat, item), DragDropEffects.Move);
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            if (!e.Data.GetDataPresent(DataFormat) || !(itemsControl.ItemsSource is IList list) || list.IsReadOnly || list.IsFixedSize)
            {
                return;
            }
            var item = e.Data.GetData(DataFormat);
            int from = list.IndexOf(item);
            if (from < 0)
            {
                return;
            }
            var target = ItemAt(itemsControl, e.OriginalSource as DependencyObject);
            int to = target == null ? list.Count - 1 : list.IndexOf(target);
            if (to < 0 || to == from)
            {
                return;
            }
            list.RemoveAt(from);
            list.Insert(to, item);
            e.Handled = true;
        }

        /// <summary>The item whose container holds the element, or null.</summary>
        private static object ItemAt(ItemsControl itemsControl, DependencyObject element)
        {
            while (element != null && element != itemsControl)
            {
                var item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (item != DependencyProperty.UnsetValue)
                {
                    return item;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }
    }
}
