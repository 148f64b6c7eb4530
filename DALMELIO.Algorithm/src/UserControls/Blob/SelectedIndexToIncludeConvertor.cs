/*
 * Maps a boolean include flag to a two-entry selection index and back, so a selector can bind to
 * it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace DALMELIO.Algorithm.UserControls.Blob
{
    internal class SelectedIndexToIncludeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unset input returns Binding.DoNothing, so the target keeps its value instead
            // of failing a cast.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // A value of true gives index 0 and false gives index 1. ConvertBack reads index 0 as
            // true and any other index as false.
            return !(bool)value ? 1 : 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            return (int)value == 0;
        }

        public static SelectedIndexToIncludeConvertor Instance { get; } = new SelectedIndexToIncludeConvertor();
    }
}
