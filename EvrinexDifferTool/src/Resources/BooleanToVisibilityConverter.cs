/*
 * Maps a bool to Visible or Collapsed and back again, for WPF bindings through the shared
 * Instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EvrinexDifferTool.Resources
{
    /// <summary>
    /// BooleanToVisibilityConverter 布尔值和Visibility枚举之间的转换器
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public static BooleanToVisibilityConverter Instance = new BooleanToVisibilityConverter();
        public  object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws on null or any value that is not a bool; false gives Collapsed, not
            // Hidden.
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both convert back to false; a value that is not a Visibility
            // makes the cast throw.
            Visibility visibility = (Visibility)value;

            if (visibility == Visibility.Visible)
            {
                return true;
            }
            else
                return false;
        }
    }
}
