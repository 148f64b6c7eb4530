/*
 * Converts a bool to Visible or Collapsed, with an optional ConverterParameter that reverses the
 * result; converting back does nothing.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    class BoolToVisibilityConvertor : IValueConverter
    {
        private static readonly BoolToVisibilityConvertor _instance = new BoolToVisibilityConvertor();

        public static BoolToVisibilityConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;

            // Any string parameter whose lowercase form contains "inverse" reverses the value, so
            // "Inverse" turns true into Collapsed. A non-string parameter is ignored.
            string strPara = parameter as string;

            // Any value that is not unset must be a bool; null or another type throws here.
            bool boolVal = (bool)value;

            // 如果有指定参数，并且是 inverse ，那么就把值反过来
            if (strPara != null && strPara.ToLower().Contains("inverse"))
                boolVal = !boolVal;

            return boolVal ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
