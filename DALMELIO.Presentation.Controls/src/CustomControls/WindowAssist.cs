using System.Windows;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>
    /// Attached settings of the shell's window style: whether a window shows its minimize and
    /// maximize buttons.
    /// </summary>
    public static class WindowAssist
    {
        public static readonly DependencyProperty MinimizeButtonVisibilityProperty = DependencyProperty.RegisterAttached(
            "MinimizeButtonVisibility", typeof(Visibility), typeof(WindowAssist), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty MaximizeButtonVisibilityProperty = DependencyProperty.RegisterAttached(
            "MaximizeButtonVisibility", typeof(Visibility), typeof(WindowAssist), new PropertyMetadata(Visibility.Visible));

        public static Visibility GetMinimizeButtonVisibility(DependencyObject element) => (Visibility)element.GetValue(MinimizeButtonVisibilityProperty);

        public static void SetMinimizeButtonVisibility(DependencyObject element, Visibility value) => element.SetValue(MinimizeButtonVisibilityProperty, value);

        public static Visibility GetMaximizeButtonVisibility(DependencyObject element) => (Visibility)element.GetValue(MaximizeButtonVisibilityProperty);

        public static void SetMaximizeButtonVisibility(DependencyObject element, Visibility value) => element.SetValue(MaximizeButtonVisibilityProperty, value);
    }
}
