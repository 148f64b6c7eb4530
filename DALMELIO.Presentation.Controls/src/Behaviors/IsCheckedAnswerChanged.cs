using System.Windows;
using System.Windows.Input;

namespace DALMELIO.Presentation.Controls.Behaviors
{
    /// <summary>
    /// Commands an element runs when it gets and when it loses the keyboard focus, with the
    /// element's data context as the parameter.
    /// </summary>
    public static class IsCheckedAnswerChanged
    {
        public static readonly DependencyProperty GotFocusCommandProperty = DependencyProperty.RegisterAttached(
            "GotFocusCommand", typeof(ICommand), typeof(IsCheckedAnswerChanged), new PropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty LostFocusCommandProperty = DependencyProperty.RegisterAttached(
            "LostFocusCommand", typeof(ICommand), typeof(IsCheckedAnswerChanged), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetGotFocusCommand(DependencyObject element) => (ICommand)element.GetValue(GotFocusCommandProperty);

        public static void SetGotFocusCommand(DependencyObject element, ICommand value) => element.SetValue(GotFocusCommandProperty, value);

        public static ICommand GetLostFocusCommand(DependencyObject element) => (ICommand)element.GetValue(LostFocusCommandProperty);

        public static void SetLostFocusCommand(DependencyObject element, ICommand value) => element.SetValue(LostFocusCommandProperty, value);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                element.GotFocus -= OnGotFocus;
                element.LostFocus -= OnLostFocus;
                element.GotFocus += OnGotFocus;
                element.LostFocus += OnLostFocus;
            }
        }

        private static void OnGotFocus(object sender, RoutedEventArgs e) => Execute(GetGotFocusCommand((DependencyObject)sender), sender);

        private static void OnLostFocus(object sender, RoutedEventArgs e) => Execute(GetLostFocusCommand((DependencyObject)sender), sender);

        private static void Execute(ICommand command, object sender)
        {
            var parameter = (sender as FrameworkElement)?.DataContext;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
