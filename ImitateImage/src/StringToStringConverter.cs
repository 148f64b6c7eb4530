/*
 * Maps an image name to its counterpart by replacing every 'T' with 'S', e.g. "T12T" becomes
 * "S12S". Non-string values pass through unchanged, and writing back to the source is ignored.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ImitateImage
{
    /// <summary>
    /// T1转换为S1
    /// </summary>
    public class StringToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is string imageName)
            {
                // Replace is case-sensitive, so a lowercase 't' stays as it is.
                return imageName.Replace('T', 'S');
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
