using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace DALMELIO.Presentation.Controls.Behaviors
{
    /// <summary>
    /// Keeps a selector's selected item and the behavior's <see cref="SelectedItem"/> in step both
    /// ways, and brings the selected item into view.
    /// </summary>
    public class SelectionBehaviors : Behavior<Selector>
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(SelectionBehaviors),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedItem = AssociatedObject.SelectedItem;
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = ((SelectionBehaviors)d).AssociatedObject;
            if (selector == null)
            {
                return;
            }
            if (!Equals(selector.SelectedItem, e.NewValue))
            {
                selector.SelectedItem = e.NewValue;
            }
            (selector as ListBox)?.ScrollIntoView(e.NewValue);
        }
    }
}
