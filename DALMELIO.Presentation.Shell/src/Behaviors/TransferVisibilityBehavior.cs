using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace DALMELIO.Presentation.Shell.Behaviors
{
    /// <summary>
    /// Shows its target (the element it is attached to, unless <see cref="Target"/> is another
    /// element) while <see cref="SwitchValue"/> equals <see cref="IsEqual"/>, and collapses it otherwise.
    /// </summary>
    public class TransferVisibilityBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            nameof(Target), typeof(object), typeof(TransferVisibilityBehavior), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty IsEqualProperty = DependencyProperty.Register(
            nameof(IsEqual), typeof(bool), typeof(TransferVisibilityBehavior), new PropertyMetadata(true, OnChanged));

        public static readonly DependencyProperty SwitchValueProperty = DependencyProperty.Register(
            nameof(SwitchValue), typeof(bool), typeof(TransferVisibilityBehavior), new PropertyMetadata(false, OnChanged));

        public object Target
        {
            get { return GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public bool IsEqual
        {
            get { return (bool)GetValue(IsEqualProperty); }
            set { SetValue(IsEqualProperty, value); }
        }

        public bool SwitchValue
        {
            get { return (bool)GetValue(SwitchValueProperty); }
            set { SetValue(SwitchValueProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Update();
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TransferVisibilityBehavior)d).Update();
        }

        private void Update()
        {
            var element = Target as UIElement ?? AssociatedObject;
            if (element != null)
            {
                element.Visibility = SwitchValue == IsEqual ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
