using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>Attached settings of the shell's windows and controls.</summary>
    public static class ControlHelper
    {
        /// <summary>Whether a window draws its shadow (its <see cref="ThemeShadowChrome"/> reads it).</summary>
        public static readonly DependencyProperty IsShadowEnabledProperty = DependencyProperty.RegisterAttached(
            "IsShadowEnabled", typeof(bool), typeof(ControlHelper), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetIsShadowEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsShadowEnabledProperty);
        }

        public static void SetIsShadowEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsShadowEnabledProperty, value);
        }

        /// <summary>The hint a text box's template shows while it is empty.</summary>
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.RegisterAttached(
            "PlaceholderText", typeof(string), typeof(ControlHelper), new FrameworkPropertyMetadata(null));

        public static string GetPlaceholderText(DependencyObject element)
        {
            return (string)element.GetValue(PlaceholderTextProperty);
        }

        public static void SetPlaceholderText(DependencyObject element, string value)
        {
            element.SetValue(PlaceholderTextProperty, value);
        }
    }
}
