/*
 * Hides an element when a window sizes to both its content's width and height, and shows it for
 * every other SizeToContent value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ImitateImage
{
    public class SizeToContentToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if value is null or not a SizeToContent.
            SizeToContent sizeToContent = (SizeToContent)value;

            return sizeToContent == SizeToContent.WidthAndHeight
              ? Visibility.Collapsed
              : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged.
            return Binding.DoNothing;
        }
    }
}
