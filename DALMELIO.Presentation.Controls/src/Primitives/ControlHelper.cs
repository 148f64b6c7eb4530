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
    }
}
