/*
 * Turns a pin's state into a frozen solid brush for a status light. The binding must supply at
 * least four values: the pin value (bool), an inverse flag (bool), and two color strings. When the
 * pin is false the light is gray. When it is true, the inverse flag picks the first color string
 * and otherwise the second.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    internal class StatusLightBackgroundMultiConvertor : IMultiValueConverter
    {
        /// <summary>
        /// One shared instance that bindings can reference instead of creating a new converter.
        /// </summary>
        public static StatusLightBackgroundMultiConvertor Instance { get; } = new();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0])
                || values[0] is not bool
                || DependencyProperty.UnsetValue.Equals(values[1])
                || values[1] is not bool
                || DependencyProperty.UnsetValue.Equals(values[2])
                || DependencyProperty.UnsetValue.Equals(values[3])
                || values[0] == null
                || values[1] == null
                || values[2] == null
                || values[3] == null)
            {
                // Binding.DoNothing leaves the target's current brush in place while any input is
                // still unset or null.
                return Binding.DoNothing;
            }

            var pinValue = (bool)values[0];
            var inverse = (bool)values[1];
            string RGB1 = (string)values[2];
            string RGB0 = (string)values[3];

            // Gray is used whenever pinValue is false, whatever the inverse flag is.
            var RBG_String = "#FF808080";

            if (pinValue)
            {
                RBG_String = inverse
                     ? RGB1
                     : RGB0;
            }

            // The chosen string must be a color format BrushConverter accepts, such as #AARRGGBB.
            SolidColorBrush bc = (SolidColorBrush)new BrushConverter().ConvertFrom(RBG_String);
            if (bc.CanFreeze)
            {
                // A frozen brush is immutable and can be shared across threads without change
                // tracking.
                bc.Freeze();
            }
            return bc;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {return null;}
    }
}
